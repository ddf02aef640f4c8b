#pragma warning disable BL0005

using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.Applicants;

/// <summary>
/// All output comes from the BuildRenderTree override below, so every element, attribute and
/// sequence number is written in code rather than markup.
/// </summary>
public class ApplicantEducation : ComponentBase
{
    #region Injected Services

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IApplicantsService _applicantService { get; set; }

    /// <summary>
    /// Every visible string, including the radio option names, is looked up through this localizer
    /// by key.
    /// </summary>
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    #endregion

    #region Parameters

    /// <summary>
    /// Applicant key; 0 switches the render to the placeholder card. It is read in
    /// OnInitializedAsync, which runs once per instance, so a later change of id on the same
    /// instance does not reload data.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    /// <summary>
    /// Raised with id only after a save returns HTTP 200, so a parent can react to the saved
    /// applicant.
    /// </summary>
    [Parameter]
    public EventCallback<int> OnSaved { get; set; }

    #endregion

    #region Cascading Parameters

    /// <summary>
    /// SaveItem calls this for both success and error notices without a null check, so an ancestor
    /// must cascade one.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    /// <summary>
    /// When true, this disables the form's fieldset, disables the post-secondary radio group and
    /// adds a separate Close button below the form.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// Starts as an empty model so the first render, which Blazor can run while OnInitializedAsync
    /// is still awaiting the service, has a non-null object to bind; it is replaced by the loaded
    /// applicant afterwards.
    /// </summary>
    private ApplicantEditModel entity { get; set; } = new();

    /// <summary>
    /// Rows shown in the grid; edits here stay local until SaveItem reconciles them with
    /// entity.ApplicantInstitutions by TransferInstitutionId.
    /// </summary>
    private List<ApplicantTransferInstitutionModel> _applicantInstitutions { get; set; } = new();

    /// <summary>
    /// Not rendered by this component; only used in SaveItem to add missing entries to
    /// entity.ApplicantCourses.
    /// </summary>
    private List<ApplicantTransferCourseModel> _applicantTransferCoursesData { get; set; } = new();

    /// <summary>
    /// Radio options filled in OnInitializedAsync; the selected option's Id is what the entity
    /// stores.
    /// </summary>
    private List<SelectOptionModel> educationLevels { get; set; } = new();

    private List<SelectOptionModel> higherEdOptions { get; set; } = new();

    #endregion

    #region Rendering

    /// <summary>
    /// Sequence numbers are constants tied to source positions so Blazor's diff can match frames
    /// across renders; keep them fixed and rising in source order when adding frames. Both branches
    /// share the outer div, and only the id test picks which card goes inside it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pb-4");

