/*
 * Builds a Blazor reports dashboard entirely in code. It renders a resizable, reorderable tile
 * layout with two pie charts of current students and one tile per custom report flagged for the
 * home page. Clicking a pie slice opens a grid of the students behind that slice, and when the
 * base address contains "demo" a set of charts fed by built-in sample data is also shown.
 * OnInitializedAsync loads the student rows and custom reports and builds the summary lists that
 * the render methods read on every render. After each reorder or resize, the tile layout's state
 * is saved as JSON in a user preference, and it is applied once after the first render that
 * follows report loading.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Web;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages
{
    #region Component Settings

    // Makes the component reachable at this address; all of its UI comes from the BuildRenderTree
    // override below rather than from a markup template.
    [Route("/home/reports")]

    #endregion Component Settings

    public class Reports : ComponentBase
    {
        #region Properties and Variables

        /// <summary>
        /// Supplies the report definitions read once in OnInitializedAsync; only definitions that
        /// are not standard and are flagged for the home page become tiles.
        /// </summary>
        [Inject]
        private IReportDefinitionsService _reportDefinitionService { get; set; }

        /// <summary>
        /// Reads and writes the per-user preference that holds the serialized tile layout under
        /// TileLayoutSettingKey; RestoreSavedTileState also loads the profile through it before
        /// reading that preference.
        /// </summary>
        [Inject] 
        private IUserProfileService _userProfileService { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Returns the per-student status rows that feed both pie charts and every drill-down
        /// filter; it is called once per component instance.
        /// </summary>
        [Inject]
        private IStudentsService _studentService { get; set; }
        /// <summary>
        /// Supplies localized text for tile headers, chart titles, grid column titles and the
        /// grouping options; each indexer result is cast to string before it is handed to the
        /// render tree builder.
        /// </summary>
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Serves the demo check on the base address and navigation both to a student's summary
        /// page and to a custom report's full-screen page.
        /// </summary>
        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// All student rows, loaded once at initialization. Both summaries and every slice filter
        /// are computed from this list, and it is never reloaded while the page instance lives, so
        /// later data changes appear only after the page is created again.
        /// </summary>
        private List<StudentStatusReportDetailModel> StudentData { get; set; } = new List<StudentStatusReportDetailModel>();
        /// <summary>
        /// Rows behind the last clicked slice, sorted by FullName and bound to the grid;
        /// OnSeriesClick replaces it with a new list on every click rather than editing it in
        /// place.
        /// </summary>
        private List<StudentStatusReportDetailModel> FilteredStudentData { get; set; } = new List<StudentStatusReportDetailModel>();
        /// <summary>
        /// One entry per StatusName with its row count, bound to the status pie. It is built only
        /// at initialization, so its Explode flags carry over between clicks until OnSeriesClick
        /// clears them.
        /// </summary>
        private List<StudentStatusReportSummaryModel> StudentStatusReportSummaryData { get; set; } = new List<StudentStatusReportSummaryModel>();
        /// <summary>
        /// One entry per distinct value of the property named by secondaryChartGroupBy. It is
        /// rebuilt at initialization and on every grouping change, and each rebuild creates new
        /// entries with Explode false.
        /// </summary>
        private List<StudentStatusReportSummaryModel> SecondaryEnrollmentChartData { get; set; } = new List<StudentStatusReportSummaryModel>();
        /// <summary>
        /// Holds the slice last clicked in either pie; its StatusName appears in the grid card
        /// header. It starts as an empty instance, so the header text stays empty until the first
        /// click replaces it.
        /// </summary>
        private StudentStatusReportSummaryModel ClickedDataItem { get; set; } = new();
        /// <summary>
        /// Grouping choices for the secondary pie. Each Code is a property name of
        /// StudentStatusReportDetailModel, used both by GetGroupKey and by reflection in
        /// OnSeriesClick, and each Name is its localized label. The list stays null until
        /// OnInitializedAsync assigns it.
        /// </summary>
        List<SelectOptionModel> secondaryChartGroupByOptions { get; set; }
        /// <summary>
        /// Property the secondary pie groups by. It must name a string property of
        /// StudentStatusReportDetailModel, because GetGroupKey builds a string-returning lambda
        /// from it and OnSeriesClick reads the same property by reflection.
        /// </summary>
        private string secondaryChartGroupBy { get; set; } = "StartTermName";
        /// <summary>
        /// Label appended to the secondary chart title. It starts as this literal and is replaced
        /// by the matching option's localized Name on each grouping change, or by null when no
        /// option has that Code.
        /// </summary>
        private string secondaryChartGroupByName { get; set; } = "Start Term";

        /// <summary>
        ///     List of error messages
        /// </summary>
        private List<string> errorslist { get; set; } = new();

        /// <summary>
        ///     Tile layout component reference used to read/restore state (positions, dimensions, order)
        /// </summary>
        private TelerikTileLayout _tileLayoutRef { get; set; } = new();

        /// <summary>
        ///     Custom report definitions loaded from the database (those with AddToHomePage = true)
        /// </summary>
        private ReportDefinitionModel[] reportsData { get; set; } = Array.Empty<ReportDefinitionModel>();

        /// <summary>
        ///     Visibility flag for the student data grid shown when a chart series is clicked
        /// </summary>
        private bool _showStudentDataGrid { get; set; }
        /// <summary>
        /// True when the base address contains the text demo. It decides both whether sample data
        /// is generated and whether the demo chart cards are rendered, and it is set only during
        /// initialization.
        /// </summary>
        private bool _showDemoCharts { get; set; }

        /// <summary>
        ///     Represents the size of a page in a grid or table
        /// </summary>
        private int _pageSize { get; set; } = 15;

        /// <summary>
        ///     Page sizes
        /// </summary>
        private List<int?> _gridPageSizes
        {
            // Builds a new list on every read; the grid pager receives these sizes, and the
            // initial _pageSize of 15 equals the first of them.
            get
            {
                return new List<int?> { 15, 30, 50, 100 };
            }
        }

        /// <summary>
        ///     Demo chart data: enrollment counts grouped by campus and year
        /// </summary>
        private EnrollmentByYearModel _enrollmentByYearData { get; set; } = new();

        /// <summary>
        /// Sample data for the stacked column chart. Its Level1Data stays null unless the demo
        /// generator fills it, and the card's null check depends on that.
        /// </summary>
        private ChartDataModel _currentEnrollmentsData { get; set; } = new();
        
        /// <summary>
        /// Sample data for the admissions column chart; the card is skipped while Level1Data is
        /// null.
        /// </summary>
        private ChartDataModel _admissionsData { get; set; } = new();

        /// <summary>
        /// Sample data for the retention line chart; like the other chart models, its card renders
        /// only once Level1Data has been set.
        /// </summary>
        private ChartDataModel _retentionData { get; set; } = new();

        /// <summary>
        ///     Demo chart data: heatmap of classroom utilization by day and week
        /// </summary>
        private List<HeatmapData> _heatMapData { get; set; } = new();

        /// <summary>
        ///     Y-axis category labels for the heatmap chart (days of the week)
        /// </summary>
        public object[] YAxisCategories { get; set; } = new object[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

        /// <summary>
        ///     Settings key used to persist and restore the tile layout state via user preferences
        /// </summary>
        private const string TileLayoutSettingKey = "ReportPageTileLayout";

        /// <summary>
        ///     Set once the custom reports have loaded, so their tiles exist in the rendered layout
        /// </summary>
        private bool _reportsLoaded { get; set; }

        /// <summary>
        ///     Set once the saved tile layout has been applied
        /// </summary>
        private bool _tileStateRestored { get; set; }

        #endregion Properties and Variables

        #region Rendering

        /// <summary>
        ///     Renders the tile layout with the status charts and custom reports, the student grid and the demo charts
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers passed to the builder are fixed per source position so the
            // renderer can diff frames between renders, and any new frame needs its own unused
            // number. The layout has four columns with rows 140px high, and every tile below spans
            // two columns and four rows.
            builder.OpenComponent<TelerikTileLayout>(0);
            builder.AddComponentParameter(1, "Columns", 4);
            builder.AddComponentParameter(2, "ColumnWidth", "100%");
            builder.AddComponentParameter(3, "ColumnSpacing", "30px");
            builder.AddComponentParameter(4, "RowSpacing", "25px");
            builder.AddComponentParameter(5, "RowHeight", "140px");
            // Resizing and reordering are both on. Each change fires one of the callbacks below,
            // and each of those persists the whole layout rather than only the change.
            builder.AddComponentParameter(6, "Resizable", true);
            builder.AddComponentParameter(7, "Reorderable", true);
            // Both callbacks go through EventCallback.Factory, so this component re-renders after
            // each handler completes. HandleTileReorder takes no parameter, so the reorder event
            // data is not read.
            builder.AddComponentParameter(8, "OnReorder", EventCallback.Factory.Create<TileLayoutReorderEventArgs>(this, HandleTileReorder));
            builder.AddComponentParameter(9, "OnResize", EventCallback.Factory.Create<TileLayoutResizeEventArgs>(this, HandleTileResize));
            builder.AddComponentParameter(10, "Width", "100%");
            // The tile content is passed as a RenderFragment delegate, so BuildTileLayoutItems
            // runs on each render and reflects the current summaries, grouping label and
            // reportsData.
            builder.AddAttribute(11, "TileLayoutItems", (RenderFragment)BuildTileLayoutItems);
            // The reference capture comes after all parameters, because the builder accepts
            // attributes only directly after the component is opened. The assignment runs once the
            // component instance exists and replaces the instance created by the field
            // initializer. Both RestoreSavedTileState and SaveTileLayoutState act on whatever
            // instance this field holds.
            builder.AddComponentReferenceCapture(98, value => _tileLayoutRef = (TelerikTileLayout)value);
            builder.CloseComponent();

            // This row div is emitted on every render, and only its content depends on
            // _showStudentDataGrid. OnSeriesClick sets that flag and nothing here clears it, so
            // the grid stays open after the first click.
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "p-4 row");
            if (_showStudentDataGrid)
            {
                BuildStudentDataCard(builder);
            }
            builder.CloseElement();

            builder.OpenElement(188, "div");
            builder.AddAttribute(189, "class", "p-4 row");
            // Demo cards render only when OnInitializedAsync found demo in the base address, and
            // the flag does not change afterward.
            if (_showDemoCharts)
            {
                BuildDemoCharts(builder);
            }
            builder.CloseElement();

            // This raw style markup is emitted after both rows. It sizes elements with the
            // chart-item class to half width with a 500px minimum, lowers that minimum to 250px on
            // screens up to 600px wide, and defines a flex-center class that centers children
            // horizontally.
            builder.AddMarkupContent(428, "<style>\n    .chart-item {\n        width: 50%;\n        min-width: 500px;\n    }\n\n    @media only screen and (max-width:600px) {\n        .chart-item {\n            min-width: 250px;\n        }\n    }\n\n    .flex-center {\n        display: flex;\n        justify-content: center;\n    }\n</style>");
        }

        /// <summary>
        ///     Renders the status tile, the secondary grouping tile and one tile per custom report
        /// </summary>
        private void BuildTileLayoutItems(RenderTreeBuilder builder)
        {
            // This is the first tile, holding the status pie. Spanning four 140px rows with 25px
            // row spacing, it is roughly 4 × 140 + 3 × 25 = 635px tall.
            builder.OpenComponent<TileLayoutItem>(12);
            builder.AddComponentParameter(13, "ColSpan", 2);
            builder.AddComponentParameter(14, "RowSpan", 4);
            builder.AddAttribute(15, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(16, "span");
                header.AddAttribute(17, "class", "h5");
                // The cast takes the localized value; for an unknown key the standard localizer
                // returns the key name itself, so the header would show STUDENT_STATUS.
                header.AddContent(18, (string)_loc["STUDENT_STATUS"]);
                header.CloseElement();
            }));
            // The name status tells OnSeriesClick which summary list to reset and mark and which
            // exact-match filter to run when a slice in this pie is clicked.
            builder.AddAttribute(19, "Content", (RenderFragment)(content =>
                BuildStatusChart(content, "status", (string)_loc["CURRENTLY_ENROLLED_STUDENTS_BY_STATUS"], StudentStatusReportSummaryData)));
            builder.CloseComponent();

            // The second tile has the same size as the first and holds the secondary pie, whose
            // grouping is chosen in the header below.
            builder.OpenComponent<TileLayoutItem>(41);
            builder.AddComponentParameter(42, "ColSpan", 2);
            builder.AddComponentParameter(43, "RowSpan", 4);
            builder.AddAttribute(44, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(45, "span");
                header.AddAttribute(46, "class", "h5");
                header.AddContent(47, (string)_loc["STUDENT_POPULATION"]);
                header.CloseElement();
                // The header pairs the title with a combo box over secondaryChartGroupByOptions;
                // the box shows each option's Name and reports its Code as the value.
                header.OpenElement(49, "div");
                header.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(50);
                header.AddComponentParameter(51, "Data", secondaryChartGroupByOptions);
                header.AddComponentParameter(52, "TextField", "Name");
                header.AddComponentParameter(53, "ValueField", "Code");
                // The value is passed one way from secondaryChartGroupBy, and a new choice reaches
                // the field only through ValueChanged, which calls HandleGroupByChange. Clearing
                // the box sends null, which that handler ignores, so the previous grouping stays
                // in effect.
                header.AddComponentParameter(54, "Value", secondaryChartGroupBy);
                header.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, v => HandleGroupByChange(v)));
                header.CloseComponent();
                header.CloseElement();
            }));
            // The title is the localized prefix followed directly by the current label, with no
            // separator added, so any spacing must come from the resource text. The name secondary
            // routes clicks to the reflection-based filter in OnSeriesClick.
            builder.AddAttribute(56, "Content", (RenderFragment)(content =>
                BuildStatusChart(content, "secondary", $"{_loc["CURRENTLY_ENROLLED_STUDENTS_BY"]}{secondaryChartGroupByName}", SecondaryEnrollmentChartData)));
            builder.CloseComponent();

            // One tile is rendered per report kept by OnInitializedAsync, in the order the service
            // returned them. Each iteration gets its own customReport variable, so every lambda
            // below sees its own report even though the header and content run later.
            foreach (ReportDefinitionModel customReport in reportsData)
            {
                // Sequence numbers repeat on every iteration and no key is set, so the renderer
                // pairs these tiles with earlier ones by position. The custom tiles always follow
                // the two fixed tiles.
                builder.OpenComponent<TileLayoutItem>(77);
                builder.AddComponentParameter(78, "ColSpan", 2);
                builder.AddComponentParameter(79, "RowSpan", 4);
                builder.AddAttribute(80, "HeaderTemplate", (RenderFragment)(header =>
                {
                    header.OpenElement(81, "span");
                    header.AddAttribute(82, "class", "h5");
                    header.OpenElement(83, "span");
                    header.AddContent(84, customReport.ReportTitle);
                    header.CloseElement();
                    header.CloseElement();
                }));
                builder.AddAttribute(85, "Content", (RenderFragment)(content =>
                {
                    // This adds a right-floated expand icon. Its click passes the report Id to
                    // HandleReportFullScreenClick, which looks the report up again in reportsData
                    // and navigates to its full-screen page.
                    content.OpenElement(86, "span");
                    content.AddAttribute(87, "style", "float: right; cursor: pointer;");
                    content.OpenElement(88, "i");
                    content.AddAttribute(89, "class", "fas fa-expand-alt");
                    content.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleReportFullScreenClick(customReport.Id)));
                    content.AddAttribute(91, "title", (string)_loc["FULL_SCREEN"]);
                    content.CloseElement();
                    content.CloseElement();
                    // This embeds the report selection component for this report. The module and
                    // report names are split from ReportPath by GetModuleName and GetReportName,
                    // and both throw if the path has fewer segments than they index.
                    content.OpenComponent<Students.ReportSelection>(93);
                    content.AddComponentParameter(94, "ModuleName", GetModuleName(customReport));
                    content.AddComponentParameter(95, "ReportName", GetReportName(customReport));
                    content.AddComponentParameter(96, "ShowParameters", false);
                    // The title is passed empty and parameters are hidden; the tile header above
                    // already shows ReportTitle.
                    content.AddComponentParameter(97, "ReportTitle", "");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        ///     Renders a pie chart of student counts whose slices open the student grid when clicked
        /// </summary>
        private void BuildStatusChart(RenderTreeBuilder builder, string chartName, string title, List<StudentStatusReportSummaryModel> data)
        {
            // This method is shared by both pie tiles. Both calls use the same sequence numbers
            // inside different tiles, so each chart is diffed only against its own earlier frames.
            // chartName is captured per call, so each chart's clicks reach the matching branch of
            // OnSeriesClick.
            builder.OpenComponent<TelerikChart>(20);
            builder.AddComponentParameter(21, "OnSeriesClick", EventCallback.Factory.Create<ChartSeriesClickEventArgs>(this, args => OnSeriesClick(args, chartName)));
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(chart =>
            {
                // The title text comes from the caller, so the secondary pie's title follows the
                // grouping label after each change.
                chart.OpenComponent<ChartTitle>(23);
                chart.AddComponentParameter(24, "Text", title);
                chart.CloseComponent();
                chart.OpenComponent<ChartLegend>(26);
                // The legend at the bottom lists each group value beside its slice color.
                chart.AddComponentParameter(27, "Position", ChartLegendPosition.Bottom);
                chart.CloseComponent();
                chart.OpenComponent<ChartSeriesItems>(29);
                chart.AddAttribute(30, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ChartSeries>(31);
                    items.AddComponentParameter(32, "Type", ChartSeriesType.Pie);
                    // Field, ExplodeField and CategoryField are property names of
                    // StudentStatusReportSummaryModel given as strings, so renaming those
                    // properties without changing these strings breaks the binding. A slice whose
                    // Explode is true is drawn pulled out from the pie, and OnSeriesClick uses
                    // this to mark the clicked slice.
                    items.AddComponentParameter(33, "Data", data);
                    items.AddComponentParameter(34, "Field", "StatusCount");
                    items.AddComponentParameter(35, "ExplodeField", "Explode");
                    items.AddComponentParameter(36, "CategoryField", "StatusName");
                    items.AddAttribute(37, "ChildContent", (RenderFragment)(series =>
                    {
                        series.OpenComponent<ChartSeriesLabels>(38);
                        series.AddComponentParameter(39, "Visible", true);
                        series.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        ///     Renders the card with the students behind the clicked chart slice
        /// </summary>
        private void BuildStudentDataCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "pt-4");
            builder.OpenComponent<TelerikCard>(104);
            builder.AddAttribute(105, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(106);
                card.AddAttribute(107, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(108, "span");
                    header.AddAttribute(109, "class", "h5");
                    header.AddContent(110, (string)_loc["STUDENTS"]);
                    header.AddContent(111, " - ");
                    // The header reads as the localized Students text, a dash, then the clicked
                    // StatusName. For the secondary pie that value is a group value such as a
                    // campus or program name, because the summary stores any grouping value in
                    // StatusName.
                    header.AddContent(112, ClickedDataItem.StatusName);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(114);
                // The body is the grid built by BuildStudentGrid, passed as a delegate so it shows
                // FilteredStudentData as it is at render time.
                card.AddAttribute(115, "ChildContent", (RenderFragment)BuildStudentGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        ///     Renders the grid of filtered students with paging, export and search
        /// </summary>
        private void BuildStudentGrid(RenderTreeBuilder builder)
        {
            // The grid binds to FilteredStudentData, the rows of the last clicked slice. Paging,
            // sorting, menu filtering, column reordering, single-row selection and search are all
            // done by the grid over that in-memory list.
            builder.OpenComponent<TelerikGrid<StudentStatusReportDetailModel>>(116);
            builder.AddComponentParameter(117, "Data", FilteredStudentData);
            builder.AddComponentParameter(118, "Pageable", true);
            builder.AddComponentParameter(119, "Sortable", true);
            builder.AddComponentParameter(120, "Resizable", true);
            builder.AddComponentParameter(121, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(122, "Reorderable", true);
            builder.AddComponentParameter(123, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(124, "PageSize", _pageSize);
            // The callback writes the new size into _pageSize, so the PageSize passed on later
            // renders keeps the user's choice instead of reverting to 15.
            builder.AddComponentParameter(125, "PageSizeChanged", EventCallback.Factory.Create<int>(this, size => _pageSize = size));
            builder.AddComponentParameter(126, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(127);
                settings.AddComponentParameter(128, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(129, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            // AllPages makes the Excel export include every row of the current data rather than
            // only the visible page; the downloaded file is named students-export.
            builder.AddComponentParameter(130, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(131);
                export.AddComponentParameter(132, "FileName", "students-export");
                export.AddComponentParameter(133, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(134, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                // The spacer pushes the export button and the search box to the right end of the
                // toolbar; the button's green spreadsheet icon carries the localized tooltip.
                toolbar.AddMarkupContent(135, "<span class=\"k-toolbar-spacer\"></span>");
                toolbar.OpenComponent<GridCommandButton>(136);
                toolbar.AddComponentParameter(137, "Command", "ExcelExport");
                toolbar.AddAttribute(138, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenElement(139, "i");
                    button.AddAttribute(140, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                    button.AddAttribute(141, "style", "color: green;");
                    button.AddAttribute(142, "class", "far fa-file-excel");
                    button.CloseElement();
                }));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridSearchBox>(144);
                // The search box waits 200 ms after the last keystroke before filtering the grid.
                toolbar.AddComponentParameter(145, "DebounceDelay", 200);
                toolbar.CloseComponent();
            }));
            builder.AddComponentParameter(146, "GridColumns", (RenderFragment)(columns =>
            {
                // Each Field string is a property name of StudentStatusReportDetailModel and must
                // keep matching it for display, sorting, filtering and export. The name column
                // uses a text filter menu, and the other columns offer a checkbox list of their
                // distinct values.
                columns.OpenComponent<GridColumn>(147);
                columns.AddComponentParameter(148, "FilterMenuType", FilterMenuType.Menu);
                columns.AddComponentParameter(149, "Field", "FullName");
                columns.AddComponentParameter(150, "Title", (string)_loc["NAME"]);
                // The template receives the row as object and casts it back to the detail model.
                // The student's name is rendered as a link-styled button that opens the student's
                // summary page through HandleDetailItemEditClick.
                columns.AddAttribute(151, "Template", (RenderFragment<object>)(context => cell =>
                {
                    StudentStatusReportDetailModel item = context as StudentStatusReportDetailModel;
                    cell.OpenElement(152, "button");
                    cell.AddAttribute(153, "style", "white-space: nowrap;");
                    cell.AddAttribute(154, "class", "btn-link");
                    cell.AddAttribute(155, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    cell.AddContent(156, item.FullName);
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(158);
                columns.AddComponentParameter(159, "FilterMenuType", FilterMenuType.CheckBoxList);
                columns.AddComponentParameter(160, "Field", "StudentIdentifier");
                columns.AddComponentParameter(161, "Title", (string)_loc["STUDENT_NUMBER"]);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(163);
                columns.AddComponentParameter(164, "FilterMenuType", FilterMenuType.CheckBoxList);
                columns.AddComponentParameter(165, "Field", "StatusName");
                columns.AddComponentParameter(166, "Title", (string)_loc["STATUS"]);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(168);
                columns.AddComponentParameter(169, "FilterMenuType", FilterMenuType.CheckBoxList);
                columns.AddComponentParameter(170, "Field", "EnrollmentLevelName");
                columns.AddComponentParameter(171, "Title", (string)_loc["ENROLLMENT"]);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(173);
                columns.AddComponentParameter(174, "FilterMenuType", FilterMenuType.CheckBoxList);
                columns.AddComponentParameter(175, "Field", "CampusName");
                columns.AddComponentParameter(176, "Title", (string)_loc["CAMPUS"]);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(178);
                columns.AddComponentParameter(179, "FilterMenuType", FilterMenuType.CheckBoxList);
                columns.AddComponentParameter(180, "Field", "StartTermName");
                columns.AddComponentParameter(181, "Title", (string)_loc["START_TERM"]);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(183);
                columns.AddComponentParameter(184, "FilterMenuType", FilterMenuType.CheckBoxList);
                columns.AddComponentParameter(185, "Field", "ProgramName");
                columns.AddComponentParameter(186, "Title", (string)_loc["PROGRAM"]);
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        ///     Renders the demo chart cards shown on demo sites
        /// </summary>
        private void BuildDemoCharts(RenderTreeBuilder builder)
        {
            // This renders four half-width cards and then a full-width heatmap card. Each of the
            // first four always gets its two wrapping divs, while the card inside renders only
            // when its model and list are non-null; the null-conditional operators also cover a
            // null model.
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "class", "col-xl-6");
            builder.OpenElement(192, "div");
            builder.AddAttribute(193, "class", "kd-border kd-rounded");
            // In demo mode GetData always fills Campuses, so this card renders whenever
            // BuildDemoCharts runs.
            if (_enrollmentByYearData?.Campuses != null)
            {
                builder.OpenComponent<TelerikCard>(194);
                builder.AddAttribute(195, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(196);
                    card.AddAttribute(197, "ChildContent", (RenderFragment)(header => header.AddContent(198, "Enrollment by Year")));
                    card.CloseComponent();
                    card.OpenComponent<CardBody>(200);
                    card.AddAttribute(201, "ChildContent", (RenderFragment)BuildEnrollmentByYearChart);
                    card.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(236, "div");
            builder.AddAttribute(237, "class", "col-xl-6");
            builder.OpenElement(238, "div");
            builder.AddAttribute(239, "class", "kd-border kd-rounded");
            if (_currentEnrollmentsData?.Level1Data != null)
            {
                builder.OpenComponent<TelerikCard>(240);
                builder.AddAttribute(241, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(242);
                    card.AddAttribute(243, "ChildContent", (RenderFragment)(header => header.AddContent(244, "Enrollments - Academic Distribution")));
                    card.CloseComponent();
                    card.OpenComponent<CardBody>(246);
                    card.AddAttribute(247, "ChildContent", (RenderFragment)BuildCurrentEnrollmentsChart);
                    card.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(288, "div");
            builder.AddAttribute(289, "class", "col-xl-6");
            builder.OpenElement(290, "div");
            builder.AddAttribute(291, "class", "kd-border kd-rounded pt-4");
            if (_admissionsData?.Level1Data != null)
            {
                builder.OpenComponent<TelerikCard>(292);
                builder.AddAttribute(293, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(294);
                    // This header is added as raw markup, not as text, so its string is inserted
                    // as HTML without escaping.
                    card.AddAttribute(295, "ChildContent", (RenderFragment)(header => header.AddMarkupContent(296, "Admissions - Applied, Admitted & Enrolled")));
                    card.CloseComponent();
                    card.OpenComponent<CardBody>(298);
                    card.AddAttribute(299, "ChildContent", (RenderFragment)BuildAdmissionsChart);
                    card.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(331, "div");
            builder.AddAttribute(332, "class", "col-xl-6");
            builder.OpenElement(333, "div");
            builder.AddAttribute(334, "class", "kd-border kd-rounded pt-4");
            if (_retentionData?.Level1Data != null)
            {
                builder.OpenComponent<TelerikCard>(335);
                builder.AddAttribute(336, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardHeader>(337);
                    card.AddAttribute(338, "ChildContent", (RenderFragment)(header => header.AddContent(339, "Retention Rates")));
                    card.CloseComponent();
                    card.OpenComponent<CardBody>(341);
                    card.AddAttribute(342, "ChildContent", (RenderFragment)BuildRetentionChart);
                    card.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(376, "div");
            builder.AddAttribute(377, "class", "col-12 py-4");
            builder.OpenElement(378, "div");
            builder.AddAttribute(379, "class", "kd-border kd-rounded");
            // The heatmap card has no data check. _heatMapData starts as an empty list, so the
            // chart renders without points until demo data has been assigned.
            builder.OpenComponent<TelerikCard>(380);
            builder.AddAttribute(381, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(382);
                card.AddAttribute(383, "ChildContent", (RenderFragment)(header => header.AddContent(384, "Classroom Utilization last 24 weeks")));
                card.CloseComponent();
                card.OpenComponent<CardBody>(386);
                card.AddAttribute(387, "ChildContent", (RenderFragment)BuildHeatMapChart);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        ///     Renders the demo line chart of enrollments per campus and year
        /// </summary>
        private void BuildEnrollmentByYearChart(RenderTreeBuilder builder)
        {
            // This adds one line series per campus entry, each bound to its year list through the
            // Value and Name property names. The sample includes a Total entry whose values are
            // the sums of the other campuses, for example 1950 + 318 = 2268 for the first year, so
            // Total plots as a third line.
            builder.OpenComponent<TelerikChart>(202);
            builder.AddComponentParameter(203, "Height", "230px");
            builder.AddAttribute(204, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<ChartTooltip>(205);
                chart.AddComponentParameter(206, "Visible", true);
                // A shared tooltip shows every series' value for the hovered year at once.
                chart.AddComponentParameter(207, "Shared", true);
                chart.CloseComponent();
                chart.OpenComponent<ChartSeriesItems>(209);
                chart.AddAttribute(210, "ChildContent", (RenderFragment)(items =>
                {
                    // The series list is rebuilt from the current model on every render, so
                    // assigning a new model changes the lines on the next render.
                    foreach (CampusEnrollment campus in _enrollmentByYearData.Campuses)
                    {
                        items.OpenComponent<ChartSeries>(211);
                        items.AddComponentParameter(212, "Type", ChartSeriesType.Line);
                        items.AddComponentParameter(213, "Name", campus.Name);
                        items.AddComponentParameter(214, "Data", campus.Years);
                        items.AddComponentParameter(215, "Field", "Value");
                        items.AddComponentParameter(216, "CategoryField", "Name");
                        items.CloseComponent();
                    }
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartValueAxes>(218);
                chart.AddAttribute(219, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartValueAxis>(220);
                    axes.AddAttribute(221, "ChildContent", (RenderFragment)(axis =>
                    {
                        axis.OpenComponent<ChartValueAxisTitle>(222);
                        axis.AddComponentParameter(223, "Text", "Enrollments");
                        axis.CloseComponent();
                        axis.OpenComponent<ChartValueAxisMajorGridLines>(225);
                        axis.AddComponentParameter(226, "Visible", false);
                        axis.CloseComponent();
                    }));
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartCategoryAxes>(228);
                chart.AddAttribute(229, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartCategoryAxis>(230);
                    axes.AddComponentParameter(231, "AxisCrossingValue", new object[] { 20, 0 });
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartLegend>(233);
                chart.AddComponentParameter(234, "Position", ChartLegendPosition.Top);
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        ///     Renders the demo stacked column chart of enrollments per college and level
        /// </summary>
        private void BuildCurrentEnrollmentsChart(RenderTreeBuilder builder)
        {
            // This adds one column series per college over the same level categories. Because each
            // series is stacked, a level's column height is the sum over the colleges, for example
            // Freshman is 413 + 248 + 165 = 826.
            builder.OpenComponent<TelerikChart>(248);
            builder.AddComponentParameter(249, "Height", "230px");
            builder.AddAttribute(250, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<ChartTooltip>(251);
                chart.AddComponentParameter(252, "Visible", true);
                chart.AddComponentParameter(253, "Shared", true);
                chart.CloseComponent();
                chart.OpenComponent<ChartTitle>(255);
                // An empty chart title is set; the card header already names the chart.
                chart.AddComponentParameter(256, "Text", "");
                chart.CloseComponent();
                chart.OpenComponent<ChartSeriesItems>(258);
                chart.AddAttribute(259, "ChildContent", (RenderFragment)(items =>
                {
                    foreach (Level1Model level in _currentEnrollmentsData.Level1Data)
                    {
                        items.OpenComponent<ChartSeries>(260);
                        items.AddComponentParameter(261, "Type", ChartSeriesType.Column);
                        items.AddComponentParameter(262, "Name", level.Name);
                        items.AddComponentParameter(263, "Data", level.Level2Data);
                        items.AddComponentParameter(264, "Field", "Value");
                        items.AddComponentParameter(265, "CategoryField", "Name");
                        items.AddAttribute(266, "ChildContent", (RenderFragment)(series =>
                        {
                            series.OpenComponent<ChartSeriesStack>(267);
                            // Each series turns on stacking through its own stack child, so the
                            // colleges' columns for one level pile up instead of standing side by
                            // side.
                            series.AddComponentParameter(268, "Enabled", true);
                            series.CloseComponent();
                        }));
                        items.CloseComponent();
                    }
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartValueAxes>(270);
                chart.AddAttribute(271, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartValueAxis>(272);
                    axes.AddAttribute(273, "ChildContent", (RenderFragment)(axis =>
                    {
                        axis.OpenComponent<ChartValueAxisTitle>(274);
                        axis.AddComponentParameter(275, "Text", "Enrollments");
                        axis.CloseComponent();
                        axis.OpenComponent<ChartValueAxisMajorGridLines>(277);
                        axis.AddComponentParameter(278, "Visible", false);
                        axis.CloseComponent();
                    }));
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartCategoryAxes>(280);
                chart.AddAttribute(281, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartCategoryAxis>(282);
                    axes.AddComponentParameter(283, "AxisCrossingValue", new object[] { 20, 0 });
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartLegend>(285);
                chart.AddComponentParameter(286, "Position", ChartLegendPosition.Bottom);
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        ///     Renders the demo column chart of applied, admitted and enrolled students per year
        /// </summary>
        private void BuildAdmissionsChart(RenderTreeBuilder builder)
        {
            // The three column series (applied, admitted, enrolled) stand side by side within each
            // year category; unlike the academic distribution chart, no stack setting is added.
            builder.OpenComponent<TelerikChart>(300);
            builder.AddComponentParameter(301, "Height", "230px");
            builder.AddAttribute(302, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<ChartTooltip>(303);
                chart.AddComponentParameter(304, "Visible", true);
                chart.AddComponentParameter(305, "Shared", true);
                chart.CloseComponent();
                chart.OpenComponent<ChartSeriesItems>(307);
                chart.AddAttribute(308, "ChildContent", (RenderFragment)(items =>
                {
                    foreach (Level1Model level in _admissionsData.Level1Data)
                    {
                        items.OpenComponent<ChartSeries>(309);
                        items.AddComponentParameter(310, "Type", ChartSeriesType.Column);
                        items.AddComponentParameter(311, "Name", level.Name);
                        items.AddComponentParameter(312, "Data", level.Level2Data);
                        items.AddComponentParameter(313, "Field", "Value");
                        items.AddComponentParameter(314, "CategoryField", "Name");
                        items.CloseComponent();
                    }
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartValueAxes>(316);
                chart.AddAttribute(317, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartValueAxis>(318);
                    axes.AddAttribute(319, "ChildContent", (RenderFragment)(axis =>
                    {
                        axis.OpenComponent<ChartValueAxisMajorGridLines>(320);
                        axis.AddComponentParameter(321, "Visible", false);
                        axis.CloseComponent();
                    }));
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartCategoryAxes>(323);
                chart.AddAttribute(324, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartCategoryAxis>(325);
                    axes.AddComponentParameter(326, "AxisCrossingValue", new object[] { 20, 0 });
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartLegend>(328);
                chart.AddComponentParameter(329, "Position", ChartLegendPosition.Bottom);
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        ///     Renders the demo line chart of retention rates per year
        /// </summary>
        private void BuildRetentionChart(RenderTreeBuilder builder)
        {
            // This adds one line per retention span, bound to decimal percentages such as 90.4,
            // with the years as categories.
            builder.OpenComponent<TelerikChart>(343);
            builder.AddComponentParameter(344, "Height", "230px");
            builder.AddAttribute(345, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<ChartTooltip>(346);
                chart.AddComponentParameter(347, "Visible", true);
                chart.AddComponentParameter(348, "Shared", true);
                chart.CloseComponent();
                chart.OpenComponent<ChartSeriesItems>(350);
                chart.AddAttribute(351, "ChildContent", (RenderFragment)(items =>
                {
                    foreach (Level1Model level in _retentionData.Level1Data)
                    {
                        items.OpenComponent<ChartSeries>(352);
                        items.AddComponentParameter(353, "Type", ChartSeriesType.Line);
                        items.AddComponentParameter(354, "Name", level.Name);
                        items.AddComponentParameter(355, "Data", level.Level2Data);
                        items.AddComponentParameter(356, "Field", "Value");
                        items.AddComponentParameter(357, "CategoryField", "Name");
                        items.CloseComponent();
                    }
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartValueAxes>(359);
                chart.AddAttribute(360, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartValueAxis>(361);
                    axes.AddAttribute(362, "ChildContent", (RenderFragment)(axis =>
                    {
                        axis.OpenComponent<ChartValueAxisMajorGridLines>(363);
                        axis.AddComponentParameter(364, "Visible", false);
                        axis.CloseComponent();
                        axis.OpenComponent<ChartValueAxisLabels>(366);
                        // In this format the axis value replaces {0} and the literal .0% follows
                        // it, so a tick at 90 reads 90.0%.
                        axis.AddComponentParameter(367, "Format", "{0}.0%");
                        axis.CloseComponent();
                    }));
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartCategoryAxes>(369);
                chart.AddAttribute(370, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartCategoryAxis>(371);
                    axes.AddComponentParameter(372, "AxisCrossingValue", new object[] { 20, 0 });
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartLegend>(374);
                chart.AddComponentParameter(375, "Position", ChartLegendPosition.Top);
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        ///     Renders the demo heatmap of classroom utilization by week and day
        /// </summary>
        private void BuildHeatMapChart(RenderTreeBuilder builder)
        {
            // This binds one heatmap series to _heatMapData: XField takes the formatted week date,
            // YField takes the day abbreviation and Field takes the utilization value that sets
            // each cell's shade.
            builder.OpenComponent<TelerikChart>(388);
            builder.AddComponentParameter(389, "Width", "100%");
            builder.AddComponentParameter(390, "Height", "300px");
            builder.AddAttribute(391, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<ChartLegend>(392);
                chart.AddComponentParameter(393, "Position", ChartLegendPosition.Top);
                chart.CloseComponent();
                chart.OpenComponent<ChartSeriesItems>(395);
                chart.AddAttribute(396, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ChartSeries>(397);
                    items.AddComponentParameter(398, "Type", ChartSeriesType.Heatmap);
                    items.AddComponentParameter(399, "Name", "Percent Utilized");
                    items.AddComponentParameter(400, "Data", _heatMapData);
                    items.AddComponentParameter(401, "Color", "#333333");
                    items.AddComponentParameter(402, "XField", "Week");
                    items.AddComponentParameter(403, "YField", "Day");
                    items.AddComponentParameter(404, "Field", "Value");
                    items.AddAttribute(405, "ChildContent", (RenderFragment)(series =>
                    {
                        series.OpenComponent<ChartSeriesTooltip>(406);
                        series.AddComponentParameter(407, "Visible", true);
                        series.AddAttribute(408, "Template", (RenderFragment<ChartSeriesTooltipTemplateContext>)(context => tooltip =>
                        {
                            // The tooltip casts the hovered point back to HeatmapData. With the
                            // generators' data, a point reads like 98% used on Thu, week followed
                            // by that week's month/day label.
                            HeatmapData point = context.DataItem as HeatmapData;
                            tooltip.OpenElement(409, "div");
                            tooltip.AddContent(410, $"{point.Value}% used on {point.Day}, week {point.Week}");
                            tooltip.CloseElement();
                        }));
                        series.CloseComponent();
                        series.OpenComponent<ChartSeriesMarkers>(412);
                        // Points are drawn as rounded rectangles with a 5px corner radius, which
                        // gives the heatmap its tiled look.
                        series.AddComponentParameter(413, "Type", ChartSeriesMarkersType.RoundedRect);
                        series.AddComponentParameter(414, "BorderRadius", 5d);
                        series.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartXAxes>(416);
                chart.AddAttribute(417, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartXAxis>(418);
                    axes.AddAttribute(419, "ChildContent", (RenderFragment)(axis =>
                    {
                        axis.OpenComponent<ChartXAxisLabels>(420);
                        // This label template prints each category value unchanged, which shows
                        // the month/day strings the generators put in Week.
                        axis.AddComponentParameter(421, "Template", "#= value #");
                        axis.CloseComponent();
                    }));
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
                chart.OpenComponent<ChartYAxes>(423);
                chart.AddAttribute(424, "ChildContent", (RenderFragment)(axes =>
                {
                    axes.OpenComponent<ChartYAxis>(425);
                    // The row categories come from YAxisCategories, Mon through Sun. Each point is
                    // placed by matching its Day string to one of them exactly, so a different
                    // spelling would not land on a row.
                    axes.AddComponentParameter(426, "Categories", YAxisCategories);
                    axes.CloseComponent();
                }));
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion Rendering

        #region Lifecycle Methods

        /// <summary>
        /// Loads everything the page renders: optional demo data, the grouping options, the student
        /// rows with both summaries, and then the home-page custom reports. Blazor renders once
        /// when this method first yields and again after it completes, so the first render can show
        /// empty pies and no custom tiles.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // This is a plain, case-sensitive substring test anywhere in the base address,
            // covering both host and path, and it runs once per component instance.
            _showDemoCharts = navigationManager.BaseUri.Contains("demo");

            if (_showDemoCharts)
            {
                // The demo generators are awaited one after another. The first of them yields
                // because of its delay, which allows one render before initialization finishes.
                _enrollmentByYearData = await GetData();
                _currentEnrollmentsData = await GetEnrollData();
                _heatMapData = await GetHeatMapData();
                _admissionsData = await GetAdmissionsData();
                _retentionData = await GetRetentionData();
                // At the end of this sequence _heatMapData holds the 24-week list that the heatmap
                // binds to.
                _heatMapData = await GetHeatMapDataFull();
            }

            // Each option's Code names a string property of StudentStatusReportDetailModel, and
            // the first Code matches the initial value of secondaryChartGroupBy. The Names are
            // localized, so the combo box shows translated labels.
            secondaryChartGroupByOptions = new List<SelectOptionModel> {
                                                   new SelectOptionModel
                                                       { Name = _loc["START_TERM"], Code = "StartTermName" },
                                                   new SelectOptionModel
                                                       { Name = _loc["STUDENT_ENROLLMENT_LEVEL"], Code = "EnrollmentLevelName" },
                                                   new SelectOptionModel
                                                       { Name = _loc["PROGRAM"], Code = "ProgramName" },
                                                   new SelectOptionModel
                                                       { Name = _loc["CAMPUS"], Code = "CampusName" }
                                               };

            // The student rows must be loaded before either summary is built, because both
            // summaries group StudentData. A failure from this service propagates out of
            // initialization, since nothing here catches it.
            StudentData = await _studentService.GetStudentStatusReportDetailAsync();
            StudentStatusReportSummaryData = BuildStudentStatusReportData();
            SecondaryEnrollmentChartData = BuildSecondaryReportData();

            ReportDefinitionModel[] allCustomReports = await _reportDefinitionService.GetCustomReportsAsync();
            // This keeps reports that are not standard and are flagged for the home page, in
            // service order. _reportsLoaded is set only after reportsData is assigned, so the
            // first OnAfterRenderAsync that sees the flag follows a render that already contains
            // the custom tiles.
            reportsData = allCustomReports.Where(w => w.IsStandard == false && w.AddToHomePage == true).ToArray();
            _reportsLoaded = true;
        }

        /// <summary>
        ///     Persists the current tile layout state after a reorder, resulting in an updated user preference
        /// </summary>
        private async Task HandleTileReorder()
        {
            // No event data is received here. SaveTileLayoutState reads the current state back
            // from the component, and any exception it rethrows passes through this handler into
            // the event callback.
            await SaveTileLayoutState();
        }

        /// <summary>
        ///     Persists the current tile layout state after a resize, resulting in an updated user preference
        /// </summary>
        private async Task HandleTileResize(TileLayoutResizeEventArgs args)
        {
            // The resize arguments are not read. The full layout state is saved, the same as after
            // a reorder.
            await SaveTileLayoutState();
        }

        /// <summary>
        ///     Lifecycle method called after the component has rendered; restores the saved tile layout on first render
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The component reference to the tile layout is captured only during rendering.
            // Restoring therefore has to wait until after the first render, when _tileLayoutRef
            // points at the real component and not the placeholder created by the initializer.
            // It also waits until the custom reports have loaded and their tiles were rendered.
            if (_reportsLoaded && !_tileStateRestored)
            {
                // The flag is set before awaiting. The StateHasChanged call inside
                // RestoreSavedTileState triggers another render and another call here, and the
                // flag prevents a second restore. Restoring is therefore tried once per component
                // instance, even if that attempt fails.
                _tileStateRestored = true;
                await RestoreSavedTileState();
            }
        }

        #endregion Lifecycle Methods

        #region Private Methods

        /// <summary>
        ///     Loads the saved tile layout from the user preference store and applies it to the tile layout component
        /// </summary>
        private async Task RestoreSavedTileState()
        {
            try
            {
                // The profile is awaited before the preference lookup, so the two service calls
                // run in sequence.
                await _userProfileService.GetProfileAsync();

                // This reads the layout JSON that SaveTileLayoutState stored under the same key,
                // passing empty text as the second argument.
                UserPreferenceItem savedState = await _userProfileService.GetPreferenceAsync(TileLayoutSettingKey, "");

                // An empty or null Value means no layout was saved, so the tiles keep the order
                // and sizes they were rendered with.
                if (!string.IsNullOrEmpty(savedState.Value))
                {
                    _tileLayoutRef.GetState();
                    // Deserialization uses the same default serializer options as
                    // SaveTileLayoutState, so the property names round-trip. Malformed JSON throws
                    // JsonException, which the catch below records. The JSON literal null
                    // deserializes to null and is skipped.
                    TileLayoutState? state = JsonSerializer.Deserialize<TileLayoutState>(savedState.Value);

                    if (state != null)
                    {
                        // This applies the saved tile order and spans to the captured component.
                        // The saved state describes the tiles that existed when it was written,
                        // which can differ from the current number of custom reports.
                        _tileLayoutRef.SetState(state);
                    }
                }

                // This re-renders so the restored state appears. It also triggers
                // OnAfterRenderAsync again, where _tileStateRestored stops a repeat.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // The full exception text is added to errorslist and is not rethrown, so the page
                // continues with its default layout.
                errorslist.Add(ex.ToString());
                StateHasChanged();
            }
        }

        /// <summary>
        ///     Serializes the current tile layout state and saves it as a user preference
        /// </summary>
        private async Task SaveTileLayoutState()
        {
            try
            {
                // This reads the whole layout as the component reports it when the reorder or
                // resize callback runs. The JSON written next replaces the earlier preference
                // value entirely.
                TileLayoutState state = _tileLayoutRef.GetState();
                await _userProfileService.SetPreferenceAsync(TileLayoutSettingKey, JsonSerializer.Serialize(state));
            }
            catch (Exception ex)
            {
                // Unlike a failed restore, a failed save is recorded and then rethrown, so it
                // reaches the tile event handler that started it.
                errorslist.Add(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Counts rows per StatusName and orders them by count, largest first, breaking ties by
        /// name in ascending order. For example, Active ×3, Graduated ×3 and Withdrawn ×1 come out
        /// as Active 3, Graduated 3, Withdrawn 1. A null status forms its own group, an empty
        /// StudentData yields an empty list, and every entry starts with Explode false.
        /// </summary>
        private List<StudentStatusReportSummaryModel> BuildStudentStatusReportData()
        {
            List<StudentStatusReportSummaryModel> result = new List<StudentStatusReportSummaryModel>();
            
            result = StudentData
                     .GroupBy(g => g.StatusName)
                     .Select(s => new StudentStatusReportSummaryModel
                                      {
                                          StatusName = s.Key,
                                          StatusCount = s.Count()
                                      })
                     .OrderByDescending(o => o.StatusCount)
                     .ThenBy(o => o.StatusName)
                     .ToList();

            return result;
        }

        /// <summary>
        /// Uses the same counting and ordering as the status summary, but keys on the property
        /// named by secondaryChartGroupBy. The group value is stored in StatusName, so one pie
        /// builder and one click handler serve either grouping. The key lambda is built and
        /// compiled again on every call.
        /// </summary>
        private List<StudentStatusReportSummaryModel> BuildSecondaryReportData()
        {
            List<StudentStatusReportSummaryModel> result = new List<StudentStatusReportSummaryModel>();

            result = StudentData
                     .GroupBy(GetGroupKey(secondaryChartGroupBy).Compile())
                     .Select(s => new StudentStatusReportSummaryModel
                                      {
                                          StatusName = s.Key,
                                          StatusCount = s.Count()
                                      })
                     .OrderByDescending(o => o.StatusCount)
                     .ThenBy(o => o.StatusName)
                     .ToList();

            return result;
        }

        /// <summary>
        ///     Gets the group key.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>The group key as a lambda expression.</returns>
        private static Expression<Func<StudentStatusReportDetailModel, string>> GetGroupKey(string property)
        {
            // Builds the expression c => c.<property>; for CampusName this gives c =>
            // c.CampusName. Expression.Property throws ArgumentException when the type has no such
            // property, and Expression.Lambda throws when that property is not a string.
            ParameterExpression param = Expression.Parameter(typeof(StudentStatusReportDetailModel));
            return Expression.Lambda<Func<StudentStatusReportDetailModel, string>>(Expression.Property(param, property), param);
        }

        private void HandleGroupByChange(string value)
        {
            // A null value, such as the one sent when the combo box is cleared, leaves the
            // grouping, the label and the chart data unchanged.
            if (value == null)
            {
                return;
            }

            secondaryChartGroupBy = value;

            // The label is looked up by Code among the options; for example, CampusName yields the
            // localized campus label shown after the chart title prefix.
            secondaryChartGroupByName = secondaryChartGroupByOptions?.FirstOrDefault(w => w.Code == value)?.Name;

            // The summary is rebuilt as new objects, so a slice exploded by an earlier click is
            // not carried over. The grid and ClickedDataItem keep showing the previously clicked
            // rows until the next click.
            SecondaryEnrollmentChartData = BuildSecondaryReportData();
        }

        /// <summary>
        ///     Handles the click event for a chart series.
        /// </summary>
        /// <param name="args">The chart series click event arguments.</param>
        private void OnSeriesClick(ChartSeriesClickEventArgs args, string chartName)
        {
            // Nothing in this component clears the flag once it is set, so the grid stays visible
            // for the life of the page.
            _showStudentDataGrid = true;

            // Explode is cleared in both summaries, so at most one slice across the two pies is
            // pulled out after this click. FilteredStudentData is then reset, which leaves the
            // grid empty if chartName matches neither branch.
            SecondaryEnrollmentChartData.ForEach(a => a.Explode = false);
            StudentStatusReportSummaryData.ForEach(a => a.Explode = false);

            FilteredStudentData = new List<StudentStatusReportDetailModel>();

            if (chartName == "status")
            {
                // The clicked data item is cast back to the summary type; its StatusName is the
                // status to match against the student rows.
                StudentStatusReportSummaryModel? item = args.DataItem as StudentStatusReportSummaryModel;

                ClickedDataItem = item;
                // Rows are matched by exact, case-sensitive string equality and sorted by
                // FullName; clicking Active, for example, selects every row whose StatusName is
                // Active.
                FilteredStudentData = StudentData.Where(w => w.StatusName == item.StatusName).OrderBy(o => o.FullName).ToList();
                // The entry with the same StatusName in the status summary is marked, so the
                // status pie draws that slice pulled out on the next render.
                StudentStatusReportSummaryData.Find(w => w.StatusName == item.StatusName).Explode = true;
            }

            if (chartName == "secondary")
            {
                StudentStatusReportSummaryModel? item = args.DataItem as StudentStatusReportSummaryModel;
                ClickedDataItem = item;

                // The secondary branch resolves the grouping property by name through reflection,
                // because the grouping can change at run time; the slice's StatusName holds the
                // group value.
                var type = typeof(StudentStatusReportDetailModel);

                List<Predicate<StudentStatusReportDetailModel>> andCriteria = new List<Predicate<StudentStatusReportDetailModel>>();

                string? fieldValue = item.StatusName;

                PropertyInfo? property = type.GetProperty(secondaryChartGroupBy);

                // Both sides of the comparison go through Cast with the property's type. For the
                // string properties used here, Cast returns the string unchanged and turns a null
                // side into the type default, so rows with a null value match a slice whose group
                // value is null. The dynamic == then compares the string contents.
                andCriteria.Add(c => Cast(property.GetValue(c), property.PropertyType) == Cast(fieldValue, property.PropertyType));

                // The criteria list holds one predicate. Wrapping it in an expression lets it pass
                // to Queryable.Where over the in-memory query, which compiles the expression and
                // runs it on each row.
                Expression<Func<StudentStatusReportDetailModel, bool>> predicateAll = c => andCriteria.All(pred => pred(c));

                // Matching rows are sorted by FullName, as in the status branch, and the secondary
                // summary entry with the same value is then marked as exploded.
                FilteredStudentData = StudentData.AsQueryable().Where(predicateAll).OrderBy(o => o.FullName).ToList();
                SecondaryEnrollmentChartData.Find(w => w.StatusName == item.StatusName).Explode = true;
            }
        }

        /// <summary>
        /// Converts source to dest through Convert.ChangeType, using the underlying type when dest
        /// is nullable, so source 5 with dest int? gives int 5. A null source returns the default
        /// for dest instead. Convert.ChangeType throws when no conversion exists. The dynamic
        /// result makes the caller's == bind at run time to both values' runtime types.
        /// </summary>
        public static dynamic Cast(dynamic source, Type dest)
        {
            if (source == null)
            {
                source = GetDefaultValue(dest);
                return source;
            }

            Type underlyingType = Nullable.GetUnderlyingType(dest) ?? dest;

            return Convert.ChangeType(source, underlyingType);
        }

        /// <summary>
        /// Activator.CreateInstance on a value type returns its zero value, for example 0 for int
        /// or false for bool. For a Nullable type it returns null, and any reference type also
        /// yields null.
        /// </summary>
        public static object GetDefaultValue(Type t)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        private void HandleDetailItemEditClick(StudentStatusReportDetailModel item)
        {
            // Navigates to the student summary route for the clicked row's StudentId.
            navigationManager.NavigateTo($"/students/{item.StudentId}/summary");
        }

        #region Demo Chart Data Generation

        /// <summary>
        ///     Generates demo retention rates by year for the retention chart
        /// </summary>
        /// <returns>A task representing the asynchronous operation, containing the retention data model</returns>
        private async Task<ChartDataModel> GetRetentionData()
        {
            // The one-millisecond delay makes this method complete asynchronously. The returned
            // model is built entirely from constants, as in the other demo generators.
            await Task.Delay(1);

            return new ChartDataModel
                                        {
                                            Level1Data = new List<Level1Model>
                                                             {
                                                                 new Level1Model
                                                                     {
                                                                         // There are three series of yearly percentages, for
                                                                         // retention into the second, third and fourth years.
                                                                         // Year Names match across the series, so the points
                                                                         // line up on the same categories.
                                                                         Name = "% Retained 1st - 2nd",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "2015", Value = 90.4m },
                                                                                              new Level2Model { Name = "2016", Value = 91.2m },
                                                                                              new Level2Model { Name = "2017", Value = 91.6m },
                                                                                              new Level2Model { Name = "2018", Value = 91.3m },
                                                                                              new Level2Model { Name = "2019", Value = 88.1m },
                                                                                              new Level2Model { Name = "2020", Value = 89.8m },
                                                                                              new Level2Model { Name = "2021", Value = 90.1m }
                                                                                          }
                                                                     },
                                                                 new Level1Model
                                                                     {
                                                                         Name = "% Retained 1st - 3rd",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "2015", Value = 84.5m },
                                                                                              new Level2Model { Name = "2016", Value = 85.6m },
                                                                                              new Level2Model { Name = "2017", Value = 84.3m },
                                                                                              new Level2Model { Name = "2018", Value = 83.2m },
                                                                                              new Level2Model { Name = "2019", Value = 81.3m },
                                                                                              new Level2Model { Name = "2020", Value = 82.6m },
                                                                                              new Level2Model { Name = "2021", Value = 85.6m }
                                                                                          }
                                                                     },
                                                                 new Level1Model
                                                                     {
                                                                         Name = "% Retained 1st - 4th",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "2015", Value = 82.3m },
                                                                                              new Level2Model { Name = "2016", Value = 83.1m },
                                                                                              new Level2Model { Name = "2017", Value = 83.2m },
                                                                                              new Level2Model { Name = "2018", Value = 81.6m },
                                                                                              new Level2Model { Name = "2019", Value = 79.5m },
                                                                                              new Level2Model { Name = "2020", Value = 80.5m },
                                                                                              new Level2Model { Name = "2021", Value = 82.9m }
                                                                                          }
                                                                     }
                                                             }
                                        };
        }

        /// <summary>
        ///     Generates demo applied, admitted and enrolled counts by year for the admissions chart
        /// </summary>
        /// <returns>A task representing the asynchronous operation, containing the admissions data model</returns>
        private async Task<ChartDataModel> GetAdmissionsData()
        {
            await Task.Delay(1);

            return new ChartDataModel
                                        {
                                            Level1Data = new List<Level1Model>
                                                             {
                                                                 new Level1Model
                                                                     {
                                                                         // Applied, admitted and enrolled counts for the same
                                                                         // seven years; the integer literals convert to the
                                                                         // decimal Value, and the shared year Names group the
                                                                         // three columns per year.
                                                                         Name = "Applied",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "2015", Value = 7800 },
                                                                                              new Level2Model { Name = "2016", Value = 8800 },
                                                                                              new Level2Model { Name = "2017", Value = 9632 },
                                                                                              new Level2Model { Name = "2018", Value = 10208 },
                                                                                              new Level2Model { Name = "2019", Value = 10356 },
                                                                                              new Level2Model { Name = "2020", Value = 8420 },
                                                                                              new Level2Model { Name = "2021", Value = 10356 }
                                                                                          }
                                                                     },
                                                                 new Level1Model
                                                                     {
                                                                         Name = "Admitted",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "2015", Value = 1928 },
                                                                                              new Level2Model { Name = "2016", Value = 2168 },
                                                                                              new Level2Model { Name = "2017", Value = 2370 },
                                                                                              new Level2Model { Name = "2018", Value = 2491 },
                                                                                              new Level2Model { Name = "2019", Value = 2536 },
                                                                                              new Level2Model { Name = "2020", Value = 2057 },
                                                                                              new Level2Model { Name = "2021", Value = 2505 }
                                                                                          }
                                                                     },
                                                                 new Level1Model
                                                                     {
                                                                         Name = "Enrolled",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "2015", Value = 567 },
                                                                                              new Level2Model { Name = "2016", Value = 638 },
                                                                                              new Level2Model { Name = "2017", Value = 697 },
                                                                                              new Level2Model { Name = "2018", Value = 733 },
                                                                                              new Level2Model { Name = "2019", Value = 746 },
                                                                                              new Level2Model { Name = "2020", Value = 605 },
                                                                                              new Level2Model { Name = "2021", Value = 737 }
                                                                                          }
                                                                     }
                                                             }
                                        };
        }

        /// <summary>
        ///     Generates demo enrollment by college and level data for the academic distribution chart
        /// </summary>
        /// <returns>A task representing the asynchronous operation, containing the enrollment data model</returns>
        private async Task<ChartDataModel> GetEnrollData()
        {
            await Task.Delay(1);

            return new ChartDataModel
                                        {
                                            Level1Data = new List<Level1Model>
                                                             {
                                                                 new Level1Model
                                                                     {
                                                                         // Three colleges with six levels each. The level
                                                                         // Names match across colleges, so each stacked
                                                                         // column adds the three colleges' counts for one
                                                                         // level.
                                                                         Name = "College of Arts and Sciences",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "Freshman", Value = 413 },
                                                                                              new Level2Model { Name = "Sophomore", Value = 368 },
                                                                                              new Level2Model { Name = "Junior", Value = 280 },
                                                                                              new Level2Model { Name = "Senior", Value = 250 },
                                                                                              new Level2Model { Name = "Graduate", Value = 103 },
                                                                                              new Level2Model { Name = "Non-Degree", Value = 59 }
                                                                                          }
                                                                     },
                                                                 new Level1Model
                                                                     {
                                                                         Name = "College of Engineering",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "Freshman", Value = 248 },
                                                                                              new Level2Model { Name = "Sophomore", Value = 221 },
                                                                                              new Level2Model { Name = "Junior", Value = 168 },
                                                                                              new Level2Model { Name = "Senior", Value = 150 },
                                                                                              new Level2Model { Name = "Graduate", Value = 62 },
                                                                                              new Level2Model { Name = "Non-Degree", Value = 35 }
                                                                                          }
                                                                     },
                                                                 new Level1Model
                                                                     {
                                                                         Name = "College of Law",
                                                                         Level2Data = new List<Level2Model>
                                                                                          {
                                                                                              new Level2Model { Name = "Freshman", Value = 165 },
                                                                                              new Level2Model { Name = "Sophomore", Value = 147 },
                                                                                              new Level2Model { Name = "Junior", Value = 112 },
                                                                                              new Level2Model { Name = "Senior", Value = 100 },
                                                                                              new Level2Model { Name = "Graduate", Value = 41 },
                                                                                              new Level2Model { Name = "Non-Degree", Value = 24 }
                                                                                          }
                                                                     }
                                                             }
                                        };
        }

        /// <summary>
        ///     Generates demo enrollment by year and campus data for the summary panel chart
        /// </summary>
        /// <returns>A task representing the asynchronous operation, containing the enrollment data model</returns>
        private async Task<EnrollmentByYearModel> GetData()
        {
            await Task.Delay(1);

            return new EnrollmentByYearModel
                                               {
                                                   Campuses = new List<CampusEnrollment>
                                                                  {
                                                                      new CampusEnrollment
                                                                          {
                                                                              // The Total entry lists per-year sums of the other
                                                                              // two campuses, for example 2200 + 350 = 2550 and
                                                                              // 2589 + 358 = 2947. Changing a campus value without
                                                                              // also changing Total makes the lines disagree.
                                                                              Name = "Main campus",
                                                                              Years = new List<YearEnrollment>
                                                                                          {
                                                                                              new YearEnrollment { Name = "2015", Value = 1950 },
                                                                                              new YearEnrollment { Name = "2016", Value = 2200 },
                                                                                              new YearEnrollment { Name = "2017", Value = 2408 },
                                                                                              new YearEnrollment { Name = "2018", Value = 2552 },
                                                                                              new YearEnrollment { Name = "2019", Value = 2589 },
                                                                                              new YearEnrollment { Name = "2020", Value = 2105 },
                                                                                              new YearEnrollment { Name = "2021", Value = 2589 }
                                                                                          }
                                                                          },
                                                                      new CampusEnrollment
                                                                          {
                                                                              Name = "South campus",
                                                                              Years = new List<YearEnrollment>
                                                                                          {
                                                                                              new YearEnrollment { Name = "2015", Value = 318 },
                                                                                              new YearEnrollment { Name = "2016", Value = 350 },
                                                                                              new YearEnrollment { Name = "2017", Value = 380 },
                                                                                              new YearEnrollment { Name = "2018", Value = 379 },
                                                                                              new YearEnrollment { Name = "2019", Value = 395 },
                                                                                              new YearEnrollment { Name = "2020", Value = 315 },
                                                                                              new YearEnrollment { Name = "2021", Value = 358 }
                                                                                          }
                                                                          },
                                                                      new CampusEnrollment
                                                                          {
                                                                              Name = "Total",
                                                                              Years = new List<YearEnrollment>
                                                                                          {
                                                                                              new YearEnrollment { Name = "2015", Value = 2268 },
                                                                                              new YearEnrollment { Name = "2016", Value = 2550 },
                                                                                              new YearEnrollment { Name = "2017", Value = 2788 },
                                                                                              new YearEnrollment { Name = "2018", Value = 2931 },
                                                                                              new YearEnrollment { Name = "2019", Value = 2984 },
                                                                                              new YearEnrollment { Name = "2020", Value = 2420 },
                                                                                              new YearEnrollment { Name = "2021", Value = 2947 }
                                                                                          }
                                                                          }
                                                                  }
                                               };
        }

        /// <summary>
        ///     Generates demo heatmap data for classroom utilization over 12 weeks (7 days per week)
        /// </summary>
        /// <returns>A task representing the asynchronous operation, containing a list of heatmap data points</returns>
        private async Task<List<HeatmapData>> GetHeatMapData()
        {
            await Task.Delay(1);

            List<HeatmapData> result = new List<HeatmapData>
                                           {
                                               new HeatmapData
                                                   {
                                                       // These are twelve weeks of seven raw values, with
                                                       // each Week number kept contiguous. Week 1 lists its
                                                       // days from Sun back to Mon, which has no effect
                                                       // because the chart places points by Day.
                                                       Week = "1", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Thu", Value = 14
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Mon", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Mon", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Wed", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Thu", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Fri", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Sat", Value = 3
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Mon", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Tue", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Wed", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Thu", Value = 11
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Fri", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Sat", Value = 1
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Mon", Value = 11
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Wed", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Thu", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Fri", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Sat", Value = 3
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Mon", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Tue", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Wed", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Thu", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Fri", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Sat", Value = 2
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Mon", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Thu", Value = 14
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Sat", Value = 2
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Mon", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Wed", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Thu", Value = 2
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Fri", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Mon", Value = 11
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Thu", Value = 14
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Mon", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Thu", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Fri", Value = 1
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Mon", Value = 3
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Wed", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Thu", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Fri", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Sat", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Mon", Value = 1
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Thu", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Mon", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Thu", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Sun", Value = 0
                                                   }
                                           };

            // lastWeek starts empty, so the very first record counts as a new week.
            string lastWeek = string.Empty;
            // Computes this week's Monday. DayOfWeek runs from 0 for Sunday to 6 for Saturday, so
            // on a Thursday the offset is -4 + 1 = -3 days, and on a Sunday it is +1, the
            // following Monday. The time of day is kept but never displayed.
            DateTime newWeekDate = DateTime.Now.AddDays((int)DateTime.Now.DayOfWeek * -1 + 1);
            List<HeatmapData> weeksFormated = new List<HeatmapData>();

            foreach (HeatmapData heat in result)
            {
                // Steps back seven days whenever Week changes, including before the first record.
                // Week 1 is therefore labeled one week before this week's Monday and week 12
                // twelve weeks before, so labels run from newest to oldest as week numbers rise. A
                // week number that reappeared later would get a second label.
                if (lastWeek != heat.Week)
                {
                    newWeekDate = newWeekDate.AddDays(-7);
                }

                lastWeek = heat.Week;

                // The label is the Monday formatted as month and day, with the separator taken
                // from the current culture. Raw values are multiplied by seven, so 14 becomes 98
                // and 0 stays 0.
                weeksFormated.Add(new HeatmapData
                                      {
                                          Day = heat.Day,
                                          Week = newWeekDate.ToString("MM/dd"),
                                          Value = heat.Value * 7
                                      });
            }

            return weeksFormated;
        }

        /// <summary>
        ///     Generates 24 weeks of heatmap data for classroom utilization by running the 12-week sample twice with different scaling
        /// </summary>
        /// <returns>A task representing the asynchronous operation, containing a list of heatmap data points</returns>
        private async Task<List<HeatmapData>> GetHeatMapDataFull()
        {
            await Task.Delay(1);

            List<HeatmapData> result = new List<HeatmapData>
                                           {
                                               new HeatmapData
                                                   {
                                                       // This is the same twelve-week sample as in
                                                       // GetHeatMapData; it is walked twice below to
                                                       // produce 24 weeks of points.
                                                       Week = "1", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Thu", Value = 14
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "1", Day = "Mon", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Mon", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Wed", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Thu", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Fri", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Sat", Value = 3
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "2", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Mon", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Tue", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Wed", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Thu", Value = 11
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Fri", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Sat", Value = 1
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "3", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Mon", Value = 11
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Wed", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Thu", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Fri", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Sat", Value = 3
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "4", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Mon", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Tue", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Wed", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Thu", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Fri", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Sat", Value = 2
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "5", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Mon", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Thu", Value = 14
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Sat", Value = 2
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "6", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Mon", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Wed", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Thu", Value = 2
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Fri", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "7", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Mon", Value = 11
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Thu", Value = 14
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "8", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Mon", Value = 5
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Thu", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Fri", Value = 1
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "9", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Mon", Value = 3
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Tue", Value = 6
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Wed", Value = 9
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Thu", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Fri", Value = 12
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Sat", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "10", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Mon", Value = 1
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Thu", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "11", Day = "Sun", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Mon", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Tue", Value = 4
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Wed", Value = 7
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Thu", Value = 8
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Fri", Value = 10
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Sat", Value = 0
                                                   },
                                               new HeatmapData
                                                   {
                                                       Week = "12", Day = "Sun", Value = 0
                                                   }
                                               
                                           };

            // The same Monday anchor is computed as in GetHeatMapData, and both passes below share
            // it, so the second pass continues further back in time.
            string lastWeek = string.Empty;
            DateTime newWeekDate = DateTime.Now.AddDays((int)DateTime.Now.DayOfWeek * -1 + 1);
            List<HeatmapData> weeksFormated = new List<HeatmapData>();

            #region Populate list

            // The first pass matches GetHeatMapData, covering the 12 most recent weeks with values
            // multiplied by seven.
            foreach (HeatmapData heat in result)
            {
                if (lastWeek != heat.Week)
                {
                    newWeekDate = newWeekDate.AddDays(-7);
                }

                lastWeek = heat.Week;

                weeksFormated.Add(new HeatmapData
                                      {
                                          Day = heat.Day,
                                          Week = newWeekDate.ToString("MM/dd"),
                                          Value = heat.Value * 7
                                      });
            }

            // In the second pass, lastWeek is 12 from the first pass, so the first record of week
            // 1 differs and steps the date back again. This pass is labeled 13 to 24 weeks before
            // this week's Monday, giving 24 distinct week labels and 168 points in all.
            foreach (HeatmapData heat in result)
            {
                if (lastWeek != heat.Week)
                {
                    newWeekDate = newWeekDate.AddDays(-7);
                }

                lastWeek = heat.Week;

                // Nonzero raw values become (value + 2) × 6, so 14 gives 96, 10 gives 72 and 1
                // gives 18, while zero stays zero. The older half therefore has a different spread
                // than the newer half.
                weeksFormated.Add(new HeatmapData
                                      {
                                          Day = heat.Day,
                                          Week = newWeekDate.ToString("MM/dd"),
                                          Value = heat.Value != 0 ? ((heat.Value + 2) * 6) : 0
                                      });
            }
            #endregion
            
            return weeksFormated;
        }

        #endregion Demo Chart Data Generation

        /// <summary>
        ///     Navigates to the report selection page for the selected report
        /// </summary>
        /// <param name="reportId">The database id of the custom report to display</param>
        private void HandleReportFullScreenClick(int reportId)
        {
            // The report is looked up again by Id among the home-page reports. An Id that is not
            // in reportsData leaves the page where it is.
            ReportDefinitionModel? reportData = reportsData.FirstOrDefault(w => w.Id == reportId);

            if (reportData == null)
            {
                return;
            }

            // Every occurrence of custom/ is removed from ReportPath, and the URL-encoded title is
            // appended as the last segment. For example, path custom/Students/Active with title
            // Active Students gives
            // /studentreports/reportselection/Students/Active/Active+Students, because
            // HttpUtility.UrlEncode writes spaces as plus signs.
            string navigateTo = "/studentreports/reportselection/" + reportData.ReportPath.Replace("custom/", "") + "/" + HttpUtility.UrlEncode(reportData.ReportTitle);

            navigationManager.NavigateTo(navigateTo);
        }

        /// <summary>
        ///     Extracts the module name from a report path by splitting on the forward slash and taking the second segment
        /// </summary>
        /// <param name="item">The report definition to extract the module name from</param>
        /// <returns>The module name string (e.g., "Students" from "/Students/ReportName.trdp")</returns>
        private string GetModuleName(ReportDefinitionModel item)
        {
            // With a leading slash, index 0 holds an empty string, so index 1 is the first folder.
            // A path with fewer than two slashes throws IndexOutOfRangeException.
            return item.ReportPath.Split("/")[1];
        }

        /// <summary>
        ///     Extracts the report name from a report path by splitting on the forward slash and taking the third segment
        /// </summary>
        /// <param name="item">The report definition to extract the report name from</param>
        /// <returns>The report name string (e.g., "ActiveStudents" from "/Students/ActiveStudents.trdp")</returns>
        private string GetReportName(ReportDefinitionModel item)
        {
            // Index 2 is the segment after the second slash, kept whole including any file
            // extension; a path with fewer than two slashes throws IndexOutOfRangeException.
            return item.ReportPath.Split("/")[2];
        }

        #endregion Private Methods

        /// <summary>
        /// Summary row bound to both pies. It holds the count of student rows for one group value,
        /// the value itself, and whether its slice is drawn pulled out.
        /// </summary>
        private class StudentStatusReportSummaryModel
        {
            /// <summary>
            /// Number of StudentData rows in the group; the pie sizes each slice by this value
            /// through the StatusCount field name.
            /// </summary>
            public int StatusCount { get; set; }

            /// <summary>
            /// Holds the status for the status pie, or the value of the grouping property for the
            /// secondary pie. It serves as the slice's category label and as the value
            /// OnSeriesClick filters by.
            /// </summary>
            public string? StatusName { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether to explode.
            /// </summary>
            public bool Explode { get; set; }
        }

        #region Demo Data Models

        /// <summary>
        ///     Represents a single cell in the classroom utilization heatmap
        /// </summary>
        public class HeatmapData
        {
            /// <summary>
            ///     Gets or sets the week number or formatted date string
            /// </summary>
            public string Week { get; set; }

            /// <summary>
            ///     Gets or sets the day of the week abbreviation (e.g., "Mon", "Tue")
            /// </summary>
            public string Day { get; set; }

            /// <summary>
            ///     Gets or sets the utilization percentage value for the day
            /// </summary>
            public int Value { get; set; }
        }

        /// <summary>
        ///     Contains enrollment totals grouped by campus and academic year for the demo line chart
        /// </summary>
        private class EnrollmentByYearModel
        {
            /// <summary>
            ///     Gets or sets the list of campuses and their per-year enrollment values
            /// </summary>
            public List<CampusEnrollment> Campuses { get; set; } = new();
        }

        /// <summary>
        ///     Represents enrollment data for a single campus across multiple academic years
        /// </summary>
        private class CampusEnrollment
        {
            /// <summary>
            ///     Gets or sets the campus name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            ///     Gets or sets the list of year-by-year enrollment values for this campus
            /// </summary>
            public List<YearEnrollment> Years { get; set; } = new();
        }

        /// <summary>
        ///     Represents a single year data point with a name label and numeric enrollment value
        /// </summary>
        private class YearEnrollment
        {
            /// <summary>
            ///     Gets or sets the year label used in chart series binding
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            ///     Gets or sets the enrollment count for this year data point
            /// </summary>
            public int Value { get; set; }
        }

        /// <summary>
        /// Represents data for a chart.
        /// </summary>
        private class ChartDataModel
        {
            /// <summary>
            ///     Gets or sets the collection of first-level data items for the chart
            /// </summary>
            public List<Level1Model> Level1Data { get; set; }
        }

        /// <summary>
        /// Represents a level 1 model for a chart.
        /// </summary>
        private class Level1Model
        {
            /// <summary>
            /// Gets or sets the name of the item.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the second level data models.
            /// </summary>
            public List<Level2Model> Level2Data { get; set; }
        }

        /// <summary>
        /// Represents a Level 2 model for a chart.
        /// </summary>
        private class Level2Model
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            public decimal Value { get; set; }
        }

        #endregion Demo Data Models
    }
}
