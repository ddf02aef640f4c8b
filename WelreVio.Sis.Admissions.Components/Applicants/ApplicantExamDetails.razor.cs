/*
 * Shows and edits one applicant's exam record and its per-module results in a Telerik card that
 * holds a form and a grid. On first load it fetches the exam list, fetches the exam statuses over
 * the "AdmissionsAPI" HTTP client, and then loads the record into the shared entity field.
 * Rendering is split into helper methods passed as RenderFragment delegates: card, header and
 * body, form items, modules grid, toolbar and columns. Edits are written straight into entity by
 * ValueChanged callbacks and by the grid's OnUpdate handler. SaveItem adds or updates the record,
 * and on success reloads it and raises OnSaved.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.AspNetCore.Components.Forms;
using System.Linq.Expressions;
using System.Net;
using WelreVio.Sis.WebApp.Shared.Models.Common.FilterModels;
using System.Net.Http.Json;

namespace WelreVio.Sis.Admissions.Components.Applicants
{
    public class ApplicantExamDetails : ComponentBase
    {
        /// <summary>
        /// Used only in OnInitializedAsync to create the named "AdmissionsAPI" client that reads
        /// the exam status list.
        /// </summary>
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IExamsService _examService { get; set; }
        [Inject] private IApplicantsService _applicantService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Becomes StudentId on a new record, is passed to GetApplicantExam with examId, and is the
        /// value sent through OnSaved.
        /// </summary>
        [Parameter] public int applicantId { get; set; }
        [Parameter] public EventCallback<int> OnSaved { get; set; }
        /// <summary>
        /// Zero means a new record is being created. After the first successful save it is
        /// overwritten with the id read from the response body, so later saves and reloads work on
        /// the stored record.
        /// </summary>
        [Parameter] public int examId { get; set; }
        /// <summary>
        /// Warnings, success messages and errors all go through this cascaded component without a
        /// null check, so an ancestor must supply it.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Disables the whole fieldset, adds a separate Close button, and turns off in-cell editing
        /// of the NumberCorrect column.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }

        /// <summary>
        /// Holds only exams whose ExamAreaId equals 1, filtered in OnInitializedAsync.
        /// </summary>
        List<ExamListModel> examList { get; set; } = new List<ExamListModel>();
        List<ReferenceItemModel> examStatusList { get; set; } = new List<ReferenceItemModel>();

        /// <summary>
        /// Every render method reads this field. ReloadEntity replaces the whole object, so
        /// anything holding the old instance stops seeing updates.
        /// </summary>
        ApplicantExamEditModel entity { get; set; } = new ApplicantExamEditModel();

        /// <summary>
        /// Each sequence number is a fixed literal that continues across the helper methods, from 0
        /// up to 196, so the renderer can match frames between renders. New frames need their own
        /// unused literals rather than values computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(2);
            // Passing the method group as a RenderFragment means RenderCard runs only when
            // TelerikCard renders its child content.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCard);
            builder.CloseComponent();
            builder.CloseElement();
        }

        void RenderCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardHeader);
            builder.CloseComponent();
            builder.AddMarkupContent(18, "\n        ");
            builder.OpenComponent<CardBody>(19);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)RenderCardBody);
            builder.CloseComponent();
        }

        void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "title", "Close");
            // Clicking the close icon runs ReturnToList, the same path as the form's cancel button
            // and the read-only Close button.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            builder.AddAttribute(9, "style", "float: right; cursor: pointer;");
            builder.AddMarkupContent(10, "<i class=\"fal fa-2x fa-window-close\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n            ");
            builder.OpenElement(12, "span");
            // Header text comes from entity, so it shows the loaded names only after ReloadEntity
            // has replaced the default model.
            builder.AddContent(13, entity.ApplicantFullName);
            builder.AddContent(14, " - ");
            builder.AddContent(15, entity.ExamName);
            builder.AddContent(16, " ");
            builder.AddContent(17, _loc["EXAM_DETAILS"].Value);
            builder.CloseElement();
        }

        void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(21, "fieldset");
            // Blazor writes a boolean attribute only when it is true, and a disabled fieldset
            // disables the native form controls inside it.
            builder.AddAttribute(22, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(23);
            builder.AddComponentParameter(24, "Model", entity);
            builder.AddComponentParameter(25, "Columns", 1);
            // SaveItem runs only after the form's validation passes, so invalid input never
            // reaches the applicant service.
            builder.AddComponentParameter(26, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(27, "FormItems", (RenderFragment)RenderFormItems);
            // Sequence 185 follows the last number used inside the form items (184), which keeps
            // the two fragments in increasing order.
            builder.AddAttribute(185, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();
            builder.CloseElement();

            // This Close button sits after the fieldset has closed, so it stays clickable while
            // the form itself is disabled.
            if (isReadonly)
            {
                builder.OpenElement(189, "div");
                builder.AddAttribute(190, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(191);
                builder.AddComponentParameter(192, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(193, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(194, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
                builder.AddAttribute(195, "ChildContent", (RenderFragment)(b => b.AddContent(196, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(28);
            builder.AddComponentParameter(29, "LabelText", _loc["EXAM_DETAILS"].Value);
            builder.AddComponentParameter(30, "Columns", 2);
            builder.AddComponentParameter(31, "ColumnSpacing", "20px");
            builder.AddAttribute(32, "ChildContent", (RenderFragment)RenderExamDetailItems);
            builder.CloseComponent();
            builder.AddMarkupContent(110, "\n\n                        ");
            builder.OpenComponent<FormGroup>(111);
            builder.AddComponentParameter(112, "LabelText", _loc["MODULES"].Value);
            builder.AddComponentParameter(113, "Columns", 1);
            builder.AddComponentParameter(114, "ColumnSpacing", "20px");
            // The modules group holds a single FormItem whose template is the whole modules grid,
            // not a bound field.
            builder.AddAttribute(115, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenComponent<FormItem>(116);
                b.AddAttribute(117, "Template", (RenderFragment)RenderModulesGrid);
                b.CloseComponent();
            }));
            builder.CloseComponent();
        }

        void RenderExamDetailItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(33);
            // Field names the model property, which ties this item to the form's model for
            // validation.
            builder.AddComponentParameter(34, "Field", "ExamId");
            builder.AddAttribute(35, "Template", (RenderFragment)(b =>
            {
                b.OpenComponent<SetupLabel>(36);
                b.AddComponentParameter(37, "For", "ExamId");
                // The route keeps the literal {instid} placeholder as written and is passed
                // through to SetupLabel unchanged.
                b.AddComponentParameter(38, "Route", "/settings/config/{instid}/admissions/exams");
                b.AddComponentParameter(39, "Name", _loc["EXAM_NAME"].Value);
                b.CloseComponent();
                b.AddMarkupContent(40, "\n                                    ");
                b.OpenComponent<TelerikComboBox<ExamListModel, int>>(41);
                b.AddComponentParameter(42, "Data", (IEnumerable<ExamListModel>)examList);
                // The exam can be chosen only while creating a record. After the first save examId
                // is nonzero, so the combo box locks.
                b.AddComponentParameter(43, "Enabled", examId == 0);
                b.AddComponentParameter(44, "Id", "ExamId");
                b.AddComponentParameter(45, "TextField", "Name");
                b.AddComponentParameter(46, "ValueField", "Id");
                b.AddComponentParameter(47, "Width", "100%");
                b.AddComponentParameter(48, "Value", entity.ExamId);
                // ValueChanged writes the choice into entity, and ValueExpression tells the form
                // which property the value belongs to for validation.
                b.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { entity.ExamId = value; }));
                b.AddComponentParameter(50, "ValueExpression", (Expression<Func<int>>)(() => entity.ExamId));
                b.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(51, "\n                            ");

            builder.OpenComponent<FormItem>(52);
            builder.AddComponentParameter(53, "Field", "ExamStatusId");
            builder.AddAttribute(54, "Template", (RenderFragment)(b =>
            {
                b.OpenElement(55, "label");
                b.AddAttribute(56, "for", "ExamStatusId");
                b.AddAttribute(57, "class", "k-label k-form-label");
                b.AddContent(58, $"{_loc["STATUS"]}:");
                b.CloseElement();
                b.AddMarkupContent(59, "\n                                    ");
                b.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(60);
                b.AddComponentParameter(61, "Data", (IEnumerable<ReferenceItemModel>)examStatusList);
                b.AddComponentParameter(62, "Id", "ExamStatusId");
                // Status is always shown read-only. Its value is 1 for a new record and comes from
                // the server for a stored one.
                b.AddComponentParameter(63, "Enabled", false);
                b.AddComponentParameter(64, "TextField", "Name");
                b.AddComponentParameter(65, "ValueField", "Id");
                b.AddComponentParameter(66, "Width", "100%");
                b.AddComponentParameter(67, "Value", entity.ExamStatusId);
                b.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { entity.ExamStatusId = value; }));
                b.AddComponentParameter(69, "ValueExpression", (Expression<Func<int>>)(() => entity.ExamStatusId));
                b.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(70, "\n                            ");

            builder.OpenComponent<FormItem>(71);
            builder.AddComponentParameter(72, "Field", "DateScheduled");
            builder.AddAttribute(73, "Template", (RenderFragment)(b =>
            {
                b.OpenElement(74, "label");
                // The label targets the picker's Id "Scheduled", not the model field name
                // DateScheduled.
                b.AddAttribute(75, "for", "Scheduled");
                b.AddAttribute(76, "class", "k-label k-form-label");
                b.AddContent(77, $"{_loc["DATE_SCHEDULED"]}:");
                b.CloseElement();
                b.AddMarkupContent(78, "\n                                    ");
                b.OpenComponent<TelerikDateTimePicker<DateTimeOffset?>>(79);
                // "g" is the .NET general short date and short time format.
                b.AddComponentParameter(80, "Format", "g");
                b.AddComponentParameter(81, "Id", "Scheduled");
                b.AddComponentParameter(82, "Value", entity.DateScheduled);
                b.AddComponentParameter(83, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => { entity.DateScheduled = value; }));
                b.AddComponentParameter(84, "ValueExpression", (Expression<Func<DateTimeOffset?>>)(() => entity.DateScheduled));
                b.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(85, "\n                            ");

            builder.OpenComponent<FormItem>(86);
            builder.AddComponentParameter(87, "Field", "DateTaken");
            builder.AddAttribute(88, "Template", (RenderFragment)(b =>
            {
                b.OpenElement(89, "label");
                b.AddAttribute(90, "for", "Taken");
                b.AddAttribute(91, "class", "k-label k-form-label");
                b.AddContent(92, $"{_loc["DATE_TAKEN"]}:");
                b.CloseElement();
                b.AddMarkupContent(93, "\n                                    ");
                b.OpenComponent<TelerikDateTimePicker<DateTimeOffset?>>(94);
                b.AddComponentParameter(95, "Format", "g");
                b.AddComponentParameter(96, "Id", "Taken");
                b.AddComponentParameter(97, "Value", entity.DateTaken);
                b.AddComponentParameter(98, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => { entity.DateTaken = value; }));
                b.AddComponentParameter(99, "ValueExpression", (Expression<Func<DateTimeOffset?>>)(() => entity.DateTaken));
                b.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(100, "\n\n\n                            ");

            builder.OpenComponent<FormItem>(101);
            builder.AddComponentParameter(102, "Field", "TotalScore");
            builder.AddComponentParameter(103, "LabelText", _loc["TOTAL_SCORE"].Value);
            // ExamModules is dereferenced here, so the loaded model must never have a null module
            // list. Total score can be typed in only when the exam has no modules.
            builder.AddComponentParameter(104, "Enabled", entity.ExamModules.Count == 0);
            builder.CloseComponent();
            builder.AddMarkupContent(105, "\n                            ");

            builder.OpenComponent<FormItem>(106);
            builder.AddComponentParameter(107, "Field", "MinimumScore");
            builder.AddComponentParameter(108, "LabelText", _loc["MINIMUM_SCORE"].Value);
            // Minimum score is always shown read-only.
            builder.AddComponentParameter(109, "Enabled", false);
            builder.CloseComponent();
        }

        void RenderModulesGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<ApplicantExamModuleEditModel>>(118);
            // The grid binds to the same list that SaveItem sends, so values copied in by
            // HandleCellUpdate are saved with the record.
            builder.AddComponentParameter(119, "Data", entity.ExamModules);
            // In-cell editing raises OnUpdate when a changed cell is committed, and this component
            // handles it in HandleCellUpdate.
            builder.AddComponentParameter(120, "EditMode", GridEditMode.Incell);
            builder.AddComponentParameter(121, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(122, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleCellUpdate));
            builder.AddComponentParameter(123, "Pageable", true);
            builder.AddComponentParameter(124, "Sortable", true);
            builder.AddComponentParameter(125, "Resizable", true);
            builder.AddComponentParameter(126, "Reorderable", true);
            builder.AddComponentParameter(127, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(128, "GridExport", (RenderFragment)(b =>
            {
                b.OpenComponent<GridExcelExport>(129);
                b.AddComponentParameter(130, "FileName", "exam-modules-export");
                b.AddComponentParameter(131, "AllPages", true);
                b.CloseComponent();
            }));
            builder.AddAttribute(132, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddAttribute(143, "GridColumns", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();
        }

        void RenderGridToolBar(RenderTreeBuilder builder)
        {
            // The hint shows under the same DateTaken condition that controls whether the
            // NumberCorrect column can be edited.
            if (!entity.DateTaken.HasValue)
            {
                builder.OpenElement(133, "span");
                builder.AddContent(134, _loc["SET_A_DATE_TAKEN_TO_ENABLE_EDITING_MODULES"].Value);
                builder.CloseElement();
            }
            builder.AddMarkupContent(135, "<span class=\"k-toolbar-spacer\"></span>\n                                            ");
            builder.OpenComponent<GridCommandButton>(136);
            builder.AddComponentParameter(137, "Command", "ExcelExport");
            builder.AddAttribute(138, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenElement(139, "i");
                b.AddAttribute(140, "title", _loc["EXPORT_TO_EXCEL"].Value);
                b.AddAttribute(141, "style", "color: green;");
                b.AddAttribute(142, "class", "far fa-file-excel");
                b.CloseElement();
            }));
            builder.CloseComponent();
        }

        void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(144);
            builder.AddComponentParameter(145, "Editable", false);
            builder.AddComponentParameter(146, "Field", "ExamModuleName");
            builder.AddComponentParameter(147, "Title", _loc["MODULE_NAME"].Value);
            builder.CloseComponent();
            builder.AddMarkupContent(148, "\n                                            ");

            builder.OpenComponent<GridColumn>(149);
            builder.AddComponentParameter(150, "Editable", false);
            builder.AddComponentParameter(151, "Field", "TotalQuestions");
            builder.AddComponentParameter(152, "Title", _loc["TOTAL_QUESTIONS"].Value);
            builder.CloseComponent();
            builder.AddMarkupContent(153, "\n                                            ");

            builder.OpenComponent<GridColumn>(154);
            // This is checked at render time. The date picker's ValueChanged callback is created
            // on this component, which re-renders it, so picking a date enables editing right
            // away.
            builder.AddComponentParameter(155, "Editable", entity.DateTaken.HasValue && !isReadonly);
            builder.AddComponentParameter(156, "Field", "NumberCorrect");
            builder.AddComponentParameter(157, "Title", _loc["NUMBER_CORRECT"].Value);
            builder.AddAttribute(158, "Template", (RenderFragment<object>)(context => b =>
            {
                var module = context as ApplicantExamModuleEditModel;
                b.OpenElement(159, "span");
                // Boxing to object lets a null NumberCorrect render as empty text instead of
                // failing.
                b.AddContent(160, (object)module.NumberCorrect);
                // The regular spaces and the non-breaking space keep a visible gap between the
                // number and the pencil icon.
                b.AddContent(161, "   \u00A0 ");
                b.CloseElement();
                // The pencil icon appears under the same condition that makes the column editable.
                if (entity.DateTaken.HasValue && !isReadonly)
                {
                    b.OpenElement(162, "i");
                    b.AddAttribute(163, "style", "color: #0056b3;");
                    b.AddAttribute(164, "class", "fas fa-pencil");
                    b.AddAttribute(165, "title", _loc["CLICK_TO_EDIT"].Value);
                    b.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(166, "\n                                            ");

            builder.OpenComponent<GridColumn>(167);
            builder.AddComponentParameter(168, "Editable", false);
            builder.AddComponentParameter(169, "Field", "Score");
            builder.AddComponentParameter(170, "Title", _loc["SCORE"].Value);
            builder.CloseComponent();
            builder.AddMarkupContent(171, "\n                                            ");

            builder.OpenComponent<GridColumn>(172);
            builder.AddComponentParameter(173, "Editable", false);
            builder.AddComponentParameter(174, "Field", "MinimumMet");
            builder.AddComponentParameter(175, "Title", _loc["MINIMUM_MET"].Value);
            builder.AddAttribute(176, "Template", (RenderFragment<object>)(context => b =>
            {
                var module = context as ApplicantExamModuleEditModel;
                // No icon is shown until both values exist. After that, MinimumMet must be exactly
                // true for the check. For example, NumberCorrect 12, Score 80 and MinimumMet null
                // show the red cross.
                if (module.NumberCorrect.HasValue && module.Score.HasValue)
                {
                    if (module.MinimumMet == true)
                    {
                        b.OpenElement(177, "i");
                        b.AddAttribute(178, "style", "color: darkgreen;");
                        b.AddAttribute(179, "title", _loc["OK"].Value);
                        b.AddAttribute(180, "class", "fas fa-2x fa-check-circle");
                        b.CloseElement();
                    }
                    else
                    {
                        b.OpenElement(181, "i");
                        b.AddAttribute(182, "style", "color: red; ");
                        b.AddAttribute(183, "title", _loc["FAILED"].Value);
                        b.AddAttribute(184, "class", "fas fa-2x fa-times-circle");
                        b.CloseElement();
                    }
                }
            }));
            builder.CloseComponent();
        }

        void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(186);
            builder.AddComponentParameter(187, "isReadonly", isReadonly);
            builder.AddComponentParameter(188, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            builder.CloseComponent();
        }

        void HandleCellUpdate(GridCommandEventArgs args)
        {
            // args.Item carries the edited values. The matching row in the bound list is found by
            // Id, and nothing is written if no row matches.
            ApplicantExamModuleEditModel model = args.Item as ApplicantExamModuleEditModel;
            ApplicantExamModuleEditModel item = entity.ExamModules.FirstOrDefault(w => w.Id == model.Id);

            if (item != null)
            {
                // Caps the entry at the module's question count. For example, with TotalQuestions
                // 40 and 45 entered, 40 is stored and the warning ends with "40.". If either value
                // is null, the lifted comparison is false and the entry passes unchanged.
                if (model.NumberCorrect > model.TotalQuestions)
                {
                    model.NumberCorrect = model.TotalQuestions;
                    notifier.ShowWarning($"{_loc["MAXIMUM_VALUE_FOR_THIS_MODULE_IS"]} {model.TotalQuestions}.");
                }

                // Only NumberCorrect is copied. Score and MinimumMet keep their old values until
                // the record is reloaded after a save.
                item.NumberCorrect = model.NumberCorrect;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            var _list = await _examService.GetListAsync(true, examId);
            examList = _list.Where(x => x.ExamAreaId == 1).ToList();

            var _url = "ReferenceTypes/ExamStatuses";
            // The client is disposed when the method returns, after the status list has been read.
            using var client = _httpClientFactory.CreateClient("AdmissionsAPI");

            // GetFromJsonAsync throws on a non-success status, which ends initialization before
            // the record is loaded.
            examStatusList = await client.GetFromJsonAsync<List<ReferenceItemModel>>(_url);

            // Runs last, so until it finishes the component renders the default empty model
            // created at field initialization.
            await ReloadEntity();
        }

        private async Task ReloadEntity()
        {
            // A new record starts with StudentId set to applicantId and ExamStatusId set to 1.
            // Nothing is fetched.
            if (examId == 0)
            {
                entity = new ApplicantExamEditModel { StudentId = applicantId, ExamStatusId = 1 };
            }
            else
            {
                // Replaces entity, so the next render shows the server's module list, scores and
                // status.
                entity = await _applicantService.GetApplicantExam(applicantId, examId);
            }

        }

        void ReturnToList()
        {
            // This is the single exit path for the close icon, the cancel button and the read-only
            // Close button.
            _navigationManager.NavigateUpOneLevel();
        }

        async Task SaveItem()
        {
            HttpResponseMessage result;

            // A positive Id means the record already exists on the server, so it is updated.
            // Otherwise it is added.
            if (entity.Id > 0)
            {
                result = await _applicantService.UpdateApplicantExamAsync(entity);
            }
            else
            {
                result = await _applicantService.AddApplicantExamAsync(entity);
            }

            // Only 200 and 201 count as success. Any other status, including other 2xx codes,
            // takes the error branch.
            if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["ENTRANCE_EXAM_SAVED"]);
                if (examId == 0)
                {
                    // For a new record the response body is read as the new id in plain text.
                    // Convert.ToInt32 throws if the body is not an integer. For example, a body of
                    // "57" sets examId to 57, and the reload then fetches record 57.
                    examId = Convert.ToInt32(await result.Content.ReadAsStringAsync());
                }
                // Reloading after the save brings back server-computed values such as Score and
                // MinimumMet, which HandleCellUpdate never sets.
                await ReloadEntity();
                // The parent receives the applicant id, not the exam id.
                await OnSaved.InvokeAsync(applicantId);
            }
            else
            {
                // The raw response body is shown as error detail next to the localized failure
                // message.
                var _errors = await result.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", _errors);
            }
        }
    }
}
