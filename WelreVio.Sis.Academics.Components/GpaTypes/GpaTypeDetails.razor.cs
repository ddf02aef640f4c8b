/*
 * Blazor component that edits one GPA type: it loads the record by `id`, or starts a blank one
 * when `id` is 0, and shows its fields in a Telerik form. It saves through `IGpaTypesService`. The
 * four course filter lists are held as int lists while editing but stored on the model as JSON
 * strings with a single `Data` array; `OnInitializedAsync` unpacks them and `SaveItem` packs them
 * back just before sending. A valid submit does not save directly but opens a confirmation dialog
 * whose Yes button runs `SaveItem`. After a response the notifier accepts, the component navigates
 * up a level. `isReadonly` disables the inputs and adds a Close button.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.Academics.Components.Attributes;
using WelreVio.Sis.Academics.Components.SubjectAreas;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.Json;

namespace WelreVio.Sis.Academics.Components.GpaTypes
{
    /// <summary>
    /// Markup is built by hand in `BuildRenderTree`, so each `Open`/`Add` call keeps its own fixed
    /// sequence number; these numbers let the renderer diff frames between renders and must stay
    /// stable per call site when lines are moved or added.
    /// </summary>
    public class GpaTypeDetails: ComponentBase
    {
        /// <summary>
        /// Zero means create a new GPA type; any other value is passed to `GetAsync` in
        /// `OnInitializedAsync` and the loaded record is edited.
        /// </summary>
        [Parameter] public int id { get; set; }
        /// <summary>
        /// Cascaded from an ancestor; `SaveItem` passes it the save response to decide whether to
        /// leave the page.
        /// </summary>
        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        /// <summary>
        /// When true it disables the whole fieldset, is handed to the form buttons, and adds a
        /// Close button below the form.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
        [Inject] private IGpaTypesService _gpatypeService { get; set; } = default!;
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;

        private int _detailId { get; set; } 
        /// <summary>
        /// Edit-time copies of the id lists behind the four JSON filter properties; the
        /// multi-selects bind to these lists, not to the model strings, so the model only sees
        /// changes when `SaveItem` serializes them.
        /// </summary>
        private List<int> selectedAttributes { get; set; } = new List<int>();
        private List<int> selectedSubjectAreas { get; set; } = new List<int>();
        private List<int> selectedExcludeAttributes { get; set; } = new List<int>();
        private List<int> selectedExcludeSubjectAreas { get; set; } = new List<int>();
        /// <summary>
        /// Retake options shown in the combo box; filled and sorted in `OnInitializedAsync` before
        /// the first render that uses them.
        /// </summary>
        IEnumerable<SelectOptionModel> _retakeLogicData { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Set true by a valid form submit and false by Cancel or by the dialog closing itself
        /// through `VisibleChanged`.
        /// </summary>
        private bool IsDialogSaveVisible {get;set;}

        /// <summary>
        /// Form model; replaced by the loaded record in `OnInitializedAsync`, and the form picks up
        /// the new instance on the next render because `Model` is passed on every render.
        /// </summary>
        GpaTypeEditModel _entity { get; set; } = new GpaTypeEditModel();
        /// <summary>
        /// The initial instance is replaced by the reference capture at the end of the form markup
        /// once the real form has rendered.
        /// </summary>
        TelerikForm _form { get; set; } = new TelerikForm();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The confirmation dialog sits outside the fieldset, so the `disabled` state used for
            // read-only mode does not reach its buttons.
            builder.OpenComponent<TelerikDialog>(0);
            builder.AddAttribute(1, "Title", (string)_loc["SAVE_GPA_CALCULATION"]);
            builder.AddAttribute(2, "Visible", IsDialogSaveVisible);
            // Keeps `IsDialogSaveVisible` in step when the dialog closes itself; without it the
            // next render would reopen the dialog.
            builder.AddAttribute(3, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsDialogSaveVisible = value; }));
            builder.AddAttribute(4, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenElement(5, "p");
                content.AddContent(6, (string)_loc["GPA_TYPE_SAVE_TRIGGER_MESSAGE"]);
                content.CloseElement();
                content.OpenElement(8, "p");
                content.AddContent(9, (string)_loc["WOULD_YOU_LIKE_TO_PROCEED"]);
                content.CloseElement();
            }));
            builder.AddAttribute(10, "DialogButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(11);
                buttons.AddAttribute(12, "ThemeColor", "primary");
                // Yes runs `SaveItem`, which serializes the filters and sends the record; a
                // successful save leaves the page.
                buttons.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveItem));
                buttons.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, (string)_loc["YES"])));
                buttons.CloseComponent();
                buttons.OpenComponent<TelerikButton>(17);
                // Cancel only hides the dialog; edits stay in `_entity` and the selection lists,
                // so submitting again reopens the dialog with the same data.
                buttons.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsDialogSaveVisible = false; }));
                buttons.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, (string)_loc["CANCEL"])));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "p-4");
            builder.OpenElement(24, "fieldset");
            // Blazor omits a boolean attribute when false, so the fieldset is disabled only in
            // read-only mode, and a disabled fieldset disables every native control inside it.
            builder.AddAttribute(25, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(26);
            builder.AddAttribute(27, "Model", (object)_entity);
            builder.AddAttribute(28, "Columns", 1);
            builder.AddAttribute(29, "ColumnSpacing", "20px");
            // Runs only after `DataAnnotationsValidator` finds no errors on `_entity`; it opens
            // the confirmation dialog instead of saving, so `SaveItem` is reached only through the
            // dialog's Yes button.
            builder.AddAttribute(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => { IsDialogSaveVisible = true; }));
            builder.AddAttribute(31, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(32);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(34);
                validation.CloseComponent();
            }));
            builder.AddAttribute(35, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(36);
                items.AddAttribute(37, "LabelText", (string)_loc["GPA_CALCULATION_CONFIGURATION"]);
                items.AddAttribute(38, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(39);
                    group.AddAttribute(40, "Field", "Name");
                    group.AddAttribute(41, "LabelText", (string)_loc["NAME"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(43);
                    group.AddAttribute(44, "Field", "Code");
                    group.AddAttribute(45, "LabelText", (string)_loc["CODE"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(47);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(49);
                    group.AddAttribute(50, "Field", "IsOverallGpa");
                    // A custom template replaces the default editor so the switch can carry
                    // localized Yes/No labels and the warning below it.
                    group.AddAttribute(51, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(52, "label");
                        template.AddAttribute(53, "for", "isOverallGpa");
                        template.AddAttribute(54, "class", "k-label k-form-label");
                        template.AddContent(55, (string)_loc["USE_THIS_GPA_AS_THE_GPA_OVERALL_CALCULATION"]);
                        template.OpenComponent<TelerikSwitch<bool>>(57);
                        template.AddAttribute(58, "OnLabel", (string)_loc["YES"]);
                        template.AddAttribute(59, "OffLabel", (string)_loc["NO"]);
                        template.AddAttribute(60, "Id", "isOverallGpa");
                        template.AddAttribute(61, "Value", _entity.IsOverallGpa);
                        template.AddAttribute(62, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _entity.IsOverallGpa = value; }));
                        // `ValueExpression` identifies the bound property so the form's validation
                        // can link messages to this switch.
                        template.AddAttribute(63, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsOverallGpa));
                        template.CloseComponent();
                        template.CloseElement();

                        template.OpenElement(65, "div");
                        // The warning is in the markup at all times but hidden unless
                        // `IsOverallGpa` is true; toggling the switch re-renders and flips the
                        // `hidden` attribute.
                        template.AddAttribute(66, "hidden", !_entity.IsOverallGpa);
                        template.AddAttribute(67, "style", "font-size:15px; padding-top: 0.5rem;");
                        template.AddContent(68, (string)_loc["BY_SELECTING_THIS_AS_THE_OVERALL_GPA_CALCULATION_IT_WILL_DISABLE_THE_PREVIOUS_GPA_CALCULATION_THAT_WAS_USED"]);
                        template.CloseElement();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(70);
                    group.AddAttribute(71, "Field", "RetakenCourseCalcType");
                    group.AddAttribute(72, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(73, "label");
                        template.AddAttribute(74, "for", "retakeLogicId");
                        template.AddAttribute(75, "class", "k-label k-form-label");
                        template.AddContent(76, (string)_loc["RETAKE_LOGIC"]);
                        template.CloseElement();
                        // The option items expose `Id` as an int built from the enum, while the
                        // combo box value type is `RetakenCourseCalcType`; the `ValueField` `Id`
                        // maps between them.
                        template.OpenComponent<TelerikComboBox<SelectOptionModel, RetakenCourseCalcType>>(78);
                        template.AddAttribute(79, "Id", "retakeLogicId");
                        template.AddAttribute(80, "Data", _retakeLogicData);
                        template.AddAttribute(81, "TextField", "Name");
                        template.AddAttribute(82, "ValueField", "Id");
                        template.AddAttribute(83, "Value", _entity.RetakenCourseCalcType);
                        template.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<RetakenCourseCalcType>(this, value => { _entity.RetakenCourseCalcType = value; }));
                        template.AddAttribute(85, "ValueExpression", (Expression<Func<RetakenCourseCalcType>>)(() => _entity.RetakenCourseCalcType));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<FormGroup>(87);
                items.AddAttribute(88, "LabelText", (string)_loc["COURSE_FILTER_CRITERIA"]);
                items.AddAttribute(89, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(90);
                    group.AddAttribute(91, "Field", "CourseAttributeList");
                    // `Field` names the model's JSON string property, but the template binds the
                    // multi-select to `selectedAttributes`; the string itself is only rewritten in
                    // `SaveItem`.
                    group.AddAttribute(92, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(93, "label");
                        template.AddAttribute(94, "for", "attributesList");
                        template.AddAttribute(95, "class", "k-label k-form-label");
                        template.AddContent(96, (string)_loc["ATTRIBUTES"]);
                        template.CloseElement();
                        template.OpenComponent<AttributeMultiSelect>(98);
                        template.AddAttribute(99, "Id", "attributesList");
                        template.AddAttribute(100, "SelectedValues", selectedAttributes);
                        // The callback swaps in the list the multi-select supplies rather than
                        // mutating the existing one.
                        template.AddAttribute(101, "SelectedValuesChanged", EventCallback.Factory.Create<List<int>>(this, value => { selectedAttributes = value; }));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(103);
                    group.AddAttribute(104, "Field", "CourseSubjectAreaList");
                    group.AddAttribute(105, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(106, "label");
                        template.AddAttribute(107, "for", "subjectAreasList");
                        template.AddAttribute(108, "class", "k-label k-form-label");
                        template.AddContent(109, (string)_loc["SUBJECT_AREAS"]);
                        template.CloseElement();
                        template.OpenComponent<SubjectAreaMultiSelect>(111);
                        template.AddAttribute(112, "Id", "subjectAreasList");
                        template.AddAttribute(113, "SelectedValues", selectedSubjectAreas);
                        // Same pattern as attributes: the subject area selection is kept in
                        // `selectedSubjectAreas` until save.
                        template.AddAttribute(114, "SelectedValuesChanged", EventCallback.Factory.Create<List<int>>(this, value => { selectedSubjectAreas = value; }));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(116);
                    group.AddAttribute(117, "Field", "ExcludeCourseAttributeList");
                    group.AddAttribute(118, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(119, "label");
                        template.AddAttribute(120, "for", "exattributesList");
                        template.AddAttribute(121, "class", "k-label k-form-label");
                        template.AddContent(122, (string)_loc["EXCLUDE_ATTRIBUTES"]);
                        template.CloseElement();
                        template.OpenComponent<AttributeMultiSelect>(124);
                        template.AddAttribute(125, "Id", "exattributesList");
                        template.AddAttribute(126, "SelectedValues", selectedExcludeAttributes);
                        // Exclusion attributes use the same multi-select component as inclusions
                        // but a separate list, stored under `ExcludeCourseAttributeList`.
                        template.AddAttribute(127, "SelectedValuesChanged", EventCallback.Factory.Create<List<int>>(this, value => { selectedExcludeAttributes = value; }));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(129);
                    group.AddAttribute(130, "Field", "ExcludeCourseSubjectAreaList");
                    group.AddAttribute(131, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(132, "label");
                        template.AddAttribute(133, "for", "exsubjectAreasList");
                        template.AddAttribute(134, "class", "k-label k-form-label");
                        template.AddContent(135, (string)_loc["EXCLUDE_SUBJECT_AREAS"]);
                        template.CloseElement();
                        template.OpenComponent<SubjectAreaMultiSelect>(137);
                        template.AddAttribute(138, "Id", "exsubjectAreasList");
                        template.AddAttribute(139, "SelectedValues", selectedExcludeSubjectAreas);
                        // Exclusion subject areas are kept in their own list and serialized to
                        // `ExcludeCourseSubjectAreaList` on save.
                        template.AddAttribute(140, "SelectedValuesChanged", EventCallback.Factory.Create<List<int>>(this, value => { selectedExcludeSubjectAreas = value; }));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(142);
                    group.AddAttribute(143, "Field", "IncludeTransferCourses");
                    group.AddAttribute(144, "LabelText", (string)_loc["INCLUDETRANSFERCOURSE"]);
                    group.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<FormGroup>(146);
                items.AddAttribute(147, "LabelText", (string)_loc["GPA_VISIBILITY"]);
                items.AddAttribute(148, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(149);
                    group.AddAttribute(150, "Field", "ShowOnDegreeProgress");
                    group.AddAttribute(151, "LabelText", (string)_loc["SHOWONDEGREEPROGRESS"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(153);
                    group.AddAttribute(154, "Field", "ShowOnTranscript");
                    group.AddAttribute(155, "LabelText", (string)_loc["SHOWONTRANSCRIPT"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(157);
                    group.AddAttribute(158, "Field", "ShowOnReportCard");
                    group.AddAttribute(159, "LabelText", (string)_loc["SHOWONREPORTCARD"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(161);
                    group.AddAttribute(162, "Field", "SourceSystemRecordId");
                    group.AddAttribute(163, "LabelText", (string)_loc["SOURCESYSTEMRECORDID"]);
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(164, "FormButtons", (RenderFragment)(formButtons =>
            {
                formButtons.OpenComponent<FormButtonsComponent>(165);
                // The shared form buttons get the read-only flag, and their cancel event leaves
                // the page through `OnClear` without saving.
                formButtons.AddAttribute(166, "isReadonly", isReadonly);
                formButtons.AddAttribute(167, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                formButtons.CloseComponent();
            }));
            // Replaces the placeholder `_form` with the rendered `TelerikForm` instance once the
            // component has been created.
            builder.AddComponentReferenceCapture(168, value => { _form = (TelerikForm)value; });
            builder.CloseComponent();
            builder.CloseElement();

            // The Close button is rendered after the fieldset closes, so it stays clickable while
            // read-only mode disables everything inside the fieldset.
            if (isReadonly)
            {
                builder.OpenElement(169, "div");
                builder.AddAttribute(170, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(171);
                // `ButtonType.Button` keeps this button from submitting any form; it only
                // navigates away.
                builder.AddAttribute(172, "ButtonType", ButtonType.Button);
                builder.AddAttribute(173, "Icon", (object)FontIcon.ArrowLeft);
                builder.AddAttribute(174, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(175, "ChildContent", (RenderFragment)(text => text.AddContent(176, (string)_loc["CLOSE"])));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Shared by the form's cancel button and the read-only Close button; it leaves without
        /// saving anything.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            // Option names come from the localizer and each `Id` is the integer value of its
            // `RetakenCourseCalcType` member, which is what lets the combo box map a selection
            // back to the enum.
            _retakeLogicData = new List<SelectOptionModel>()
            {
                new SelectOptionModel(){ Name = _loc["USE_HIGHEST"], Id = (int)RetakenCourseCalcType.UseHighest},
                new SelectOptionModel(){ Name = _loc["USE_LATEST"], Id = (int)RetakenCourseCalcType.UseLatest},
                new SelectOptionModel(){ Name = _loc["AVERAGE_GRADES"], Id = (int)RetakenCourseCalcType.AverageAllGrades},
                new SelectOptionModel(){ Name = _loc["USE_ALL_GRADES"], Id = (int)RetakenCourseCalcType.UseAllGrades}
            };

            // Sorting by the localized `Name` means the displayed order depends on the current
            // culture's strings, not on enum order.
            _retakeLogicData = _retakeLogicData.OrderBy(x => x.Name).ToList();
            // For a new record only the inclusion lists are reset here; the exclusion lists keep
            // their empty initial values.
            if (id == 0)
            {
                _entity = new GpaTypeEditModel();
                selectedAttributes = new List<int>();
                selectedSubjectAreas = new List<int>();
            }
            else
            {
                _entity = await _gpatypeService.GetAsync(id);
                // A null column becomes an empty rule; otherwise the JSON is read by its `Data`
                // property name, so a stored value of `{"Data":[3,7]}` yields a `Data` array of 3
                // and 7.
                CourseRuleItem attList = _entity.CourseAttributeList == null ? new CourseRuleItem() : JsonSerializer.Deserialize<CourseRuleItem>(_entity.CourseAttributeList)!;
                CourseRuleItem subAreaList = _entity.CourseSubjectAreaList == null ? new CourseRuleItem() : JsonSerializer.Deserialize<CourseRuleItem>(_entity.CourseSubjectAreaList)!;
                CourseRuleItem exAttList = _entity.ExcludeCourseAttributeList == null ? new CourseRuleItem() : JsonSerializer.Deserialize<CourseRuleItem>(_entity.ExcludeCourseAttributeList)!;
                CourseRuleItem exSubAreaList = _entity.ExcludeCourseSubjectAreaList == null ? new CourseRuleItem() : JsonSerializer.Deserialize<CourseRuleItem>(_entity.ExcludeCourseSubjectAreaList)!;
                // `ToList` gives each multi-select its own list built from the deserialized array.
                selectedAttributes = attList.Data.ToList();
                selectedSubjectAreas = subAreaList.Data.ToList();
                selectedExcludeAttributes = exAttList.Data.ToList();
                selectedExcludeSubjectAreas = exSubAreaList.Data.ToList();
            }
        }

        /// <summary>
        /// Reached only from the dialog's Yes button, after the form has passed validation.
        /// </summary>
        private async Task SaveItem()
        {

            // Every list is serialized even when empty, so an empty selection is stored as
            // `{"Data":[]}` rather than null; for example, `selectedAttributes` of 3 and 7 becomes
            // `{"Data":[3,7]}`.
            var _ruleItem = new CourseRuleItem() { Data = selectedAttributes.ToArray() };
            _entity.CourseAttributeList = JsonSerializer.Serialize(_ruleItem); 
            var _subRuleItem = new CourseRuleItem() { Data = selectedSubjectAreas.ToArray() };
            _entity.CourseSubjectAreaList = JsonSerializer.Serialize(_subRuleItem); 
            _entity.ExcludeCourseAttributeList = JsonSerializer.Serialize(new CourseRuleItem() { Data = selectedExcludeAttributes.ToArray() });
            _entity.ExcludeCourseSubjectAreaList = JsonSerializer.Serialize(new CourseRuleItem() { Data = selectedExcludeSubjectAreas.ToArray() });

            HttpResponseMessage? response = null;
            // An `Id` above zero is treated as an existing record and updated; any other `Id`
            // sends the record as a new one.
            if (_entity.Id > 0)
            {
                response = await _gpatypeService.UpdateAsync(_entity);
            }
            else
            {
                response = await _gpatypeService.AddAsync(_entity);
            }

            // Navigation happens only when `IsOkResponse` returns true; otherwise the component
            // stays on the page with the user's edits still in memory.
            if (await notifier.IsOkResponse(response))
            {
                _navigationManager.NavigateUpOneLevel();
            }

        }
        /// <summary>
        /// JSON shape shared by the four filter properties, used only inside this component for
        /// reading and writing them.
        /// </summary>
        private class CourseRuleItem
        {
            /// <summary>
            /// Defaults to an empty array, so a new `CourseRuleItem` or JSON without a `Data`
            /// property produces empty selection lists.
            /// </summary>
            public int[] Data { get; set; } = new int[0];
        }
        
    }
}
