/*
 * Shows and edits one entrance exam record for a student, reached through a route that carries the
 * student id and the exam record id, where an exam id of 0 means a new record. Route changes are
 * caught in OnParametersSetAsync, which reloads the entity, and the render methods then draw a
 * Telerik form whose header, exam fields and module grid all read from that entity. The exam
 * picker loads the chosen exam definition into selectedExam, whose IsGraded flag controls which
 * score fields are shown and what SaveItem clears before saving. After a successful add or update
 * the page navigates to the saved record's URL and raises OnSaved with the student id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

[Route("/students/{StudentId:int}/exams/{examId:int}")]
[Layout(typeof(StudentLayout))]
public class ApplicantExamDetails : ComponentBase
{
    [Parameter] public int StudentId { get; set; }
    [Parameter] public EventCallback<int> OnSaved { get; set; }

    /// <summary>
    /// Route value for the exam record: 0 opens a blank record and a positive value loads an
    /// existing one. Any value of -1 or below leaves the entity untouched in ReloadEntity.
    /// </summary>
    [Parameter] public int examId { get; set; } = -1;

    [Inject] private IHttpClientFactory? _httpClientFactory { get; set; }

    [Inject] private IExamsService _examService { get; set; }
    [Inject] private IApplicantsService _applicantService { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// When true, the surrounding fieldset disables every form control, and the module grid hides
    /// its editing affordances.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    private List<ExamListModel> examList { get; set; } = new();

    private List<ReferenceItemModel> examStatusList { get; set; } = new();

    private ApplicantExamEditModel entity { get; set; } = new();


    /// <summary>
    /// Exam definition for the entity's exam. Its IsGraded flag decides whether the score fields
    /// render and whether SaveItem keeps TotalScore and MinimumScore.
    /// </summary>
    private ExamEditModel selectedExam { get; set; } = new();
    /// <summary>
    /// Last seen StudentId and examId. OnParametersSetAsync compares against these so the entity
    /// reloads only when a route value actually changes.
    /// </summary>
    private int _studentId { get; set; }
    private int _examId { get; set; } = -1;

    /// <summary>
    /// Each literal sequence number marks a fixed source position that Blazor's diff uses to match
    /// frames between renders, so these numbers should stay constants and not be computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pb-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
            card.CloseComponent();

            card.OpenComponent<CardBody>(17);
            card.AddAttribute(18, "ChildContent", (RenderFragment)RenderBody);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderHeader(RenderTreeBuilder header)
    {
        header.OpenElement(6, "span");
        header.AddAttribute(7, "title", "Close");
        // The close icon and both cancel buttons share ReturnToList, so closing never saves
        // anything.
        header.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
        header.AddAttribute(9, "style", "float: right; cursor: pointer;");
        header.AddMarkupContent(10, "<i class=\"fal fa-2x fa-window-close\"></i>");
        header.CloseElement();

        header.OpenElement(12, "span");
        // The applicant and exam names appear only for an existing record (examId > 0); a new
        // record shows just the localized title.
        header.AddContent(13, examId > 0 ? entity.ApplicantFullName + " - " + entity.ExamName + " " : string.Empty);
        header.AddContent(14, " ");
        header.AddContent(15, _loc["EXAM_DETAILS"].Value);
        header.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder body)
    {
        body.OpenElement(19, "fieldset");
        // A disabled fieldset disables all inputs inside it. For this reason the read-only Close
        // button below is rendered outside the fieldset, so it stays clickable.
        body.AddAttribute(20, "disabled", isReadonly);

        body.OpenComponent<TelerikForm>(21);
        body.AddComponentParameter(22, "Model", entity);
        body.AddComponentParameter(23, "Columns", 1);
        // SaveItem runs only after the form's validation passes on the entity.
        body.AddComponentParameter(24, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        body.AddAttribute(25, "FormItems", (RenderFragment)RenderFormItems);
        body.AddAttribute(180, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(181);
            buttons.AddComponentParameter(182, "isReadonly", isReadonly);
            buttons.AddComponentParameter(183, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            buttons.CloseComponent();
        }));
        body.CloseComponent();

        body.CloseElement();

        if (isReadonly)
        {
            body.OpenElement(184, "div");
            body.AddAttribute(185, "class", "pt-2");
            body.OpenComponent<TelerikButton>(186);
            body.AddComponentParameter(187, "ButtonType", ButtonType.Button);
            body.AddComponentParameter(188, "Icon", FontIcon.X);
            body.AddComponentParameter(189, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            body.AddAttribute(190, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(191, _loc["CLOSE"].Value);
            }));
            body.CloseComponent();
            body.CloseElement();
        }
    }

    private void RenderFormItems(RenderTreeBuilder form)
    {
        form.OpenComponent<FormGroup>(26);
        form.AddComponentParameter(27, "LabelText", _loc["EXAM_DETAILS"].Value);
        form.AddComponentParameter(28, "Columns", 2);
        form.AddComponentParameter(29, "ColumnSpacing", "20px");
        form.AddAttribute(30, "ChildContent", (RenderFragment)RenderExamFields);
        form.CloseComponent();

        form.OpenComponent<FormGroup>(106);
        form.AddComponentParameter(107, "LabelText", _loc["MODULES"].Value);
        form.AddComponentParameter(108, "Columns", 1);
        form.AddComponentParameter(109, "ColumnSpacing", "20px");
        form.AddAttribute(110, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(111);
            group.AddAttribute(112, "Template", (RenderFragment)RenderModulesGrid);
            group.CloseComponent();
        }));
        form.CloseComponent();
    }

    private void RenderExamFields(RenderTreeBuilder group)
    {
        group.OpenComponent<FormItem>(31);
        group.AddComponentParameter(32, "Field", "ExamId");
        group.AddAttribute(33, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<SetupLabel>(34);
            item.AddComponentParameter(35, "For", "ExamId");
            item.AddComponentParameter(36, "Route", "/settings/config/{instid}/admissions/exams");
            item.AddComponentParameter(37, "Name", _loc["EXAM_NAME"].Value);
            item.CloseComponent();

            item.OpenComponent<TelerikComboBox<ExamListModel, int>>(39);
            item.AddComponentParameter(40, "Data", examList);
            // The exam can be chosen only for a new record; an existing record keeps its exam.
            item.AddComponentParameter(41, "Enabled", examId == 0);
            item.AddComponentParameter(42, "Id", "ExamId");
            item.AddComponentParameter(43, "TextField", "Name");
            // OnChange fires separately from ValueChanged and triggers loading of the exam
            // definition. The ValueChanged handler alone only stores the id on the entity.
            item.AddComponentParameter(44, "OnChange", EventCallback.Factory.Create<object>(this, HandleExamChanged));
            item.AddComponentParameter(45, "ValueField", "Id");
            item.AddComponentParameter(46, "Width", "100%");
            item.AddComponentParameter(47, "Value", entity.ExamId);
            item.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<int>(this, value => entity.ExamId = value));
            // ValueExpression lets the form's EditContext tie validation messages to
            // entity.ExamId.
            item.AddComponentParameter(49, "ValueExpression", (Expression<Func<int>>)(() => entity.ExamId));
            item.CloseComponent();
        }));
        group.CloseComponent();

        group.OpenComponent<FormItem>(51);
        group.AddComponentParameter(52, "Field", "ExamStatusId");
        group.AddAttribute(53, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(54, "label");
            item.AddAttribute(55, "for", "ExamStatusId");
            item.AddAttribute(56, "class", "k-label k-form-label");
            item.AddContent(57, $"{_loc["STATUS"]}:");
            item.CloseElement();

            item.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(59);
            item.AddComponentParameter(60, "Data", examStatusList);
            item.AddComponentParameter(61, "Id", "ExamStatusId");
            item.AddComponentParameter(62, "TextField", "Name");
            item.AddComponentParameter(63, "ValueField", "Id");
            item.AddComponentParameter(64, "Width", "100%");
            item.AddComponentParameter(65, "Value", entity.ExamStatusId);
            item.AddComponentParameter(66, "ValueChanged", EventCallback.Factory.Create<int>(this, value => entity.ExamStatusId = value));
            item.AddComponentParameter(67, "ValueExpression", (Expression<Func<int>>)(() => entity.ExamStatusId));
            item.CloseComponent();
        }));
        group.CloseComponent();

        group.OpenComponent<FormItem>(69);
        group.AddComponentParameter(70, "Field", "DateScheduled");
        group.AddAttribute(71, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(72, "label");
            item.AddAttribute(73, "for", "Scheduled");
            item.AddAttribute(74, "class", "k-label k-form-label");
            item.AddContent(75, $"{_loc["DATE_SCHEDULED"]}:");
            item.CloseElement();

            item.OpenComponent<TelerikDateTimePicker<DateTimeOffset?>>(77);
            item.AddComponentParameter(78, "Format", "g");
            item.AddComponentParameter(79, "Id", "Scheduled");
            item.AddComponentParameter(80, "Value", entity.DateScheduled);
            item.AddComponentParameter(81, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => entity.DateScheduled = value));
            item.AddComponentParameter(82, "ValueExpression", (Expression<Func<DateTimeOffset?>>)(() => entity.DateScheduled));
            item.CloseComponent();
        }));
        group.CloseComponent();

        group.OpenComponent<FormItem>(84);
        group.AddComponentParameter(85, "Field", "DateTaken");
        group.AddAttribute(86, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(87, "label");
            item.AddAttribute(88, "for", "Taken");
            item.AddAttribute(89, "class", "k-label k-form-label");
            item.AddContent(90, $"{_loc["DATE_TAKEN"]}:");
            item.CloseElement();

            item.OpenComponent<TelerikDateTimePicker<DateTimeOffset?>>(92);
            item.AddComponentParameter(93, "Format", "g");
            item.AddComponentParameter(94, "Id", "Taken");
            item.AddComponentParameter(95, "Value", entity.DateTaken);
            item.AddComponentParameter(96, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => entity.DateTaken = value));
            item.AddComponentParameter(97, "ValueExpression", (Expression<Func<DateTimeOffset?>>)(() => entity.DateTaken));
            item.CloseComponent();
        }));
        group.CloseComponent();

        // TotalScore and MinimumScore get editors only for graded exams. SaveItem clears them for
        // ungraded ones, so a hidden field never keeps a stale value.
        if (selectedExam.IsGraded)
        {
            group.OpenComponent<FormItem>(98);
            group.AddComponentParameter(99, "Field", "TotalScore");
            group.AddComponentParameter(100, "LabelText", _loc["TOTAL_SCORE"].Value);
            group.CloseComponent();

            group.OpenComponent<FormItem>(102);
            group.AddComponentParameter(103, "Field", "MinimumScore");
            group.AddComponentParameter(104, "LabelText", _loc["MINIMUM_SCORE"].Value);
            group.CloseComponent();
        }
    }

    private void RenderModulesGrid(RenderTreeBuilder grid)
    {
        grid.OpenComponent<TelerikGrid<ApplicantExamModuleEditModel>>(113);
        // The grid binds straight to entity.ExamModules, so cell edits copied back in
        // HandleCellUpdate are included in the entity that SaveItem sends.
        grid.AddComponentParameter(114, "Data", entity.ExamModules);
        grid.AddComponentParameter(115, "EditMode", GridEditMode.Incell);
        grid.AddComponentParameter(116, "SelectionMode", GridSelectionMode.Single);
        grid.AddComponentParameter(117, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleCellUpdate));
        grid.AddComponentParameter(118, "Pageable", true);
        grid.AddComponentParameter(119, "Sortable", true);
        grid.AddComponentParameter(120, "Resizable", true);
        grid.AddComponentParameter(121, "Reorderable", true);
        grid.AddComponentParameter(122, "FilterMode", GridFilterMode.FilterMenu);
        grid.AddAttribute(123, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(124);
            export.AddComponentParameter(125, "FileName", "exam-modules-export");
            export.AddComponentParameter(126, "AllPages", true);
            export.CloseComponent();
        }));
        grid.AddAttribute(127, "GridToolBarTemplate", (RenderFragment)RenderModulesToolBar);
        grid.AddAttribute(138, "GridColumns", (RenderFragment)RenderModuleColumns);
        grid.CloseComponent();
    }

    private void RenderModulesToolBar(RenderTreeBuilder toolbar)
    {
        // When DateTaken is empty, a hint explains why the NumberCorrect column is not editable.
        // This follows the same rule as canEditModules in RenderModuleColumns.
        if (!entity.DateTaken.HasValue)
        {
            toolbar.OpenElement(128, "span");
            toolbar.AddContent(129, _loc["SET_A_DATE_TAKEN_TO_ENABLE_EDITING_MODULES"].Value);
            toolbar.CloseElement();
        }

        toolbar.AddMarkupContent(130, "<span class=\"k-toolbar-spacer\"></span>");

        toolbar.OpenComponent<GridCommandButton>(131);
        toolbar.AddComponentParameter(132, "Command", "ExcelExport");
        toolbar.AddAttribute(133, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(134, "i");
            content.AddAttribute(135, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(136, "style", "color: green;");
            content.AddAttribute(137, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        toolbar.CloseComponent();
    }

    private void RenderModuleColumns(RenderTreeBuilder columns)
    {
        // NumberCorrect is editable only once a date taken is set and the page is not read-only.
        // For example, a read-only page with a date still gives false.
        var canEditModules = entity.DateTaken.HasValue && !isReadonly;

        columns.OpenComponent<GridColumn>(139);
        columns.AddComponentParameter(140, "Editable", false);
        columns.AddComponentParameter(141, "Field", "ExamModuleName");
        columns.AddComponentParameter(142, "Title", _loc["MODULE_NAME"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(144);
        columns.AddComponentParameter(145, "Editable", false);
        columns.AddComponentParameter(146, "Field", "TotalQuestions");
        columns.AddComponentParameter(147, "Title", _loc["TOTAL_QUESTIONS"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(149);
        columns.AddComponentParameter(150, "Editable", canEditModules);
        columns.AddComponentParameter(151, "Field", "NumberCorrect");
        columns.AddComponentParameter(152, "Title", _loc["NUMBER_CORRECT"].Value);
        // A custom template replaces the default cell, so the pencil icon can signal editability.
        // The icon uses the same condition as canEditModules.
        columns.AddAttribute(153, "Template", (RenderFragment<object>)(context => cell =>
        {
            var module = context as ApplicantExamModuleEditModel;
            cell.OpenElement(154, "span");
            cell.AddContent(155, module.NumberCorrect);
            cell.AddContent(156, "   \u00A0 ");
            cell.CloseElement();

            if (entity.DateTaken.HasValue && !isReadonly)
            {
                cell.OpenElement(157, "i");
                cell.AddAttribute(158, "style", "color: #0056b3;");
                cell.AddAttribute(159, "class", "fas fa-pencil");
                cell.AddAttribute(160, "title", _loc["CLICK_TO_EDIT"].Value);
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(162);
        columns.AddComponentParameter(163, "Editable", false);
        columns.AddComponentParameter(164, "Field", "Score");
        columns.AddComponentParameter(165, "Title", _loc["SCORE"].Value);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(167);
        columns.AddComponentParameter(168, "Editable", false);
        columns.AddComponentParameter(169, "Field", "MinimumMet");
        columns.AddComponentParameter(170, "Title", _loc["MINIMUM_MET"].Value);
        columns.AddAttribute(171, "Template", (RenderFragment<object>)(context => cell =>
        {
            var module = context as ApplicantExamModuleEditModel;
            // No icon appears until both NumberCorrect and Score have values. After that, a null
            // MinimumMet counts as false and shows the red failed icon.
            if (module.NumberCorrect.HasValue && module.Score.HasValue)
            {
                if (module.MinimumMet.GetValueOrDefault())
                {
                    cell.OpenElement(172, "i");
                    cell.AddAttribute(173, "style", "color: darkgreen;");
                    cell.AddAttribute(174, "title", _loc["OK"].Value);
                    cell.AddAttribute(175, "class", "fas fa-2x fa-check-circle");
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(176, "i");
                    cell.AddAttribute(177, "style", "color: red; ");
                    cell.AddAttribute(178, "title", _loc["FAILED"].Value);
                    cell.AddAttribute(179, "class", "fas fa-2x fa-times-circle");
                    cell.CloseElement();
                }
            }
        }));
        columns.CloseComponent();
    }

    /// <summary>
    /// Handles the grid's in-cell update. The edited item can be a separate object from the bound
    /// row, so the value is copied onto the row in entity.ExamModules with the same Id. If no row
    /// matches, the edit is dropped.
    /// </summary>
    void HandleCellUpdate(GridCommandEventArgs args)
    {
        var model = args.Item as ApplicantExamModuleEditModel;


        ApplicantExamModuleEditModel original = entity.ExamModules
            .FirstOrDefault(w => w.Id == model.Id);

        if (original is not null)
        {
            // Caps the answer count at the module's question count. For example, TotalQuestions 20
            // with 25 entered stores 20 and warns the user. Any comparison with null is false, so
            // a cleared value passes through unchanged.
            if (model.NumberCorrect > model.TotalQuestions)
            {
                model.NumberCorrect = model.TotalQuestions;
                notifier.ShowWarning(
                    $"{_loc["MAXIMUM_VALUE_FOR_THIS_MODULE_IS"]} {model.TotalQuestions}.");
            }

            original.NumberCorrect = model.NumberCorrect;
        }
    }

    /// <summary>
    /// Fetches the exam status options from the AdmissionsAPI named client, then reloads the
    /// entity. It then loads the exam list, passing entity.ExamId to the exam service.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var sURL = "ReferenceTypes/ExamStatuses";
        using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
        examStatusList = await client.GetFromJsonAsync<List<ReferenceItemModel>>(sURL);

        await ReloadEntity();
        var exams = await _examService.GetListAsync(true,entity.ExamId);
        // Only exams whose ExamAreaId is 1 are offered. A null area counts as 0 and is filtered
        // out.
        examList = exams.Where(x => x.ExamAreaId.GetValueOrDefault() == 1).ToList();
    }

    /// <summary>
    /// Blazor reuses this component when the route changes to another student or exam. Without this
    /// check the page would keep the old record. For example, after saving a new record the URL
    /// goes from exams/0 to exams/12, _examId changes, and the entity reloads.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        var reload = false;
        if (_studentId != StudentId)
        {
            _studentId = StudentId;
            reload = true;
        }

        if (_examId != examId)
        {
            _examId = examId;
            reload = true;
        }

        if (reload)
        {
            await ReloadEntity();
        }
    }

    /// <summary>
    /// Loads only when both ids are usable: a student id above 0 and an exam id of 0 or more.
    /// </summary>
    private async Task ReloadEntity()
    {
        if (_examId > -1 && _studentId > 0)
        {
            if (_examId == 0)
            {
                // A new record starts with status 1 and no exam. selectedExam is not touched here;
                // for a new record it is set when the user picks an exam in HandleExamChanged.
                entity = new ApplicantExamEditModel
                {
                    StudentId = StudentId,
                    ExamStatusId = 1
                };
            }
            else
            {
                // An existing record also loads its exam definition, so IsGraded is known before
                // the score fields render.
                entity = await _applicantService.GetApplicantExam(StudentId, _examId);
                selectedExam = await _examService.GetAsync(entity.ExamId);
            }
        }
    }

    private void ReturnToList()
    {
        // Goes back to the parent path, which is presumably the student's exam list.
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// The combo box passes its value as object, so it is converted to int. A null value, as when
    /// the selection is cleared, leaves selectedExam and MinimumScore unchanged.
    /// </summary>
    private async Task HandleExamChanged(object value)
    {
        if (value is not null)
        {
            int examId = Convert.ToInt32(value);
            selectedExam = await _examService.GetAsync(examId);
            // The exam's minimum percentage becomes the entity's default minimum score. A null
            // percentage becomes 0 before the cast to int.
            entity.MinimumScore = (int)selectedExam.MinimumPercentage.GetValueOrDefault();
        }
    }

    private async Task SaveItem()
    {
        // Ungraded exams save with no total score and a minimum of 0, even if values were entered
        // before the exam was switched.
        if (!selectedExam.IsGraded)
        {
            entity.TotalScore = null;
            entity.MinimumScore = 0;
        }

        HttpResponseMessage? response = null;
        // A positive Id means the record already exists and is updated; otherwise it is added.
        if (entity.Id > 0)
        {
            response = await _applicantService.UpdateApplicantExamAsync(entity);
        }
        else
        {
            response = await _applicantService.AddApplicantExamAsync(entity);
        }

        // Only 200 and 201 count as success; any other status shows the response body as the error
        // detail.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["ENTRANCE_EXAM_SAVED"]);
            // For a new record the response body is read as the new record's id, and the page
            // navigates to its URL. OnParametersSetAsync then sees the changed examId and loads
            // the saved record.
            if (examId == 0)
            {
                string id = await response.Content.ReadAsStringAsync();
                _navigationManager.NavigateTo($"/students/{StudentId}/exams/{id}", false, false);
            }
            else
            {
                // An existing record is fetched again so server-side changes show after the save.
                // The navigation targets the same URL, so the route values stay the same and no
                // second reload follows.
                entity = await _applicantService.GetApplicantExam(StudentId, _examId);
                _navigationManager.NavigateTo($"/students/{StudentId}/exams/{examId}", false, false);
            }

            // The parent is notified after navigation is requested and only on success, with the
            // student id as argument.
            await OnSaved.InvokeAsync(StudentId);
        }
        else
        {
            var errorResponse = await response.Content.ReadAsStringAsync();

            notifier.ShowError($"{_loc["SAVE_FAILED"]}",
                errorResponse);
        }
    }
}
