/*
 * Renders a report page with a server-paged grid of student grade records, and loads the option
 * lists its column filters offer. On initialization, RefreshLists fetches reference lists in
 * parallel from the AcademicsAPI client and from injected services, then gathers the letter grades
 * of each grade scale. The grid calls ReadDataItems for each data request. That method posts the
 * grid's request to the API and hands back either a page of rows or grouped data. The cancellation
 * source cts is shared by ReadDataItems, the cancel button and the toolbar, and is set while a
 * read is in flight; during that time the toolbar shows a loader and a cancel button instead of
 * its tools. Filter menus are multiselects whose choices are rewritten into OR'ed equality filters
 * on the column's field.
 */
using System.Net;
using System.Net.Http.Json;
using static WelreVio.Sis.WebApp.SPA.Pages.Reports;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Services.Academics;


namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics;

/// <summary>
/// The whole UI is built in code through BuildRenderTree, and the report layout wraps it.
/// </summary>
[Route("/reportingtools/grades")]
[Layout(typeof(ReportLayout))]
public class GradesGridReport : ComponentBase
{
    /// <summary>
    /// Cascaded from an ancestor; when true it disables only the Excel export button, while
    /// searching, refreshing and filtering stay available.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    // grid
    private TelerikGrid<GradeQueryModel>? _resultsGridRef = null;
    /// <summary>
    /// Offered by the pager; 15 matches the initial pageSize, and in the Telerik pager a null entry
    /// adds an All choice.
    /// </summary>
    private List<int?> _gridPageSizes { get; } =
        new() { 15, 30, 50, 100, null };
    /// <summary>
    /// Copied from args.Total after each successful read so the header tools can show the row
    /// count.
    /// </summary>
    private int gridTotalRows = 0;
    /// <summary>
    /// Bound both ways through PageSizeChanged, so re-renders pass back the size the user chose
    /// instead of resetting it to 15.
    /// </summary>
    private int pageSize { get; set; } = 15;
    /// <summary>
    /// Property names of GradeQueryModel that the toolbar search box filters on.
    /// </summary>
    private string[] searchFields { get; } = ["StudentIdentifier", "FullName", "ProgramName", "CourseName", "TermName"];
    /// <summary>
    /// Shared by the grid and the header tools; SelectedItemsChanged replaces it with the grid's
    /// new collection rather than changing it in place.
    /// </summary>
    private IEnumerable<GradeQueryModel> gridSelectedItems { get; set; } = new List<GradeQueryModel>();
    private GridSettingsComponent<GradeQueryModel>? _resultsGridSettings;
    /// <summary>
    /// Option lists for the column filter menus, each filled by RefreshLists and sorted by Name;
    /// columns render with the empty lists until initialization finishes and a re-render passes the
    /// new instances.
    /// </summary>
    private List<SelectOptionModel> _programs { get; set; } = [];
    private List<SelectOptionModel> _campuses { get; set; } = [];
    private List<SelectOptionModel> _statuses { get; set; } = [];
    private List<SelectOptionModel> _terms { get; set; } = [];
    private List<SelectOptionModel> _courses { get; set; } = [];
    private List<SelectOptionModel> _gradeLevels { get; set; } = [];
    /// <summary>
    /// Grade scales are kept only to look up their letter grades, not offered as a filter list.
    /// </summary>
    private List<GradeScaleListModel> _gradeScales { get; set; } = [];
    /// <summary>
    /// Unlike the other lists, this one is appended to rather than reassigned, so it collects the
    /// letter grades of every scale.
    /// </summary>
    private List<SelectOptionModel> _gradeLetters { get; set; } = [];
    private List<SelectOptionModel> _shifts { get; set; } = [];
    private List<SelectOptionModel> _letterGrades { get; set; } = [];
    private List<SelectOptionModel> _advisors { get; set; } = [];

