/*
 * Renders a routed Blazor page that lists one student's organization memberships in a Telerik grid
 * inside a card. The markup is built in code: BuildRenderTree nests RenderGrid, which pulls in the
 * toolbar, column and Excel export fragments from the other render methods. RefreshGrid loads rows
 * from IStudentsService on initialization, when the route's StudentId changes, and when the
 * refresh button is clicked. The grid reads studentOrganizationList on each render. Clicking an
 * organization name or the add button navigates to a detail route that carries the row's Id or 0.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

/// <summary>
/// The int constraint means a non-numeric student segment does not match this route.
/// </summary>
[Route("/students/{StudentId:int}/studentorganizations")]
[Layout(typeof(StudentLayout))]
public class StudentOrganizationList : ComponentBase
{
    [Parameter] public int StudentId { get; set; }
    /// <summary>
    /// This is supplied by an ancestor cascading a bool value. If nothing cascades one, it stays
    /// false and the add button is shown.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IStudentsService _studentService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    /// <summary>
    /// Holds the StudentId the current list was loaded for, so a re-render with the same id can be
    /// told apart from a switch to another student.
    /// </summary>
    private int _studentId { get; set; }
    /// <summary>
    /// Starts as an empty list so the grid has data to bind before the first load finishes.
    /// </summary>
    private IEnumerable<StudentStudentOrganizationModel> studentOrganizationList { get; set; } = new List<StudentStudentOrganizationModel>();

    #region Rendering
    /// <summary>
    /// Sequence numbers restart at 0 inside each RenderFragment lambda because each fragment builds
    /// its own frame range. They must stay fixed per call site so the renderer can diff correctly.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pb-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h6");
                header.AddContent(2, _loc["STUDENT_ORGANIZATIONS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)RenderGrid);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderGrid(RenderTreeBuilder grid)
    {
        grid.OpenComponent<TelerikGrid<StudentStudentOrganizationModel>>(0);
        // The grid gets the current enumerable reference. RefreshGrid swaps in a new one, which
        // reaches the grid on the next render.
        grid.AddComponentParameter(1, "Data", studentOrganizationList);
        grid.AddComponentParameter(2, "SelectionMode", GridSelectionMode.Single);
        grid.AddComponentParameter(3, "Pageable", true);
        grid.AddComponentParameter(4, "Sortable", true);
        grid.AddComponentParameter(5, "Resizable", true);
        grid.AddComponentParameter(6, "Reorderable", true);
        grid.AddComponentParameter(7, "FilterMode", GridFilterMode.FilterMenu);
        grid.AddComponentParameter(8, "GridSettings", (RenderFragment)(settings => RenderExcelExport(settings, "exams-export")));
        grid.AddComponentParameter(9, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        grid.AddComponentParameter(10, "GridColumns", (RenderFragment)RenderColumns);
        grid.AddComponentParameter(11, "GridExport", (RenderFragment)(export => RenderExcelExport(export, "studentfirst-applicant-exams-export")));
        grid.CloseComponent();
    }

    private static void RenderExcelExport(RenderTreeBuilder builder, string fileName)
    {
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddComponentParameter(1, "FileName", fileName);
        // AllPages true exports every row, not only the page currently shown.
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    }

    private void RenderToolBar(RenderTreeBuilder toolbar)
    {
        // Only the add button depends on the read-only flag. Export, search and refresh are always
        // rendered.
        if (!isReadonly)
        {
            toolbar.OpenComponent<GridCommandButton>(0);
            toolbar.AddComponentParameter(1, "Icon", FontIcon.Plus);
            toolbar.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
            toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(button => button.AddContent(0, _loc["ADD_NEW"].Value)));
            toolbar.CloseComponent();
        }

        // The Telerik spacer pushes the following toolbar items to the far end.
        toolbar.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");

        toolbar.OpenComponent<GridCommandButton>(5);
        // Invokes the grid's built-in ExcelExport command, which uses the GridExcelExport settings
        // passed to the grid.
        toolbar.AddComponentParameter(6, "Command", "ExcelExport");
        toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(button =>
            button.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        toolbar.CloseComponent();

        toolbar.OpenComponent<GridSearchBox>(8);
        // Search filtering runs only after typing pauses for 200 milliseconds.
        toolbar.AddComponentParameter(9, "DebounceDelay", 200);
        toolbar.CloseComponent();

        toolbar.OpenComponent<GridCommandButton>(10);
        toolbar.AddComponentParameter(11, "Title", _loc["REFRESH"].Value);
        // Because the callback is created with this component as receiver, the component
        // re-renders once the handler's task completes, which shows the reloaded list.
        toolbar.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        toolbar.AddAttribute(13, "ChildContent", (RenderFragment)(button =>
            button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        toolbar.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(0);
        columns.AddComponentParameter(1, "Field", "StudentOrganizationName");
        columns.AddComponentParameter(2, "Title", _loc["STUDENT_ORGANIZATION"].Value);
        // The grid passes each row as object. The pattern match leaves the cell empty for anything
        // that is not a StudentStudentOrganizationModel.
        columns.AddAttribute(3, "Template", (RenderFragment<object>)(studentOrganizationContext => cell =>
        {
            if (studentOrganizationContext is StudentStudentOrganizationModel item)
            {
                cell.OpenElement(0, "button");
                cell.AddAttribute(1, "style", "white-space: nowrap;");
                cell.AddAttribute(2, "class", "btn-link");
                // Each row's lambda captures its own item, so the click opens that row's detail
                // page.
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                cell.AddContent(4, item.StudentOrganizationName);
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(4);
        columns.AddComponentParameter(5, "Field", "StudentOrganizationTypeName");
        columns.AddComponentParameter(6, "Title", _loc["STUDENT_ORGANIZATION_TYPE"].Value);
        // Replaces the default filter menu with a check-box list of the column's values.
        columns.AddComponentParameter(7, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(8);
        columns.AddComponentParameter(9, "Field", "StartDate");
        columns.AddComponentParameter(10, "Title", _loc["EFFECTIVE_DATE"].Value);
        columns.AddAttribute(11, "Template", (RenderFragment<object>)(context => cell =>
        {
            var organization = context as StudentStudentOrganizationModel;
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "style", "white-space: nowrap;");
            // ToShortDateString formats with the current culture's short date pattern.
            cell.AddContent(2, organization!.StartDate.ToShortDateString());
            cell.CloseElement();
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(12);
        columns.AddComponentParameter(13, "Field", "EndDate");
        columns.AddComponentParameter(14, "Title", _loc["END_DATE"].Value);
        columns.AddAttribute(15, "Template", (RenderFragment<object>)(context => cell =>
        {
            var organization = context as StudentStudentOrganizationModel;
            // EndDate is nullable. An open-ended membership gets a non-breaking space instead of a
            // date, so the cell still has content.
            if (organization!.EndDate.HasValue)
            {
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "style", "white-space: nowrap;");
                cell.AddContent(2, organization.EndDate.Value.ToShortDateString());
                cell.CloseElement();
                return;
            }
            cell.AddMarkupContent(3, "<span style=\"white-space: nowrap;\">&nbsp;</span>");
        }));
        columns.CloseComponent();
    }
    #endregion

    #region Overrides
    /// <summary>
    /// The id is stored before the first load. OnParametersSetAsync then runs after this on first
    /// render, sees no change, and does not load the list a second time.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _studentId = StudentId;
        await RefreshGrid();
    }

    protected override async Task OnParametersSetAsync()
    {
        // When the route changes to another student, the same component instance is reused without
        // initializing again. This comparison reloads only when the id actually differs.
        if (StudentId != _studentId)
        {
            _studentId = StudentId;
            await RefreshGrid();
        }
    }
    #endregion

    #region Event Handlers
    private async Task HandleRefreshClick()
    {
        await RefreshGrid();
    }

    private async Task RefreshGrid()
    {
        // Always queries with the current StudentId parameter. Any exception from the service
        // propagates to the lifecycle method or click handler that awaited this.
        studentOrganizationList = await _studentService.GetStudentOrganizationsAsync(StudentId);
    }

    private void HandleDetailItemEditClick(StudentStudentOrganizationModel item)
    {
        // Example: item Id 7 for student 42 navigates to /students/42/studentorganizations/7.
        _navigationManager.NavigateTo($"/students/{StudentId}/studentorganizations/{item.Id}");
    }

    private void HandleAddNewClick()
    {
        // Uses the same detail route with 0 in the id slot. For student 42 this navigates to
        // /students/42/studentorganizations/0.
        _navigationManager.NavigateTo($"/students/{StudentId}/studentorganizations/{0}");
    }
    #endregion
}