        // With id 0 only a message card is built, so no form, grid or save action exists on the
        // page.
        if (id == 0)
        {
            builder.OpenComponent<TelerikCard>(2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddComponentParameter(5, "ChildContent", (RenderFragment)(header =>
                    header.AddContent(6, _loc["NO_APPLICANT_SELECTED"])));
                card.CloseComponent();

                card.OpenComponent<CardBody>(8);
                card.AddComponentParameter(9, "ChildContent", (RenderFragment)(body =>
                    body.AddContent(10, _loc["PLEASE_SAVE_THE_APPLICANT_PROFILE_BEFORE_EDITING_THIS_PAGE"])));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<TelerikCard>(11);
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(13);
                card.AddComponentParameter(14, "ChildContent", (RenderFragment)(header =>
                {
                    // Before the load finishes this shows the default-constructed model's
                    // FullName; the loaded name appears on the render after OnInitializedAsync
                    // completes.
                    header.AddContent(15, entity.FullName);
                    header.AddContent(16, " ");
                    header.AddContent(17, _loc["APPLICANT_EDUCATION"]);
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(19);
                card.AddComponentParameter(20, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void RenderCardBody(RenderTreeBuilder body)
    {
        body.OpenElement(21, "fieldset");
        // Passing a bool makes Blazor emit the disabled attribute only when isReadonly is true,
        // and a disabled fieldset disables the native inputs and buttons inside it.
        body.AddAttribute(22, "disabled", isReadonly);

        body.OpenComponent<TelerikForm>(23);
        body.AddComponentParameter(24, "Model", entity);
        // SaveItem's Task<bool> converts to the Func<Task> overload, so its result is discarded on
        // this path; the form calls it only after validation of entity passes.
        body.AddComponentParameter(25, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        body.AddComponentParameter(26, "FormItems", (RenderFragment)RenderFormItems);
        // Numbering jumps to 140 because the form items use 27 through 139, keeping numbers rising
        // in source order.
        body.AddComponentParameter(140, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(141);
            buttons.AddComponentParameter(142, "isReadonly", isReadonly);
            buttons.AddComponentParameter(143, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            buttons.CloseComponent();
        }));
        body.CloseComponent();

        body.CloseElement();

        // Placed after the fieldset closes, so the disabled attribute doesn't reach it and a
        // read-only view still has a working way back to the list.
        if (isReadonly)
        {
            body.OpenElement(144, "div");
            body.AddAttribute(145, "class", "pt-2");
            body.OpenComponent<TelerikButton>(146);
            body.AddComponentParameter(147, "ButtonType", ButtonType.Button);
            body.AddComponentParameter(148, "Icon", FontIcon.Cancel);
            body.AddComponentParameter(149, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            body.AddComponentParameter(150, "ChildContent", (RenderFragment)(content =>
                content.AddContent(151, _loc["CLOSE"])));
            body.CloseComponent();
            body.CloseElement();
        }
    }

    private void RenderFormItems(RenderTreeBuilder items)
    {
        items.OpenComponent<FormGroup>(27);
        items.AddComponentParameter(28, "LabelText", (string)_loc["PREVIOUS_EDUCATION"]);
        items.AddComponentParameter(29, "Columns", 1);
        items.AddComponentParameter(30, "ColumnSpacing", "20px");
        items.AddComponentParameter(31, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(32);
            group.AddComponentParameter(33, "Field", "EducationLevelId");
            group.AddComponentParameter(34, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(35, "label");
                template.AddAttribute(36, "class", "k-label k-form-label");
                template.AddContent(37, $"{_loc["EDUCATION_LEVEL"]} *");
                template.CloseElement();

                // Bound by hand with Value, ValueChanged and ValueExpression; ValueExpression lets
                // the form's EditContext tie validation messages to EducationLevelId.
                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int?>>(39);
                template.AddComponentParameter(40, "Layout", RadioGroupLayout.Vertical);
                template.AddComponentParameter(41, "Data", educationLevels);
                template.AddComponentParameter(42, "TextField", "Name");
                template.AddComponentParameter(43, "ValueField", "Id");
                template.AddComponentParameter(44, "Value", entity.EducationLevelId);
                // The callback is created with this as receiver, so each change re-renders this
                // component after the value is stored.
                template.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { entity.EducationLevelId = value; }));
                template.AddComponentParameter(46, "ValueExpression", (Expression<Func<int?>>)(() => entity.EducationLevelId));
                template.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(48);
            // Items with only Field and LabelText let the Telerik form choose an editor from the
            // property's type.
            group.AddComponentParameter(49, "Field", "HighSchoolName");
            group.AddComponentParameter(50, "LabelText", $"{_loc["HIGH_SCHOOL"]} *");
            group.CloseComponent();

            group.OpenComponent<FormItem>(52);
            group.AddComponentParameter(53, "Field", "HighSchoolGradYear");
            group.AddComponentParameter(54, "LabelText", $"{_loc["HIGH_SCHOOL_GRAD_GED_YEAR"]} *");
            group.CloseComponent();

            group.OpenComponent<FormItem>(56);
            group.AddComponentParameter(57, "Field", "CollegeLevelId");
            group.AddComponentParameter(58, "LabelText", (string)_loc["POST_SECONDARY_EDUCATION"]);
            group.AddComponentParameter(59, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(60, "label");
                template.AddAttribute(61, "class", "k-label k-form-label");
                template.AddContent(62, $"{_loc["POST_SECONDARY_EDUCATION"]} *");
                template.CloseElement();

                template.OpenComponent<TelerikRadioGroup<SelectOptionModel, int?>>(64);
                template.AddComponentParameter(65, "Layout", RadioGroupLayout.Vertical);
                template.AddComponentParameter(66, "Data", higherEdOptions);
                template.AddComponentParameter(67, "TextField", "Name");
                template.AddComponentParameter(68, "ValueField", "Id");
                // This group also takes isReadonly directly, on top of the fieldset's disabled
                // state.
                template.AddComponentParameter(69, "Enabled", !isReadonly);
                template.AddComponentParameter(70, "Value", entity.CollegeLevelId);
                // Each change re-renders the component, which re-runs the CollegeLevelId > 1 test
                // below and shows or hides the institutions group.
                template.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { entity.CollegeLevelId = value; }));
                template.AddComponentParameter(72, "ValueExpression", (Expression<Func<int?>>)(() => entity.CollegeLevelId));
                template.CloseComponent();
            }));
            group.CloseComponent();
        }));
        items.CloseComponent();

        // Values come from higherEdOptions, where 1 is the NO_COLLEGE option, so only choices 2
        // through 9 show the grid; null becomes 0 through GetValueOrDefault and hides it. Example:
        // picking SOME_COLLEGE (2) shows the group, and switching back to 1 hides it, but rows
        // already in _applicantInstitutions remain and are still merged on save.
        if (entity.CollegeLevelId.GetValueOrDefault() > 1)
        {
            items.OpenComponent<FormGroup>(73);
            items.AddComponentParameter(74, "LabelText", (string)_loc["OTHER_INSTITUTIONS"]);
            items.AddComponentParameter(75, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(76);
                group.AddComponentParameter(77, "Template", (RenderFragment)RenderInstitutionsGrid);
                group.CloseComponent();

                group.OpenComponent<FormItem>(138);
                group.AddComponentParameter(139, "Template", (RenderFragment)(template => { }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }
    }

    private void RenderInstitutionsGrid(RenderTreeBuilder template)
    {
        template.OpenComponent<TelerikGrid<ApplicantTransferInstitutionModel>>(78);
        // When RemoveRange assigns a new list to _applicantInstitutions, the grid receives a new
        // Data reference on the next render.
        template.AddComponentParameter(79, "Data", _applicantInstitutions);
        template.AddComponentParameter(80, "Pageable", true);
        template.AddComponentParameter(81, "Sortable", true);
        template.AddComponentParameter(82, "Resizable", true);
        template.AddComponentParameter(83, "Reorderable", true);
        template.AddComponentParameter(84, "FilterMode", GridFilterMode.FilterMenu);
        template.AddComponentParameter(85, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(86);
            export.AddComponentParameter(87, "FileName", "applicant-institutions-export");
            // Exports every row of the grid's data, not only the current page.
            export.AddComponentParameter(88, "AllPages", true);
            export.CloseComponent();
        }));
        template.AddComponentParameter(89, "NoDataTemplate", (RenderFragment)(noData =>
            noData.AddContent(90, _loc["NO_STUDENT_INSTITUTIONS_INFORMATION"])));
        template.AddComponentParameter(91, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<TelerikButton>(92);
            toolbar.AddComponentParameter(93, "ButtonType", ButtonType.Button);
            toolbar.AddComponentParameter(94, "Icon", FontIcon.Plus);
            toolbar.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
            toolbar.AddComponentParameter(96, "ChildContent", (RenderFragment)(content =>
                content.AddContent(97, _loc["ADD_NEW"])));
            toolbar.CloseComponent();

            toolbar.AddMarkupContent(98, "<span class=\"k-toolbar-spacer\"></span>");

            toolbar.OpenComponent<GridCommandButton>(99);
            toolbar.AddComponentParameter(100, "Command", "ExcelExport");
            toolbar.AddComponentParameter(101, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(102, "i");
                content.AddAttribute(103, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                content.AddAttribute(104, "style", "color: green;");
                content.AddAttribute(105, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            toolbar.CloseComponent();
        }));
        template.AddComponentParameter(106, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(107);
            columns.AddComponentParameter(108, "Field", "Name");
            columns.AddComponentParameter(109, "Title", (string)_loc["NAME"]);
            // The grid hands each row over as object; the as-cast yields the row model, and the
            // button's handler saves before opening that institution.
            columns.AddComponentParameter(110, "Template", (RenderFragment<object>)(applicantInstitutionContext => cell =>
            {
                var item = applicantInstitutionContext as ApplicantTransferInstitutionModel;
                cell.OpenElement(111, "button");
                cell.AddAttribute(112, "style", "white-space: nowrap;");
                cell.AddAttribute(113, "class", "btn-link");
                // The lambda captures this row's item, so each button opens its own row by Id.
                cell.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
                cell.AddContent(115, item.Name);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(117);
            columns.AddComponentParameter(118, "Field", "Graduated");
            columns.AddComponentParameter(119, "Title", (string)_loc["GRADUATED"]);
            columns.AddComponentParameter(120, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(122);
            columns.AddComponentParameter(123, "Field", "GradDate");
            columns.AddComponentParameter(124, "Title", (string)_loc["GRAD_DATE"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(126);
            columns.AddComponentParameter(127, "Field", "Gpa");
            columns.AddComponentParameter(128, "Title", (string)_loc["GPA"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(130);
            columns.AddComponentParameter(131, "Width", "50px");
            columns.AddComponentParameter(132, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The pattern match guards the cast; the trash icon only takes the row out of the
                // local list, and the back end changes only on the next save.
                if (context is ApplicantTransferInstitutionModel item)
                {
                    cell.OpenElement(133, "span");
                    cell.AddAttribute(134, "style", "cursor: pointer;");
                    cell.AddAttribute(135, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                    cell.AddMarkupContent(136, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();
        }));
        template.CloseComponent();
    }

    #endregion

    /// <summary>
    /// Both option lists are built before the first await, so they are ready for the first render.
    /// The three loads then run one after another with the same id, including when id is 0.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        educationLevels = new List<SelectOptionModel>() {
            new SelectOptionModel { Name = _loc["HIGH_SCHOOL"], Id = 1 },
            new SelectOptionModel { Name = _loc["GED"], Id = 2 }
        };

        higherEdOptions = new List<SelectOptionModel>() {
            new SelectOptionModel { Name = _loc["NO_COLLEGE"], Id = 1 },
            new SelectOptionModel { Name = _loc["SOME_COLLEGE"] , Id = 2},
            new SelectOptionModel { Name = _loc["ASSOCIATE_S_DEGREE"], Id = 3 },
            new SelectOptionModel { Name = _loc["BACHELOR_S_DEGREE"], Id = 4 },
            new SelectOptionModel { Name = _loc["MASTER_S_DEGREE"], Id = 5 },
            new SelectOptionModel { Name = _loc["DOCTORATE_DEGREE"], Id = 6 },
            new SelectOptionModel { Name = _loc["OTHER_ADVANCED_DEGREE"], Id = 7 },
            new SelectOptionModel { Name = _loc["DIPLOMA"], Id = 8 },
            new SelectOptionModel { Name = _loc["CERTIFICATE"], Id = 9 }
        };

        // Replacing entity gives the form a new Model object on the next render, so the fields
        // then show the loaded values.
        entity = await _applicantService.GetAsync(id);
        _applicantInstitutions = await _applicantService.GetTransferInstitutionsAsync(id);
        _applicantTransferCoursesData = await _applicantService.GetCoursesAsync(id);
    }

    /// <summary>
    /// Serves both the form's cancel button and the read-only Close button; it does not save, so
    /// pending edits are left unsaved.
    /// </summary>
    private void ReturnToList()
    {
        this._navigationManager.NavigateUpOneLevel();
    }

    private async Task<bool> SaveItem()
    {
        // Merges the grid rows into the entity before saving. Only institutions whose
        // TransferInstitutionId is not already on the entity are added, so saving twice does not
        // duplicate them. Rows removed from the grid are also taken off
        // entity.ApplicantInstitutions here.
        foreach (var stale in entity.ApplicantInstitutions.Where(x => !_applicantInstitutions.Any(i => i.TransferInstitutionId == x.TransferInstitutionId)).ToList())
        {
            // The Where query is copied with ToList on the line above, since removing from
            // entity.ApplicantInstitutions while enumerating a live query over it would throw.
            entity.ApplicantInstitutions.Remove(stale);
        }
        // Example: the entity holds TransferInstitutionIds {5, 7} and the grid holds {7, 9}; the
        // loop above drops 5, this one adds 9, and 7 stays untouched, leaving {7, 9}. New entries
        // copy only Id and TransferInstitutionId from the row.
        foreach (var item in _applicantInstitutions)
        {
            if (!entity.ApplicantInstitutions.Any(x => x.TransferInstitutionId == item.TransferInstitutionId))
            {
                entity.ApplicantInstitutions.Add(new ApplicantTransferInstitutionModel { Id = item.Id, TransferInstitutionId = item.TransferInstitutionId });
            }
        }
        // Courses are only added, never removed, and an entry already on the entity with the same
        // TransferCourseId keeps its own Accepted value. Example: the entity holds {3} and the
        // loaded data holds {3, 4}; only 4 is added, with its Id, TransferCourseId and Accepted.
        foreach (var item in _applicantTransferCoursesData)
        {
            if (!entity.ApplicantCourses.Any(x => x.TransferCourseId == item.TransferCourseId))
            {
                entity.ApplicantCourses.Add(new ApplicantTransferCourseModel { Id = item.Id, TransferCourseId = item.TransferCourseId,Accepted = item.Accepted });
            }
        }

        var _response = await _applicantService.UpdateAsync(entity);

        // Only status 200 counts as success; any other code, including other 2xx codes, takes the
        // error branch and returns false.
        if (_response.StatusCode == System.Net.HttpStatusCode.OK)
        {  
            notifier.ShowSuccess(_loc["APPLICANT_EDUCATION_SAVED"]);
            // Awaited before returning true, so callers that await SaveItem continue only after
            // the parent's handler completes.
            await OnSaved.InvokeAsync(id);
            return true;
        }
        else
        {
            // The response body is passed unchanged as the error notice's detail text.
            string _responseContent = await _response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", _responseContent);
            return false;
        }
    }

    /// <summary>
    /// Matches by Id, not by reference. If several rows share an Id, only the first is removed; if
    /// none match, FirstOrDefault yields null and List.Remove returns false, leaving the list
    /// unchanged.
    /// </summary>
    private void RemoveRange(ApplicantTransferInstitutionModel item)
    {
        var itemToRemove = _applicantInstitutions.FirstOrDefault(w => w.Id == item.Id);
        _applicantInstitutions.Remove(itemToRemove);

        // Copies into a new list so the field points to a new instance, giving the grid a changed
        // Data reference on the next render.
        _applicantInstitutions = _applicantInstitutions.ToArray().ToList();
    }

    /// <summary>
    /// SaveItem is called directly here rather than through the form's submit, so the form's
    /// validation does not run on this path.
    /// </summary>
    private async Task HandleAddNewClick()
    {
        // Saves first so that pending edits reach the back end before leaving the page. A failed
        // save shows its error notice and stays on the page with the edits.
        if (!await SaveItem()) return;
        // The route passes 0 as the institution id, alongside the applicant's id.
        _navigationManager.NavigateTo($"/admissions/applicants/{this.id}/institution/0");
    }

    /// <summary>
    /// Follows the same save-then-navigate order as HandleAddNewClick, but the route carries the
    /// clicked row's Id taken from the grid template's captured item.
    /// </summary>
    private async Task HandleNameClick(ApplicantTransferInstitutionModel item)
    {
        if (!await SaveItem()) return;
        _navigationManager.NavigateTo($"/admissions/applicants/{this.id}/institution/{item.Id}");
    }
}