    [Inject] private IAdvisorsService _advisorService { get; set; } = null!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] private IShiftsService _shiftService { get; set; } = null!;
    [Inject] private IGradeScalesService _gradeScaleServices { get; set; } = null!;
    [Inject] private IGradeLevelsService _gradeLevelService { get; set; } = null!;
    [Inject] private ICoursesService _courseService { get; set; } = null!;
    [Inject] private IProgramsService _programService { get; set; } = null!;
    /// <summary>
    /// Used with the named client AcademicsAPI both for the grid query and for the reference lists.
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = null!;

    /// <summary>
    /// Lays out a card: the header holds the localized title and the grid tools component, and the
    /// body hosts the grid.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(2);
            card.AddComponentParameter(3, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(4, "span");
                header.AddAttribute(5, "class", "h5");
                header.AddContent(6, _loc["View Student's Grades"].Value);
                header.CloseElement();
                header.OpenComponent<GridStudentToolsComponent<GradeQueryModel>>(7);
                header.AddComponentParameter(8, "TotalRows", gridTotalRows);
                header.AddComponentParameter(9, "SelectedItems", gridSelectedItems);
                // A component reference is assigned only after the grid renders, so on the first
                // render the tools receive null and get the reference on a later render.
                header.AddComponentParameter(10, "GridRef", _resultsGridRef);
                header.AddComponentParameter(11, "Area", "ReportingTools");
                header.AddComponentParameter(12, "ReportName", "GradesTracking");
                header.CloseComponent();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(13);
            card.AddComponentParameter(14, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(15, "div");
                // The grid's 100% height resolves against this box, which is sized to the viewport
                // minus 15rem, giving the scrollable grid a definite height to fill.
                body.AddAttribute(16, "style", "width:100%; height: calc(100vh - 15rem);");
                BuildResultsGrid(body);
                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Configures a server-bound grid: OnRead supplies the data, so paging, sorting, filtering and
    /// grouping are carried out by the API from args.Request rather than in memory.
    /// </summary>
    private void BuildResultsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<GradeQueryModel>>(0);
        builder.AddComponentParameter(1, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
        builder.AddComponentParameter(2, "Pageable", true);
        builder.AddComponentParameter(3, "Sortable", true);
        builder.AddComponentParameter(4, "SelectionMode", GridSelectionMode.Multiple);
        builder.AddComponentParameter(5, "Height", "100%");
        builder.AddComponentParameter(6, "Width", "100%");
        builder.AddComponentParameter(7, "Resizable", true);
        builder.AddComponentParameter(8, "Reorderable", true);
        // FilterMenu mode is what lets the FilterMenuTemplate that AddColumn sets take effect.
        builder.AddComponentParameter(9, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(10, "Groupable", true);
        builder.AddComponentParameter(11, "ScrollMode", GridScrollMode.Scrollable);
        builder.AddComponentParameter(12, "SortMode", SortMode.Multiple);
        builder.AddComponentParameter(13, "ShowColumnMenu", true);
        builder.AddComponentParameter(14, "SelectedItems", gridSelectedItems);
        builder.AddComponentParameter(15, "SelectedItemsChanged",
            EventCallback.Factory.Create<IEnumerable<GradeQueryModel>>(this, items => { gridSelectedItems = items; }));
        builder.AddComponentParameter(16, "PageSize", pageSize);
        builder.AddComponentParameter(17, "PageSizeChanged",
            EventCallback.Factory.Create<int>(this, size => { pageSize = size; }));
        builder.AddComponentParameter(18, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(19);
            settings.AddComponentParameter(20, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(21, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        builder.AddComponentParameter(22, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(23);
            export.AddComponentParameter(24, "FileName", "studentfirst-gradessearch-export");
            // AllPages makes the export include every page, not just the one on screen.
            export.AddComponentParameter(25, "AllPages", true);
            export.CloseComponent();
        }));
        // The toolbar is rebuilt on each render, so its content follows the current value of cts.
        builder.AddComponentParameter(26, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        builder.AddComponentParameter(27, "GridColumns", (RenderFragment)BuildColumns);
        // Captures the grid instance so RefreshGrid can call Rebind and the header tools can act
        // on the grid.
        builder.AddComponentReferenceCapture(28, grid => _resultsGridRef = (TelerikGrid<GradeQueryModel>)grid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows one of two toolbars. With cts set, it renders a loading label, a loader and a cancel
    /// button, then returns early, which hides search, export and refresh. Otherwise it renders the
    /// GPA note, a spacer that pushes the tools right, the search box, the Excel export command and
    /// the refresh button.
    /// </summary>
    private void BuildToolBar(RenderTreeBuilder builder)
    {
        if (cts != null)
        {
            builder.OpenElement(0, "span");
            builder.AddContent(1, _loc["LOADING"].Value);
            builder.AddContent(2, " \u00A0");
            builder.CloseElement();
            builder.OpenComponent<TelerikLoader>(3);
            builder.CloseComponent();
            builder.OpenComponent<TelerikButton>(4);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(7, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                content.AddContent(8, _loc["CANCEL"].Value);
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(9, "span");
        builder.AddContent(10, _loc["THE_STUDENTS_AND_TERMS_GPA_SHOWN_CORRESPOND_TO_THE_OVERALL_GPA"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(11, "<span class=\"k-toolbar-spacer\"></span>");
        builder.OpenComponent<GridSearchBox>(12);
        builder.AddComponentParameter(13, "Fields", (IList<string>)searchFields);
        // Waits 1000 ms after the last keystroke before filtering, so typing a name triggers one
        // read instead of one per letter.
        builder.AddComponentParameter(14, "DebounceDelay", 1000);
        builder.CloseComponent();
        builder.OpenComponent<GridCommandButton>(15);
        // Export is the only toolbar action that honors isReadonly.
        builder.AddComponentParameter(16, "Enabled", !isReadonly);
        builder.AddComponentParameter(17, "Command", "ExcelExport");
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(19, "i");
            content.AddAttribute(20, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(21, "style", "color: green;");
            content.AddAttribute(22, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.OpenComponent<GridCommandButton>(23);
        builder.AddComponentParameter(24, "Title", _loc["REFRESH"].Value);
        // The Action overload lets the parameterless RefreshGrid serve as the command handler; the
        // event args are dropped.
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshGrid));
        builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(27, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Columns appear in this order, with the checkbox column first; hidden ones can be shown from
    /// the column menu. Name and code pairs such as StudentStatusName and StudentStatusCode share
    /// one option list: the code column filters by the options' Code and the name column by their
    /// Name.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridCheckboxColumn>(0);
        builder.AddComponentParameter(1, "ShowColumnMenu", true);
        builder.AddComponentParameter(2, "ShowColumnChooser", true);
        builder.AddComponentParameter(3, "VisibleInColumnChooser", true);
        builder.AddComponentParameter(4, "SelectAll", true);
        // All selects every row across pages, not only the rows on the current page.
        builder.AddComponentParameter(5, "SelectAllMode", GridSelectAllMode.All);
        builder.CloseComponent();

        AddColumn(builder, "FullName", "STUDENT_NAME", template: StudentNameTemplate());
        AddColumn(builder, "FirstName", "FIRST_NAME", visible: false);
        AddColumn(builder, "LastName", "LAST_NAME", visible: false);
        AddColumn(builder, "StudentIdentifier", "STUDENT_IDENTIFIER");
        AddColumn(builder, "StudentStatusName", "STUDENT_STATUS", filterOptions: _statuses);
        AddColumn(builder, "StudentStatusCode", "STUDENT_STATUS_CODE", visible: false, filterOptions: _statuses, optionField: "Code");
        AddColumn(builder, "CourseName", "COURSE", filterOptions: _courses);
        AddColumn(builder, "CourseCode", "COURSE_CODE", visible: false, filterOptions: _courses, optionField: "Code");
        AddColumn(builder, "CourseSection", "COURSE_SECTION");
        AddColumn(builder, "PrimaryInstructor", "PRIMARY_INSTRUCTOR");
        // Passing null drops the Width parameter, so this column has no fixed width and the grid
        // sizes it itself.
        AddColumn(builder, "ProgramName", "PROGRAM", width: null, filterOptions: _programs);
        AddColumn(builder, "ProgramCode", "PROGRAM_CODE", visible: false, filterOptions: _programs, optionField: "Code");
        AddColumn(builder, "StartTerm", "START_TERM", filterOptions: _terms);
        AddColumn(builder, "TermName", "TERM", filterOptions: _terms);
        AddColumn(builder, "TermCode", "TERM_CODE", visible: false, filterOptions: _terms, optionField: "Code");
        AddColumn(builder, "TermCumulativeGpa", "TERM_CUMULATIVE_GPA", visible: false);
        AddColumn(builder, "TermCumulativeNumericGrade", "TERM_CUMULATIVE_NUMERIC_GRADE", visible: false);
        AddColumn(builder, "TermCumulativeGradePoints", "TERM_CUMULATIVE_GRADE_POINTS", visible: false);
        AddColumn(builder, "TermGPA", "TERM_GPA", visible: false);
        AddColumn(builder, "TermNumericGrade", "TERM_NUMERIC_GRADE", visible: false);
        AddColumn(builder, "IsAudit", "IS_AUDIT");
        AddColumn(builder, "IsRetake", "IS_RETAKE");
        // Both the final and the midterm letter-grade columns filter against _gradeLetters, the
        // combined letters of every grade scale.
        AddColumn(builder, "LetterGradeCode", "LETTER_GRADE", filterOptions: _gradeLetters, optionField: "Code");
        AddColumn(builder, "LetterGradeName", "LETTER_GRADE_DESCRIPTION", visible: false, filterOptions: _gradeLetters);
        AddColumn(builder, "NumericGrade", "NUMERIC_GRADE");
        // DateTemplate blanks out DateTime.MinValue instead of printing the minimum date.
        AddColumn(builder, "DateTimeGradePosted", "DATE_GRADE_POSTED", template: DateTemplate(item => item.DateTimeGradePosted));
        AddColumn(builder, "MidTermNumericGrade", "MID_TERM_NUMERIC_GRADE");
        AddColumn(builder, "MidtermLetterGradeName", "MIDTERM_LETTER_GRADE", visible: false, filterOptions: _gradeLetters);
        AddColumn(builder, "MidtermLetterGradeCode", "MIDTERM_LETTER_GRADE_CODE", visible: false, filterOptions: _gradeLetters, optionField: "Code");
        AddColumn(builder, "MidTermDateTimeGradePosted", "MIDTERM_DATE_GRADE_POSTED", visible: false, template: DateTemplate(item => item.MidTermDateTimeGradePosted));
        AddColumn(builder, "MidTermGradeComments", "MIDTERM_GRADE_COMMENTS", visible: false);
        AddColumn(builder, "StudentOverallGpa", "STUDENT_S_GPA");
        AddColumn(builder, "GradeLevelName", "GRADE_LEVEL", filterOptions: _gradeLevels);
        AddColumn(builder, "GradeLevelCode", "GRADE_LEVEL_CODE", visible: false, filterOptions: _gradeLevels, optionField: "Code");
        AddColumn(builder, "ShiftName", "SHIFT_NAME", visible: false, filterOptions: _shifts);
        AddColumn(builder, "ShiftCode", "SHIFT_CODE", visible: false, filterOptions: _shifts, optionField: "Code");
        AddColumn(builder, "StartDate", "START_DATE", visible: false);
        AddColumn(builder, "EndDate", "END_DATE", visible: false);
        AddColumn(builder, "ExpectedCompletionDate", "EXPECTED_COMPLETION_DATE", visible: false);
        AddColumn(builder, "CompletionDate", "COMPLETION_DATE", visible: false);
        // The six advisor columns are hidden but listed in the column chooser, and all of them
        // filter on the same advisor list by Name.
        AddColumn(builder, "AcademicsAdvisor", "ACADEMICS_ADVISOR", width: "120px", visible: false, visibleInColumnChooser: true, filterOptions: _advisors);
        AddColumn(builder, "AdmissionsAdvisor", "ADMISSIONS_ADVISOR", width: "120px", visible: false, visibleInColumnChooser: true, filterOptions: _advisors);
        AddColumn(builder, "CareerServicesAdvisor", "CAREER_SERVICES_ADVISOR", width: "120px", visible: false, visibleInColumnChooser: true, filterOptions: _advisors);
        AddColumn(builder, "FinancialAidAdvisor", "FINANCIAL_AID_ADVISOR", width: "120px", visible: false, visibleInColumnChooser: true, filterOptions: _advisors);
        AddColumn(builder, "InternationalAdvisor", "INTERNATIONAL_ADVISOR", width: "120px", visible: false, visibleInColumnChooser: true, filterOptions: _advisors);
        AddColumn(builder, "StudentAccountAdvisor", "STUDENT_ACCOUNT_ADVISOR", width: "120px", visible: false, visibleInColumnChooser: true, filterOptions: _advisors);
        AddColumn(builder, "Comment", "COMMENT", visible: true);
    }

    /// <summary>
    /// Adds one GridColumn, setting each optional parameter only when it is given; an omitted
    /// visible or visibleInColumnChooser keeps the grid's default. Width defaults to 150px, and
    /// null drops it. Each parameter keeps a fixed sequence number whether or not it is added,
    /// which keeps render diffing stable.
    /// </summary>
    private void AddColumn(RenderTreeBuilder builder, string field, string titleKey, string? width = "150px",
        bool? visible = null, bool? visibleInColumnChooser = null, List<SelectOptionModel>? filterOptions = null,
        string optionField = "Name", RenderFragment<object>? template = null)
    {
        builder.OpenComponent<GridColumn>(0);
        if (visible.HasValue)
        {
            builder.AddComponentParameter(1, "Visible", visible);
        }
        if (visibleInColumnChooser.HasValue)
        {
            builder.AddComponentParameter(2, "VisibleInColumnChooser", visibleInColumnChooser.Value);
        }
        if (width != null)
        {
            builder.AddComponentParameter(3, "Width", width);
        }
        builder.AddComponentParameter(4, "Field", field);
        // titleKey is a resource key looked up in the shared localizer, not display text.
        builder.AddComponentParameter(5, "Title", _loc[titleKey].Value);
        if (template != null)
        {
            builder.AddComponentParameter(6, "Template", template);
        }
        if (filterOptions != null)
        {
            // Replaces the filter menu with a multiselect over filterOptions; field becomes the
            // filtered member, and optionField picks which option property is shown and compared.
            builder.AddComponentParameter(7, "FilterMenuTemplate", SelectFilterTemplate(filterOptions, field, optionField));
        }
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a filter-menu template holding a filterable multiselect whose text and value are
    /// both the optionField of each option. For example, with TermCode and optionField Code,
    /// picking two terms stores their Code values and filters TermCode on them.
    /// </summary>
    private RenderFragment<FilterMenuTemplateContext> SelectFilterTemplate(List<SelectOptionModel> options,
        string entityName, string optionField) => context => builder =>
    {
        builder.OpenComponent<TelerikMultiSelect<SelectOptionModel, string>>(0);
        builder.AddComponentParameter(1, "Data", options);
        // Read from the column's descriptors on each render of the menu, so reopening the menu
        // shows the current selection.
        builder.AddComponentParameter(2, "Value", GetSelectFilterValues(context));
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this,
            values => { HandleSelectFilterValueChanged(values, context, entityName); }));
        builder.AddComponentParameter(4, "TextField", optionField);
        builder.AddComponentParameter(5, "Filterable", true);
        builder.AddComponentParameter(6, "ValueField", optionField);
        builder.CloseComponent();
    };

    /// <summary>
    /// Renders the student name as a link-style button that opens that student's summary. The
    /// template receives object, so context is type-checked, and anything that is not a
    /// GradeQueryModel renders nothing.
    /// </summary>
    private RenderFragment<object> StudentNameTemplate() => context => builder =>
    {
        if (context is GradeQueryModel item)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn-link");
            builder.AddAttribute(2, "style", "white-space: nowrap;");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
            builder.AddContent(4, item.FullName);
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Prints the selected date with DateTime's default ToString, but renders an empty span for
    /// DateTime.MinValue; a null value also yields an empty span, since ToString on an empty
    /// nullable returns an empty string.
    /// </summary>
    private RenderFragment<object> DateTemplate(Func<GradeQueryModel, DateTime?> selector) => context => builder =>
    {
        if (context is GradeQueryModel item)
        {
            if (selector(item) == DateTime.MinValue)
            {
                builder.AddMarkupContent(0, "<span></span>");
                return;
            }
            builder.OpenElement(1, "span");
            builder.AddContent(2, selector(item).ToString());
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Collects the non-null Value of each descriptor in the column's composite filter as strings,
    /// in descriptor order; these are the values HandleSelectFilterValueChanged stored.
    /// </summary>
    private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
    {
        var selectedValues = new List<string>();
        foreach (FilterDescriptor filter in context.FilterDescriptor.FilterDescriptors.ToList())
        {
            if (filter.Value != null)
            {
                selectedValues.Add(filter.Value.ToString()!);
            }
        }
        return selectedValues;
    }

    /// <summary>
    /// Non-null while a read is in flight. ReadDataItems sets and clears it, the cancel button
    /// cancels and clears it, and BuildToolBar switches to the loading view while it is set.
    /// </summary>
    CancellationTokenSource? cts;

    /// <summary>
    /// Blazor renders once this first awaits, so the grid may already be reading while the lists
    /// load; filter menus get the lists on the render that follows completion.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshLists();
    }

    /// <summary>
    /// Rewrites the column's composite filter from the multiselect's values. It sets the operator
    /// to Or, removes every existing descriptor, and adds one IsEqualTo string filter on entityName
    /// for each value. For example, choosing Fall and Spring for TermName gives TermName == Fall OR
    /// TermName == Spring, while an empty selection leaves no descriptors.
    /// </summary>
    private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context,
        string entityName)
    {
        CompositeFilterDescriptor? compositeFilterDescriptor = context.FilterDescriptor;
        compositeFilterDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;

        var entityKey = entityName;
        // The count is taken before the loop because each removal shortens the collection;
        // removing element 0 that many times empties it.
        var length = compositeFilterDescriptor.FilterDescriptors.Count();
        for (var i = 0; i < length; i++)
        {
            compositeFilterDescriptor.FilterDescriptors.Remove(
                compositeFilterDescriptor.FilterDescriptors.ElementAt(0));
        }

        foreach (var value in listValues)
        {
            compositeFilterDescriptor.FilterDescriptors.Add(new FilterDescriptor
            {
                Member = entityKey,
                Operator = FilterOperator.IsEqualTo,
                Value = value,
                MemberType = typeof(string)
            });
        }
    }

    /// <summary>
    /// Runs for each grid data request. Starting a read cancels any read still in flight, so only
    /// the newest request runs to completion. It then posts args.Request, which carries paging,
    /// sorting, filters and groups, to the query endpoint.
    /// </summary>
    private async Task ReadDataItems(GridReadEventArgs args)
    {

        if (cts != null)
        {
            cts.Cancel();
        }
        cts = new CancellationTokenSource();
        HttpResponseMessage response;
        try
        {
            response = await _httpClientFactory.CreateClient("AcademicsAPI")
                .PostAsJsonAsync("ReportingTools/Grades/Query", args.Request, cts.Token);
        }
        catch (OperationCanceledException)
        {
            // A cancelled read leaves cts to whoever cancelled it: the Cancel button has already
            // cleared it, and a newer read owns the current one.
            return;
        }

        // Only a 200 response fills the grid; any other status leaves args.Data unset, and cts is
        // still cleared below.
        if (response.StatusCode == HttpStatusCode.OK)
        {
            DataEnvelope<GradeQueryModel> result = await response.Content.ReadFromJsonAsync<DataEnvelope<GradeQueryModel>>();

            // With grouping, the API returns groups in GroupedData, which are turned into
            // AggregateFunctionsGroup objects for the grid; without it, CurrentPageData holds the
            // rows of the current page.
            if (args.Request.Groups.Count > 0)
            {
                List<AggregateFunctionsGroup> temp = GroupDataHelpers.DeserializeGroups<GradeQueryModel>(result.GroupedData);
                args.Data = temp.Cast<object>().ToList();
            }
            else
            {
                args.Data = result.CurrentPageData.Cast<object>().ToList();
            }

            // TotalItemCount counts rows across all pages, which the pager needs; it is also
            // copied for the header tools.
            args.Total = result.TotalItemCount;
            this.gridTotalRows = args.Total;        
        }
        // Clearing cts switches the toolbar back from the loading view.
        cts = null;

    }

    /// <summary>
    /// Rebind makes the grid call OnRead again with its current paging, sort and filter state.
    /// </summary>
    private void RefreshGrid()
    {
        _resultsGridRef.Rebind();
    }

    /// <summary>
    /// Cancels the in-flight read and clears cts at once, so the toolbar leaves the loading view
    /// without waiting for ReadDataItems, whose cancellation handler then returns without touching
    /// cts.
    /// </summary>
    void HandleCancelSearchClick()
    {
        cts.Cancel();
        cts = null;
    }

    /// <summary>
    /// Starts all nine list requests before awaiting any, so they run concurrently. Five come from
    /// ReferenceTypes endpoints with activeOnly=false, which includes inactive entries, and four
    /// come from injected services. The HttpClient is disposed when the method returns, after the
    /// requests using it have finished.
    /// </summary>
    private async Task RefreshLists()
    {
        using HttpClient httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

        var campusesTask = httpClient.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");
        var statusesTask = httpClient.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");
        var programsTask = httpClient.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Programs?activeOnly=false");
        var termsTask = httpClient.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Terms?activeOnly=false");
        var coursesTask =
            httpClient.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Courses?activeOnly=false");
        var gradeLevelsTask = _gradeLevelService.GetListAsync();
        var gradeScaleTask = _gradeScaleServices.GetListAsync();
        var shiftsTask = _shiftService.GetListAsync();
        var advisorsTask = _advisorService.GetListAsync();

        // The continuation reads each Result only after WhenAll has finished. It sorts every list
        // by Name and copies service items into SelectOptionModel with their Id, Name and Code.
        await Task.WhenAll(programsTask, campusesTask, statusesTask, termsTask, coursesTask, gradeLevelsTask
            , gradeScaleTask, shiftsTask, advisorsTask).ContinueWith(_antecedent =>
        {
            _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
            _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
            _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
            _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
            _gradeLevels = gradeLevelsTask.Result.OrderBy(o => o.Name)
                .Select(s => new SelectOptionModel() { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
            _gradeScales = gradeScaleTask.Result.OrderBy(o => o.Name).ToList();
            _shifts = shiftsTask.Result.OrderBy(o => o.Name)
                .Select(s => new SelectOptionModel() { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
            _courses = coursesTask.Result.OrderBy(o => o.Name).ToList();
            _advisors = advisorsTask.Result.OrderBy(o => o.Name)
                .Select(s => new SelectOptionModel() { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
        });

        // Runs after the continuation has filled _gradeScales. Each scale is fetched in turn and
        // its letter grades appended, so two scales of five letters each leave _gradeLetters with
        // ten options.
        foreach (GradeScaleListModel gradeScale in _gradeScales)
        {
            _gradeLetters.AddRange((await _gradeScaleServices.GetAsync(gradeScale.Id)).LetterGrades
                .Select(s => new SelectOptionModel() { Id = s.Id, Name = s.Name, Code = s.Code }).ToList());
        }
    }

    /// <summary>
    /// Hands grid state initialization to _resultsGridSettings.OpenDefaultView with the same event
    /// args.
    /// </summary>
    private async Task HandleGridStateInit(GridStateEventArgs<GradeQueryModel> args)
    {
        await _resultsGridSettings.OpenDefaultView(args);
    }

    /// <summary>
    /// Empties the selection only when the grid's filter descriptors change, leaving it alone for
    /// other state changes.
    /// </summary>
    private void OnResultsGridStateChangedHandler(GridStateEventArgs<GradeQueryModel> args)
    {
        if (args.PropertyName == "FilterDescriptors")
        {
            gridSelectedItems = new List<GradeQueryModel>();
        }
    }

    /// <summary>
    /// Opens the student's summary page in a new browser tab by calling window.open through JS
    /// interop, leaving the report page as it is.
    /// </summary>
    private async Task HandleDetailItemEditClick(GradeQueryModel item)
    {
        var url = $"/students/{item.StudentId}/summary";

        await JsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

}
