/*
 * Shows a student's graduate exam records in a Telerik card, built by hand through
 * RenderTreeBuilder calls, as either a grid of records or an edit form. On first load it fetches
 * the exam choices for the form and the student's exams, and a later change of the StudentId route
 * value reloads the exams. The flags _examFormVisible and _deleteItemVisible decide what
 * BuildCardBody draws: the grid, with a delete dialog when one is requested, or the form bound to
 * _exam. Saving goes through the graduates service and, on success, closes the form and reloads
 * the list. The DeleteItem component receives the ids, and its save callback drops the row from
 * the local list.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text.Json;
using WelreVio.Web.Shared.Common;
using WelreVio.Sis.WebApp.Shared.Extensions;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students.CareerServices;

/// <summary>
/// The int route constraint means a non-numeric student id does not match this page.
/// </summary>
[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/graduateexams")]
public class GraduateExams : ComponentBase
{
    [Parameter] public int StudentId { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IExamsService _examService { get; set; }
    [Inject] private IGraduatesService _graduateService { get; set; }
    /// <summary>
    /// Supplied by an ancestor component; SaveItem reports both success and failure through it.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Overwritten with the rendered form instance by the reference capture in BuildExamForm each
    /// time the form is built.
    /// </summary>
    private TelerikForm _form { get; set; } = new();
    /// <summary>
    /// Rows shown in the grid. RefreshExams reloads them from the service, and RemoveItemFromList
    /// replaces them with a new list after a delete.
    /// </summary>
    private List<GraduateExamListModel> _exams { get; set; } = new();
    private List<EmployerListModel> _verificationAgents { get; set; } = new();
    /// <summary>
    /// Choices for the exam combo box, filtered once in OnInitializedAsync.
    /// </summary>
    private List<ExamListModel> _examList { get; set; } = new();
    /// <summary>
    /// Record bound to the form: a fresh object from Add New or a copy of a grid row. Its Id
    /// decides between update and add in SaveItem.
    /// </summary>
    private GraduateExamListModel _exam { get; set; } = new();
    /// <summary>
    /// Read-only mode disables the fieldset and inputs, hides Add New, blocks the delete icon and
    /// shows the Close button.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Set by RefreshExams to match PageSize 15, so the pager only appears when there is a second
    /// page: 15 rows give false, 16 give true.
    /// </summary>
    private bool examsPageable { get; set; }

    private bool _examFormVisible { get; set; } = false;
    private bool _deleteItemVisible { get; set; } = false;
    /// <summary>
    /// Row chosen in RemoveRange. It is passed to DeleteItem as SubItemId and used by
    /// RemoveItemFromList to find the row.
    /// </summary>
    private int _idToDelete { get; set; } = 0;
    /// <summary>
    /// StudentId for which exams were last loaded. It starts at 0, so the first
    /// OnParametersSetAsync after OnInitializedAsync also calls RefreshExams for any nonzero
    /// StudentId.
    /// </summary>
    private int _studentId { get; set; }

    /// <summary>
    /// Sequence numbers restart at 0 inside each RenderFragment because each fragment writes to its
    /// own builder. They must stay fixed literals so Blazor's diff can match frames between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pt-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h6");
                header.AddContent(2, _loc["GRADUATE_EXAMS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            // Passing the method as the fragment means the body is rebuilt from the current flags
            // on every render.
            card.AddAttribute(3, "ChildContent", (RenderFragment)BuildCardBody);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        // Blazor leaves out an attribute whose value is false, so the fieldset is disabled only in
        // read-only mode. That disables the native form controls inside it.
        builder.AddAttribute(1, "disabled", isReadonly);

        if (!_examFormVisible)
        {
            // The region gives BuildExamsGrid its own sequence space, so its numbers starting at 0
            // cannot collide with the numbers used in this method.
            builder.OpenRegion(2);
            BuildExamsGrid(builder);
            builder.CloseRegion();

            // DeleteItem is in the tree only while the flag is true. Its IsVisibleChanged callback
            // writes back into the flag, so closing the dialog removes it on the next render.
            if (_deleteItemVisible)
            {
                builder.OpenComponent<DeleteItem>(3);
                builder.AddAttribute(4, "ItemId", StudentId);
                builder.AddAttribute(5, "ControllerName", "Graduates");
                builder.AddAttribute(6, "ModuleName", "CareerServices");
                builder.AddAttribute(7, "ItemType", "Exams");
                builder.AddAttribute(8, "SubItemId", _idToDelete);
                // After DeleteItem saves, only the local row is removed. The list is not fetched
                // again.
                builder.AddAttribute(9, "OnSaveEvent", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveItemFromList));
                builder.AddAttribute(10, "IsVisible", _deleteItemVisible);
                builder.AddAttribute(11, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => { _deleteItemVisible = value; }));
                builder.CloseComponent();
            }
        }

        // Tests the same flag as the branch above, so exactly one of the grid and the form is
        // rendered.
        if (_examFormVisible)
        {
            builder.OpenRegion(12);
            BuildExamForm(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();

        // Rendered after the fieldset is closed, because a button inside a disabled fieldset would
        // be disabled too. It calls OnClear to hide the form.
        if (isReadonly)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(15);
            builder.AddAttribute(16, "ButtonType", ButtonType.Button);
            builder.AddAttribute(17, "Icon", (object)(FontIcon)132);
            builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLOSE"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void BuildExamsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<GraduateExamListModel>>(0);
        // Sorting, filtering, paging and the search box all work on this in-memory list.
        builder.AddAttribute(1, "Data", _exams);
        builder.AddAttribute(2, "Sortable", true);
        builder.AddAttribute(3, "PageSize", 15);
        builder.AddAttribute(4, "Pageable", examsPageable);
        builder.AddAttribute(5, "SelectionMode", GridSelectionMode.Single);
        builder.AddAttribute(6, "Resizable", true);
        builder.AddAttribute(7, "Reorderable", true);
        builder.AddAttribute(8, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(9, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddAttribute(1, "FileName", "exams-export");
            // Exports every row, not just the visible page.
            export.AddAttribute(2, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddAttribute(10, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
        builder.AddAttribute(11, "GridColumns", (RenderFragment)BuildGridColumns);
        builder.CloseComponent();
    }

    private void BuildGridToolBar(RenderTreeBuilder builder)
    {
        // Add New is only offered when editing is allowed.
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(0);
            builder.AddAttribute(1, "Icon", (object)(FontIcon)539);
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_NEW"].Value)));
            builder.CloseComponent();
        }

        // The spacer pushes the export button and search box to the far end of the toolbar.
        builder.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");

        builder.OpenComponent<GridCommandButton>(5);
        // The built-in ExcelExport command uses the GridExport settings above.
        builder.AddAttribute(6, "Command", "ExcelExport");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "i");
            content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(2, "style", "color: green;");
            content.AddAttribute(3, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(8);
        builder.CloseComponent();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "ExamName");
        builder.AddAttribute(2, "Title", _loc["EXAM"].Value);
        builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
        {
            // Templates receive the row as object. Only a GraduateExamListModel row gets the
            // link-styled button that opens it in the form.
            if (context is GraduateExamListModel item)
            {
                cell.OpenElement(0, "button");
                cell.AddAttribute(1, "style", "white-space: nowrap;");
                cell.AddAttribute(2, "class", "btn-link");
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleExamClick(item)));
                cell.AddContent(4, item.ExamName);
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(4);
        builder.AddAttribute(5, "Field", "DateScheduled");
        builder.AddAttribute(6, "Title", _loc["DATE_SCHEDULED"].Value);
        builder.AddAttribute(7, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as GraduateExamListModel;
            cell.OpenElement(0, "span");
            // An unmatched context renders an empty span.
            cell.AddContent(1, item != null ? item.DateScheduled.ToLocalDateTimeString() : null);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(8);
        builder.AddAttribute(9, "Field", "DateTaken");
        builder.AddAttribute(10, "Title", _loc["DATE_TAKEN"].Value);
        builder.AddAttribute(11, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as GraduateExamListModel;
            cell.OpenElement(0, "span");
            cell.AddContent(1, item != null ? item.DateTaken.ToLocalDateTimeString() : null);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        // TotalScore and Passed have no template, so the grid renders their values with its
        // default display.
        builder.OpenComponent<GridColumn>(12);
        builder.AddAttribute(13, "Field", "TotalScore");
        builder.AddAttribute(14, "Title", _loc["TOTAL_SCORE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(15);
        builder.AddAttribute(16, "Field", "Passed");
        builder.AddAttribute(17, "Title", _loc["PASSED"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(18);
        builder.AddAttribute(19, "Width", "50px");
        builder.AddAttribute(20, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is GraduateExamListModel item)
            {
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "style", "cursor: pointer;");
                // A span is not disabled by the fieldset, so the click still fires in read-only
                // mode. The check at the top of RemoveRange is what ignores it.
                cell.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                cell.AddMarkupContent(3, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    private void BuildExamForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        // SaveItem runs only after data-annotation validation of _exam passes, and the summary
        // lists any failures.
        builder.AddAttribute(1, "Model", (object)_exam);
        builder.AddAttribute(2, "Columns", 2);
        builder.AddAttribute(3, "ColumnSpacing", "20px");
        builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(5, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(0);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(1);
            validation.CloseComponent();
        }));
        builder.AddAttribute(6, "FormItems", (RenderFragment)BuildFormItems);
        builder.AddAttribute(7, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(0);
            // The buttons component gets the read-only flag, and its cancel action hides the form
            // through OnClear.
            buttons.AddAttribute(1, "isReadonly", isReadonly);
            buttons.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(8, component => _form = (TelerikForm)component);
        builder.CloseComponent();
    }

    private void BuildFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<SetupLabel>(0);
            // Matches the combo box Id below, so the label targets that input.
            item.AddAttribute(1, "For", "examList");
            item.AddAttribute(2, "Route", "/settings/config/{instid}/admissions/exams");
            item.AddAttribute(3, "Name", _loc["EXAM"].Value);
            item.CloseComponent();

            item.OpenComponent<TelerikComboBox<ExamListModel, int>>(4);
            item.AddAttribute(5, "Data", _examList);
            item.AddAttribute(6, "Id", "examList");
            item.AddAttribute(7, "Enabled", !isReadonly);
            item.AddAttribute(8, "TextField", "Name");
            // The selected exam's Id is written to _exam.ExamId. ValueExpression ties validation
            // messages to that property.
            item.AddAttribute(9, "ValueField", "Id");
            item.AddAttribute(10, "Width", "100%");
            item.AddAttribute(11, "Value", _exam.ExamId);
            item.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { _exam.ExamId = value; }));
            item.AddAttribute(13, "ValueExpression", (Expression<Func<int>>)(() => _exam.ExamId));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(2);
        builder.AddAttribute(3, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(0, "label");
            item.AddAttribute(1, "class", "k-label k-form-label");
            item.AddAttribute(2, "for", "dateScheduled");
            item.AddContent(3, _loc["DATE_SCHEDULED"].Value);
            // The asterisk is plain text; this markup does not enforce anything itself.
            item.AddContent(4, "*");
            item.CloseElement();

            item.OpenComponent<TelerikDateTimePicker<DateTimeOffset?>>(5);
            item.AddAttribute(6, "Id", "dateScheduled");
            item.AddAttribute(7, "Enabled", !isReadonly);
            item.AddAttribute(8, "Value", _exam.DateScheduled);
            item.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => { _exam.DateScheduled = value; }));
            item.AddAttribute(10, "ValueExpression", (Expression<Func<DateTimeOffset?>>)(() => _exam.DateScheduled));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(4);
        builder.AddAttribute(5, "Template", (RenderFragment)(item =>
        {
            item.OpenElement(0, "label");
            item.AddAttribute(1, "class", "k-label k-form-label");
            item.AddAttribute(2, "for", "dateTaken");
            item.AddContent(3, _loc["DATE_TAKEN"].Value);
            item.AddContent(4, "*");
            item.CloseElement();

            item.OpenComponent<TelerikDateTimePicker<DateTimeOffset?>>(5);
            item.AddAttribute(6, "Id", "dateTaken");
            item.AddAttribute(7, "Enabled", !isReadonly);
            item.AddAttribute(8, "Value", _exam.DateTaken);
            item.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset?>(this, value => { _exam.DateTaken = value; }));
            item.AddAttribute(10, "ValueExpression", (Expression<Func<DateTimeOffset?>>)(() => _exam.DateTaken));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(6);
        // With only Field set, the Telerik form generates an editor from the property's type.
        builder.AddAttribute(7, "Field", "TotalScore");
        builder.AddAttribute(8, "LabelText", _loc["TOTAL_SCORE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(9);
        builder.AddAttribute(10, "Field", "Passed");
        builder.AddAttribute(11, "LabelText", _loc["PASSED"].Value);
        builder.CloseComponent();
    }

    private void OnClear()
    {
        // Closing the form does not reset _exam. The next Add New replaces it, and the next row
        // click replaces it with a copy of the clicked row.
        _examFormVisible = false;
    }

    protected override async Task OnInitializedAsync()
    {
        // On first initialization _exam is the freshly constructed model, so its ExamId is 0 here.
        var exams = await _examService.GetListAsync(true, _exam.ExamId);
        // Keeps only exams whose ExamAreaId is 2. A null area counts as 0 and is dropped.
        _examList = exams.Where(x => x.ExamAreaId.GetValueOrDefault() == 2).ToList();

        // Loads the grid after the choices, so both are ready before the first interactive render.
        await RefreshExams();
    }

    protected override async Task OnParametersSetAsync()
    {
        // The component is reused when navigation changes only the id. Going from student 5 to 7
        // reloads, but a re-render with 7 again does not.
        if (StudentId != _studentId)
        {
            _studentId = StudentId;
            await RefreshExams();
        }
    }


    private async Task RefreshExams()
    {
        _exams = await _graduateService.GetExamsAsync(StudentId);
        // Compared against the grid's PageSize of 15.
        examsPageable = _exams.Count() > 15;
    }

    private async Task SaveItem()
    {
        // Placeholder that one of the two service calls below always replaces.
        var response = new HttpResponseMessage();

        // An Id above 0 is treated as an existing record and updated; any other value adds a new
        // exam for the student.
        if (_exam.Id > 0)
        {
            response = await _graduateService.UpdateGraduateExamAsync(StudentId, _exam);
        }
        else
        {
            response = await _graduateService.AddGraduateExamAsync(StudentId, _exam);
        }

        // Only 200 and 201 count as success. Any other status, such as 400, takes the error path
        // and shows the response body.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            // On failure the form stays open with the entered values, so the user can correct and
            // resubmit.
            _examFormVisible = false;
            notifier.ShowSuccess(_loc["EXAMS_SAVED"]);
            await RefreshExams();
        }
        else
        {
            var error = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", error);
        }
    }

    /// <summary>
    /// Starts a blank record linked to the current student and shows the form.
    /// </summary>
    public void HandleAddNewClick()
    {
        _examFormVisible = true;
        _exam = new()
        {
            GraduateId = StudentId
        };
    }

    private void HandleExamClick(GraduateExamListModel item)
    {
        // The form binds to a copy of the object the grid displays. Edits typed into the form
        // therefore do not show in the list before saving. A successful save reloads the list from the service.
        _exam = JsonSerializer.Deserialize<GraduateExamListModel>(JsonSerializer.Serialize(_exams.FirstOrDefault(x => x.Id == item.Id)));
        _examFormVisible = true;
    }

    private void RemoveRange(GraduateExamListModel item)
    {
        // Guards against the delete icon, which the disabled fieldset does not block.
        if (isReadonly) return;
        _idToDelete = item.Id;
        _deleteItemVisible = true;
    }

    private void RemoveItemFromList()
    {
        // FirstOrDefault gives null when no row has that Id. Removing null then returns false and
        // leaves the list as it was.
        var index = _exams.FirstOrDefault(x => x.Id == _idToDelete);
        _exams.Remove(index);
        // Rebuilds the list into a new instance, so the grid receives a different Data reference
        // after the removal.
        var array = _exams.ToArray();
        _exams = array.ToList();
        // Hides the delete dialog, so the next render takes DeleteItem out of the tree.
        _deleteItemVisible = false;
    }
}
