/*
 * Renders a page of two pie charts about currently enrolled students, inside an AuthorizeView. One
 * chart shows the status summary returned by the students service. The other groups the cached
 * student detail rows by a property picked in a combo box. Clicking a slice in either chart
 * explodes that slice, filters the cached rows to the matching students and shows them in a
 * pageable, exportable grid. The grid's name buttons open that student's summary page. StudentData
 * is loaded lazily, once it holds rows, and is shared by the secondary grouping and the click
 * filter.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.Academics.Components
{
  using WelreVio.Sis.WebApp.Shared;
  using WelreVio.Sis.WebApp.Shared.Models;
  using WelreVio.Sis.WebApp.Shared.Models.Academics;
  using WelreVio.Sis.WebApp.Shared.Services.Admissions;
  using WelreVio.Sis.WebApp.Shared.Services.Academics;
  using Microsoft.AspNetCore.Components;
  using Microsoft.AspNetCore.Components.Authorization;
  using Microsoft.AspNetCore.Components.Rendering;
  using Microsoft.AspNetCore.Components.Web;
  using Microsoft.Extensions.Localization;
  using Microsoft.JSInterop;
  using System.Collections.Generic;
  using System;
  using System.Linq;
  using System.Threading.Tasks;
  using Telerik.Blazor;
  using Telerik.Blazor.Components;
  using Telerik.DataSource;
  using Telerik.DataSource.Extensions;
  using System.Linq.Expressions;

  /// <summary>
  /// The component is routable at this path. Its markup is produced by hand in BuildRenderTree and
  /// the Render* helpers rather than from a .razor template.
  /// </summary>
  [Route("/academics/summary")]

  public class AcademicsSummary : ComponentBase
  {
    [Inject] private Microsoft.JSInterop.IJSRuntime JSRuntime { get; set; }
    [Inject] IApplicantsService _applicantService { get; set; }
    [Inject] IStudentsService _studentService { get; set; }
    /// <summary>
    /// Every visible caption, chart title and column title is looked up through this localizer.
    /// </summary>
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Cache of detail rows shared by every data-building method. An empty list means "not loaded".
    /// If the service returns no rows, the list stays empty and the next caller fetches again.
    /// </summary>
    private List<StudentStatusReportDetailModel> StudentData { get; set; } = new List<StudentStatusReportDetailModel>();
    /// <summary>
    /// The grid's data source. It is replaced, never appended to, on every slice click.
    /// </summary>
    private List<StudentStatusReportDetailModel> FilteredStudentData { get; set; } = new List<StudentStatusReportDetailModel>();
    /// <summary>
    /// Status chart data from the service summary. OnSeriesClick mutates the Explode flags on these
    /// items in place.
    /// </summary>
    private List<StudentStatusReportSummaryModel> StudentStatusReportSummaryData { get; set; } = new List<StudentStatusReportSummaryModel>();
    /// <summary>
    /// Rebuilt from StudentData each time the group-by property changes. Its Explode flags are also
    /// mutated by OnSeriesClick.
    /// </summary>
    private List<StudentStatusReportSummaryModel> SecondaryEnrollmentChartData { get; set; } = new List<StudentStatusReportSummaryModel>();
    /// <summary>
    /// The slice last clicked in either chart. Its StatusName appears in the grid header. For the
    /// secondary chart that name is a group value, such as a campus, not a status.
    /// </summary>
    private StudentStatusReportSummaryModel ClickedDataItem { get; set; } = new StudentStatusReportSummaryModel();
    /// <summary>
    /// Property name on StudentStatusReportDetailModel. It is read both by GetGroupKey and by
    /// reflection in OnSeriesClick, so it must name an existing string property. It should equal
    /// one of the option Codes.
    /// </summary>
    private string secondaryChartGroupBy { get; set; } = "StartTermName";
    /// <summary>
    /// Appended to the secondary chart title. It starts as fixed text until HandleGroupByChange
    /// replaces it with the localized option name.
    /// </summary>
    private string secondaryChartGroupByName { get; set; } = "Start Term";
    private List<SelectOptionModel> secondaryChartGroupByOptions { get; set; }
    /// <summary>
    /// Only ever set, to true, by OnSeriesClick, so once the grid appears it stays for the life of
    /// the component.
    /// </summary>
    private bool _showStudentDataGrid { get; set; }

    [Inject] NavigationManager navigationManager { get; set; }

    /// <summary>
    /// The status and charts render only as AuthorizeView's authorized content. The style block is
    /// added after the AuthorizeView as a sibling, so it is emitted whatever the authorization
    /// outcome.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<AuthorizeView>(0);
      // The authentication state passed in is ignored, and RenderSummary is used as the fragment
      // itself.
      builder.AddAttribute(1, "ChildContent", (RenderFragment<AuthenticationState>)(context => RenderSummary));
      builder.CloseComponent();
      builder.AddMarkupContent(2, "<style>\n    .chart-item {\n        width: 50%;\n        min-width: 500px;\n    }\n\n    @media only screen and (max-width:600px) {\n        .chart-item {\n            min-width: 250px;\n        }\n    }\n\n    .flex-center {\n        display: flex;\n        justify-content: center;\n    }\n</style>");
    }

    /// <summary>
    /// Outer padded card with a localized header whose body is built by RenderSummaryBody. Sequence
    /// numbers inside each lambda start again at 0 because every RenderFragment is diffed as its
    /// own frame range.
    /// </summary>
    private void RenderSummary(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "p-4");
      builder.OpenComponent<TelerikCard>(2);
      builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
      {
        cardBuilder.OpenComponent<CardHeader>(0);
        cardBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
        {
          headerBuilder.OpenElement(0, "span");
          headerBuilder.AddAttribute(1, "class", "h5");
          headerBuilder.AddContent(2, _loc["ACADEMICS_SUMMARY"].Value);
          headerBuilder.CloseElement();
        }));
        cardBuilder.CloseComponent();
        cardBuilder.OpenComponent<CardBody>(2);
        cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)RenderSummaryBody);
        cardBuilder.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// First row is a card deck holding the two chart cards. The second row stays an empty div
    /// until a slice click turns on the student grid. The conditional block has its own fixed
    /// sequence numbers, so toggling it does not shift the frames around it.
    /// </summary>
    private void RenderSummaryBody(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "p-4 row");
      builder.OpenElement(2, "div");
      builder.AddAttribute(3, "class", "k-card-deck");
      builder.OpenComponent<TelerikCard>(4);
      builder.AddAttribute(5, "Width", "90%");
      builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderStatusChartCard);
      builder.CloseComponent();
      builder.OpenComponent<TelerikCard>(7);
      builder.AddAttribute(8, "Width", "90%");
      builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderSecondaryChartCard);
      builder.CloseComponent();
      builder.CloseElement();
      builder.CloseElement();

      builder.OpenElement(10, "div");
      builder.AddAttribute(11, "class", "p-4 row");
      if (_showStudentDataGrid)
      {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "pt-4");
        builder.OpenComponent<TelerikCard>(14);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderStudentGridCard);
        builder.CloseComponent();
        builder.CloseElement();
      }
      builder.CloseElement();
    }

    /// <summary>
    /// Passes "status" as the chart name. OnSeriesClick uses that string to decide which list to
    /// filter and which slice to explode.
    /// </summary>
    private void RenderStatusChartCard(RenderTreeBuilder builder)
    {
      builder.OpenComponent<CardHeader>(0);
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
      {
        headerBuilder.AddContent(0, _loc["STUDENT_STATUS"].Value);
      }));
      builder.CloseComponent();
      builder.OpenComponent<CardBody>(2);
      builder.AddAttribute(3, "ChildContent", (RenderFragment)(bodyBuilder =>
      {
        RenderChart(bodyBuilder, "status", _loc["CURRENTLY_ENROLLED_STUDENTS_BY_STATUS"].Value, StudentStatusReportSummaryData);
      }));
      builder.CloseComponent();
    }

    /// <summary>
    /// The header holds the group-by combo box instead of a title. Value is bound one way.
    /// ValueChanged calls HandleGroupByChange, which updates secondaryChartGroupBy, so the combo
    /// shows the new choice on the next render.
    /// </summary>
    private void RenderSecondaryChartCard(RenderTreeBuilder builder)
    {
      builder.OpenComponent<CardHeader>(0);
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
      {
        headerBuilder.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(0);
        headerBuilder.AddAttribute(1, "Data", secondaryChartGroupByOptions);
        headerBuilder.AddAttribute(2, "TextField", "Name");
        headerBuilder.AddAttribute(3, "ValueField", "Code");
        headerBuilder.AddAttribute(4, "Value", secondaryChartGroupBy);
        headerBuilder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, v => HandleGroupByChange(v)));
        headerBuilder.CloseComponent();
      }));
      builder.CloseComponent();
      builder.OpenComponent<CardBody>(2);
      builder.AddAttribute(3, "ChildContent", (RenderFragment)(bodyBuilder =>
      {
        // The localized prefix and the group name are joined directly, so any space between them
        // must come from the resource string.
        RenderChart(bodyBuilder, "secondary", $"{_loc["CURRENTLY_ENROLLED_STUDENTS_BY"]}{secondaryChartGroupByName}", SecondaryEnrollmentChartData);
      }));
      builder.CloseComponent();
    }

    /// <summary>
    /// Shared pie chart builder for both cards. StatusCount gives each slice its size, StatusName
    /// its legend and label text, and Explode pulls a slice out. chartName is captured in the click
    /// callback so a single handler can serve both charts.
    /// </summary>
    private void RenderChart(RenderTreeBuilder builder, string chartName, string title, List<StudentStatusReportSummaryModel> data)
    {
      builder.OpenComponent<TelerikChart>(0);
      builder.AddAttribute(1, "OnSeriesClick", EventCallback.Factory.Create<ChartSeriesClickEventArgs>(this, args => OnSeriesClick(args, chartName)));
      builder.AddAttribute(2, "ChildContent", (RenderFragment)(chartBuilder =>
      {
        chartBuilder.OpenComponent<ChartTitle>(0);
        chartBuilder.AddAttribute(1, "Text", title);
        chartBuilder.CloseComponent();
        chartBuilder.OpenComponent<ChartLegend>(2);
        chartBuilder.AddAttribute(3, "Position", (ChartLegendPosition?)ChartLegendPosition.Bottom);
        chartBuilder.CloseComponent();
        chartBuilder.OpenComponent<ChartSeriesItems>(4);
        chartBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(seriesItemsBuilder =>
        {
          seriesItemsBuilder.OpenComponent<ChartSeries>(0);
          seriesItemsBuilder.AddAttribute(1, "Type", (ChartSeriesType?)ChartSeriesType.Pie);
          // The list can be passed as IEnumerable<object> through interface covariance, because
          // the summary model is a reference type.
          seriesItemsBuilder.AddAttribute(2, "Data", (IEnumerable<object>)data);
          seriesItemsBuilder.AddAttribute(3, "Field", "StatusCount");
          seriesItemsBuilder.AddAttribute(4, "ExplodeField", "Explode");
          seriesItemsBuilder.AddAttribute(5, "CategoryField", "StatusName");
          seriesItemsBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(seriesBuilder =>
          {
            seriesBuilder.OpenComponent<ChartSeriesLabels>(0);
            seriesBuilder.AddAttribute(1, "Visible", (bool?)true);
            seriesBuilder.CloseComponent();
          }));
          seriesItemsBuilder.CloseComponent();
        }));
        chartBuilder.CloseComponent();
      }));
      builder.CloseComponent();
    }

    /// <summary>
    /// Header reads "Students - &lt;clicked slice name&gt;". The body is the grid built by
    /// RenderStudentGrid.
    /// </summary>
    private void RenderStudentGridCard(RenderTreeBuilder builder)
    {
      builder.OpenComponent<CardHeader>(0);
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
      {
        headerBuilder.OpenElement(0, "span");
        headerBuilder.AddAttribute(1, "class", "h5");
        headerBuilder.AddContent(2, _loc["STUDENTS"].Value);
        headerBuilder.AddContent(3, " - ");
        headerBuilder.AddContent(4, ClickedDataItem.StatusName);
        headerBuilder.CloseElement();
      }));
      builder.CloseComponent();
      builder.OpenComponent<CardBody>(2);
      builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderStudentGrid);
      builder.CloseComponent();
    }

    /// <summary>
    /// Grid bound to FilteredStudentData with paging at 15 rows, sorting, column filter menus,
    /// reordering and single-row selection. Excel export includes all pages, not just the visible
    /// one, and the toolbar search box waits 200 ms after typing before it filters.
    /// </summary>
    private void RenderStudentGrid(RenderTreeBuilder builder)
    {
      builder.OpenComponent<TelerikGrid<StudentStatusReportDetailModel>>(0);
      builder.AddAttribute(1, "Data", FilteredStudentData);
      builder.AddAttribute(2, "Pageable", true);
      builder.AddAttribute(3, "Sortable", true);
      builder.AddAttribute(4, "Resizable", true);
      builder.AddAttribute(5, "FilterMode", GridFilterMode.FilterMenu);
      builder.AddAttribute(6, "Reorderable", true);
      builder.AddAttribute(7, "PageSize", 15);
      builder.AddAttribute(8, "SelectionMode", GridSelectionMode.Single);
      builder.AddAttribute(9, "Navigable", true);
      builder.AddAttribute(10, "GridExport", (RenderFragment)(exportBuilder =>
      {
        exportBuilder.OpenComponent<GridExcelExport>(0);
        exportBuilder.AddAttribute(1, "FileName", "students-export");
        exportBuilder.AddAttribute(2, "AllPages", true);
        exportBuilder.CloseComponent();
      }));
      builder.AddAttribute(11, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
      {
        toolbarBuilder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
        toolbarBuilder.OpenComponent<GridCommandButton>(1);
        toolbarBuilder.AddAttribute(2, "Command", "ExcelExport");
        toolbarBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
          buttonBuilder.OpenElement(0, "i");
          buttonBuilder.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
          buttonBuilder.AddAttribute(2, "style", "color: green;");
          buttonBuilder.AddAttribute(3, "class", "far fa-file-excel");
          buttonBuilder.CloseElement();
        }));
        toolbarBuilder.CloseComponent();
        toolbarBuilder.OpenComponent<GridSearchBox>(4);
        toolbarBuilder.AddAttribute(5, "DebounceDelay", 200);
        toolbarBuilder.CloseComponent();
      }));
      builder.AddAttribute(12, "GridColumns", (RenderFragment)RenderStudentGridColumns);
      builder.CloseComponent();
    }

    /// <summary>
    /// The name column uses a template that renders a link-styled button. The remaining columns
    /// share one plain layout through RenderStudentGridColumn.
    /// </summary>
    private void RenderStudentGridColumns(RenderTreeBuilder builder)
    {
      builder.OpenComponent<GridColumn>(0);
      builder.AddAttribute(1, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
      builder.AddAttribute(2, "Field", "FullName");
      builder.AddAttribute(3, "Title", _loc["NAME"].Value);
      builder.AddAttribute(4, "Template", (RenderFragment<object>)(studentcontext => templateBuilder =>
      {
        // The grid passes each row as object, so it is cast back to the detail model to reach
        // FullName and StudentId.
        StudentStatusReportDetailModel item = studentcontext as StudentStatusReportDetailModel;
        templateBuilder.OpenElement(0, "button");
        templateBuilder.AddAttribute(1, "class", "btn-link");
        templateBuilder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
        templateBuilder.AddContent(3, item.FullName);
        templateBuilder.CloseElement();
      }));
      builder.CloseComponent();

      // The identifier column gets a free-text filter menu. The other columns get checkbox lists
      // of their distinct values.
      RenderStudentGridColumn(builder, FilterMenuType.Menu, "StudentIdentifier", "IDENTIFIER");
      RenderStudentGridColumn(builder, FilterMenuType.CheckBoxList, "StatusName", "STATUS");
      RenderStudentGridColumn(builder, FilterMenuType.CheckBoxList, "EnrollmentLevelName", "ENROLLMENT");
      RenderStudentGridColumn(builder, FilterMenuType.CheckBoxList, "CampusName", "CAMPUS");
      RenderStudentGridColumn(builder, FilterMenuType.CheckBoxList, "StartTermName", "START_TERM");
      RenderStudentGridColumn(builder, FilterMenuType.CheckBoxList, "ProgramName", "PROGRAM");
    }

    /// <summary>
    /// Every call reuses sequence numbers 10 to 13. The renderer matches these sibling columns by
    /// order, as it does for components emitted in a loop. The title is the localized text for
    /// titleKey.
    /// </summary>
    private void RenderStudentGridColumn(RenderTreeBuilder builder, FilterMenuType filterMenuType, string field, string titleKey)
    {
      builder.OpenComponent<GridColumn>(10);
      builder.AddAttribute(11, "FilterMenuType", (FilterMenuType?)filterMenuType);
      builder.AddAttribute(12, "Field", field);
      builder.AddAttribute(13, "Title", _loc[titleKey].Value);
      builder.CloseComponent();
    }

    /// <summary>
    /// The options are filled before the first await, so the combo box has data when the component
    /// first renders. The status chart then comes from the service summary, and the secondary chart
    /// is built from the detail rows, which loads StudentData.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
      secondaryChartGroupByOptions = new List<SelectOptionModel>()
        {
          new SelectOptionModel(){Name = _loc["START_TERM"], Code="StartTermName"},
          new SelectOptionModel(){Name = _loc["STUDENT_ENROLLMENT_LEVEL"], Code="EnrollmentLevelName"},
          new SelectOptionModel(){Name = _loc["PROGRAM"], Code="ProgramName"},
          new SelectOptionModel(){Name = _loc["CAMPUS"], Code="CampusName"},
      };
      // Sorted by localized display name, so the order of the options follows the current
      // culture's text.
      secondaryChartGroupByOptions = secondaryChartGroupByOptions.OrderBy(x => x.Name).ToList();

      StudentStatusReportSummaryData = await _studentService.GetStudentStatusReportSummaryAsync();
      SecondaryEnrollmentChartData = await BuildSecondaryReportData();
    }

    /// <summary>
    /// Loads StudentData if it is empty, then groups the rows by the current group-by property. It
    /// counts each group and orders by count descending, then by name. Example: Fall with 3 rows,
    /// Spring with 3 and Summer with 1 give Fall 3, Spring 3, Summer 1. Rows whose value is null
    /// form one group whose StatusName is null.
    /// </summary>
    private async Task<List<StudentStatusReportSummaryModel>> BuildSecondaryReportData()
    {
      if (StudentData.Count == 0)
      {
        StudentData = await _studentService.GetStudentStatusReportDetailAsync();
      }

      // The key selector is rebuilt and compiled on every call, so it always reflects the current
      // value of secondaryChartGroupBy.
      return StudentData
      .GroupBy(GetGroupKey(secondaryChartGroupBy).Compile())
      .Select(s => new StudentStatusReportSummaryModel
      {
        StatusName = s.Key,
        StatusCount = s.Count()
      })
      .OrderByDescending(o => o.StatusCount)
      .ThenBy(o => o.StatusName)
      .ToList();
    }

    // Method expression to support secondary chart group by selections
    private static Expression<Func<StudentStatusReportDetailModel, string>> GetGroupKey(string property)
    {
      // Builds x => x.<property>. Expression.Property throws if the model has no such property.
      // Expression.Lambda throws if that property is not of type string.
      var parameter = Expression.Parameter(typeof(StudentStatusReportDetailModel));
      return Expression.Lambda<Func<StudentStatusReportDetailModel, string>>(
          Expression.Property(parameter, property),
          parameter
      );
    }

    private async Task HandleGroupByChange(string value)
    {
      // A cleared combo box gives null. The current grouping is kept.
      if (value == null) return;
      // Must be assigned before the rebuild, because BuildSecondaryReportData reads this field.
      secondaryChartGroupBy = value;
      // If no option has this Code, the display name becomes null and the chart title shows only
      // the prefix.
      secondaryChartGroupByName = secondaryChartGroupByOptions.FirstOrDefault(w => w.Code == value)?.Name;
      SecondaryEnrollmentChartData = await BuildSecondaryReportData();
    }

    /// <summary>
    /// Same lazy load and ordering as BuildSecondaryReportData, but always groups by StatusName.
    /// Example: Active with 5 rows and Withdrawn with 2 give Active 5, Withdrawn 2.
    /// </summary>
    private async Task<List<StudentStatusReportSummaryModel>> BuildStudentStatusReportData()
    {
      if (StudentData.Count == 0)
      {
        StudentData = await _studentService.GetStudentStatusReportDetailAsync();
      }

      return StudentData
      .GroupBy(g => g.StatusName)
      .Select(s => new StudentStatusReportSummaryModel
      {
        StatusName = s.Key,
        StatusCount = s.Count()
      })
      .OrderByDescending(o => o.StatusCount)
      .ThenBy(o => o.StatusName)
      .ToList();
    }

    /// <summary>
    /// Shows the grid, makes sure the detail rows are loaded, and clears every exploded slice. It
    /// then filters and explodes according to which chart was clicked. The grid and header refresh
    /// after this handler completes.
    /// </summary>
    private async Task OnSeriesClick(Telerik.Blazor.Components.ChartSeriesClickEventArgs args, string chartName)
    {
      _showStudentDataGrid = true;

      if (StudentData.Count == 0)
      {
        StudentData = await _studentService.GetStudentStatusReportDetailAsync();
      }

      // Both charts are cleared, so at most one slice across the two charts stays exploded after
      // the click.
      SecondaryEnrollmentChartData.ForEach(a => a.Explode = false);
      StudentStatusReportSummaryData.ForEach(a => a.Explode = false);
      FilteredStudentData = new List<StudentStatusReportDetailModel>();

      if (chartName == "status")
      {
        // DataItem is the summary row bound to the clicked slice.
        var item = args.DataItem as StudentStatusReportSummaryModel;
        ClickedDataItem = item;
        FilteredStudentData = StudentData.Where(w => w.StatusName == item.StatusName).OrderBy(o => o.FullName).ToList();

        // The item is looked up by name in this chart's own list and flagged there, which is the
        // list the chart is bound to.
        StudentStatusReportSummaryModel model = StudentStatusReportSummaryData.Find(w => w.StatusName == item.StatusName);
        model.Explode = true;
      }

      if (chartName == "secondary")
      {
        var item = args.DataItem as StudentStatusReportSummaryModel;
        ClickedDataItem = item;

        // pi holds the detail model Type, and type holds the PropertyInfo for the current group-by
        // property.
        System.Type pi = typeof(StudentStatusReportDetailModel); // get type
        System.Reflection.PropertyInfo type = pi.GetProperty(secondaryChartGroupBy);

        var andCriteria = new List<System.Predicate<StudentStatusReportDetailModel>>();
        string fieldValue = item.StatusName;

        // Both the row's value and the slice label are passed through Cast to the property's type
        // before the dynamic == comparison. For a string property this is value equality. A row
        // with a null value matches a slice whose label is null, because both sides become null.
        andCriteria.Add(c => Cast(type.GetValue(c), type.PropertyType) == Cast(fieldValue, type.PropertyType));

        // The predicate list is wrapped in a single expression. AsQueryable over the in-memory
        // list compiles it and runs it against each row.
        System.Linq.Expressions.Expression<Func<StudentStatusReportDetailModel, bool>> expression = x => andCriteria.All(pred => pred(x));

        FilteredStudentData = StudentData.AsQueryable().Where(expression).OrderBy(o => o.FullName).ToList();

        StudentStatusReportSummaryModel model = SecondaryEnrollmentChartData.Find(w => w.StatusName == item.StatusName);
        model.Explode = true;
      }
    }

    /// <summary>
    /// A null source gives the default value of dest. Otherwise the value is converted to dest, or
    /// to T when dest is Nullable&lt;T&gt;. Example: "5" with int? yields the int 5.
    /// </summary>
    public static dynamic Cast(dynamic source, Type dest) => source == null
      ? GetDefaultValue(dest)
      : Convert.ChangeType(source, Nullable.GetUnderlyingType(dest) ?? dest);

    /// <summary>
    /// Value types get their zero default from Activator.CreateInstance. Reference types get null.
    /// </summary>
    public static object GetDefaultValue(Type t)
    {
      if (t.IsValueType) return Activator.CreateInstance(t);

      return null;
    }


    /// <summary>
    /// Opens the clicked student's summary page. The two false arguments keep navigation
    /// client-side and add a history entry rather than replacing the current one.
    /// </summary>
    void HandleDetailItemEditClick(StudentStatusReportDetailModel item)
    {
      navigationManager.NavigateTo($"/students/{item.StudentId}/summary", false, false);
    }
  }
}
#pragma warning restore 1591
