/*
 * A routable Blazor page that lists student registration detail rows for a chosen term, course, or
 * both, in a Telerik grid with search, grouping, column filters and Excel export. The render tree
 * is built by hand: a card header hosts a tools component and the card body holds a term combo box
 * and a course combo box above the grid. Initialization first loads campus, catalog, status,
 * program and advisor lists in parallel. It then takes the selection from the courseId and
 * catalogId query values, or else from the route TermId or the user's stored Term preference, and
 * RefreshList fetches the rows. Changing either combo box clears the rows and fetches again, and
 * the filter columns rewrite each column's filter descriptors as an OR of equality tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Sis.Academics.Components.Registration
{
    /// <summary>
    /// The int constraint means a path whose last segment is not an integer does not match this
    /// page.
    /// </summary>
    [Route("/academics/scheduling/details/{TermId:int}")]
    public class TermDetailReport : ComponentBase
    {
        /// <summary>
        /// Supplied by an ancestor; only used to report a filter menu that has no field name.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IAdvisorsService _advisorService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private ITermsService _termService { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Parameter] public int TermId { get; set; }
        /// <summary>
        /// Replaced as a whole by RefreshList and the combo box handlers, and bound straight to the
        /// grid.
        /// </summary>
        List<TermRegistrationStudentDetailModel> Data { get; set; } = new List<TermRegistrationStudentDetailModel>();
        private bool pageable { get; set; }
        private int pageSize { get; set; } = 15;
        private List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100 };
        /// <summary>
        /// Either id may be null; RefreshList needs at least one of the two selections to have a
        /// value before it fetches anything.
        /// </summary>
        private int? _selectedTermId { get; set; }
        private int? _selectedCourseId { get; set; }
        /// <summary>
        /// Set only from the query string, and used only to find the catalog whose name becomes the
        /// initial grid filter.
        /// </summary>
        private int? _selectedCatalogId { get; set; }
        /// <summary>
        /// Shared by the grid, which updates it through SelectedItemsChanged, and the header tools
        /// component, which receives it as SelectedItems.
        /// </summary>
        IEnumerable<TermRegistrationStudentDetailModel> gridSelectedItems { get; set; } = new List<TermRegistrationStudentDetailModel>();
        private List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _campuses { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _programs { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _catalogs { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _statuses { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Filled by the reference capture in RenderGrid once the grid has rendered, then passed to
        /// the header tools component.
        /// </summary>
        private TelerikGrid<TermRegistrationStudentDetailModel> _gridRef { get; set; }
        /// <summary>
        /// Reset to 0 at the start of every refresh and set to the row count after a fetch.
        /// </summary>
        private int gridTotalRows { get; set; } = 0;

        /// <summary>
        /// Sequence numbers are constant literals so the renderer can match frames between renders;
        /// the style block is added after the outer div.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCard);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(4, "<style>\n    .course-grid-search {\n        width: 300px !important;\n    }\n</style>");
        }

        /// <summary>
        /// Uses the indexer's string conversion; IStringLocalizer returns the key itself when no
        /// resource is found.
        /// </summary>
        private string Localize(string key) => _loc[key];

        /// <summary>
        /// Each RenderFragment gets its own builder scope, so the sequence numbers start again at 0
        /// here and in the other fragments.
        /// </summary>
        private void RenderCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
            builder.CloseComponent();
            builder.OpenComponent<CardBody>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
            builder.CloseComponent();
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridStudentToolsComponent<TermRegistrationStudentDetailModel>>(0);
            // The header shows the row count from the last refresh and gets the current selection
            // and grid reference.
            builder.AddComponentParameter(1, "Title", Localize("STUDENT_REGISTRATION_DETAIL"));
            builder.AddComponentParameter(2, "TotalRows", gridTotalRows);
            builder.AddComponentParameter(3, "SelectedItems", gridSelectedItems);
            builder.AddComponentParameter(4, "GridRef", _gridRef);
            // Area and ReportName are fixed strings passed to the tools component to identify this
            // report.
            builder.AddComponentParameter(5, "Area", "ReportingToolsRegistration");
            builder.AddComponentParameter(6, "ReportName", "StudentRegistrationDetail");
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the term picker, the course picker and the grid; each picker writes its
        /// selection back through a change handler that refetches rows.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-2");
            builder.OpenComponent<TermOptionalComboBox>(2);
            builder.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, HandleTermDropDownChange));
            builder.AddComponentParameter(4, "Enabled", true);
            builder.AddComponentParameter(5, "Placeholder", Localize("SELECT_A_TERM"));
            builder.AddComponentParameter(6, "Width", "540px");
            // One-way binding: the combo box shows _selectedTermId, and a change only comes back
            // through HandleTermDropDownChange.
            builder.AddComponentParameter(7, "SelectedValue", _selectedTermId);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "pb-2");
            builder.OpenComponent<CourseOptionalComboBox>(10);
            builder.AddComponentParameter(11, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, HandleCourseDropDownChange));
            builder.AddComponentParameter(12, "Enabled", true);
            builder.AddComponentParameter(13, "Placeholder", Localize("SELECT_A_COURSE"));
            builder.AddComponentParameter(14, "Width", "540px");
            builder.AddComponentParameter(15, "SelectedValue", _selectedCourseId);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            // The grid's 100% height depends on this container's height, which is the viewport
            // minus 15rem.
            builder.AddAttribute(17, "style", "width:100%; height: calc(100vh - 15rem);");
            // The region gives RenderGrid its own sequence numbering so its 0-based numbers do not
            // clash with those around it.
            builder.OpenRegion(18);
            RenderGrid(builder);
            builder.CloseRegion();
            builder.CloseElement();
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<TermRegistrationStudentDetailModel>>(0);
            // The full result list goes to the grid, which pages, sorts, groups and searches it in
            // memory.
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Pageable", true);
            builder.AddComponentParameter(3, "Groupable", true);
            builder.AddComponentParameter(4, "Sortable", true);
            builder.AddComponentParameter(5, "Resizable", true);
            builder.AddComponentParameter(6, "Width", "100%");
            builder.AddComponentParameter(7, "Height", "100%");
            builder.AddComponentParameter(8, "ShowColumnMenu", true);
            builder.AddComponentParameter(9, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(10, "Reorderable", true);
            builder.AddComponentParameter(11, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(12, "PageSize", pageSize);
            // Stores the pager's choice so the next render passes the same PageSize instead of
            // resetting it to 15.
            builder.AddComponentParameter(13, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { pageSize = value; }));
            builder.AddComponentParameter(14, "SelectedItems", gridSelectedItems);
            // Keeps the selection across renders and makes it available to the header tools
            // component.
            builder.AddComponentParameter(15, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TermRegistrationStudentDetailModel>>(this, items => { gridSelectedItems = items; }));
            builder.AddComponentParameter(16, "NoDataTemplate", (RenderFragment)RenderNoDataTemplate);
            builder.AddComponentParameter(17, "GridSettings", (RenderFragment)RenderGridSettings);
            builder.AddComponentParameter(18, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddComponentParameter(19, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddComponentParameter(20, "GridColumns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(21, component => _gridRef = (TelerikGrid<TermRegistrationStudentDetailModel>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Picks the empty-grid message from the same condition RefreshList uses to skip fetching:
        /// no term and no course.
        /// </summary>
        private void RenderNoDataTemplate(RenderTreeBuilder builder)
        {
            if (_selectedCourseId == null && _selectedTermId == null)
            {
                builder.OpenElement(0, "span");
                builder.AddAttribute(1, "style", "float: left; padding-left: 10px; font-weight: bold;");
                builder.AddContent(2, Localize("SELECT_A_TERM_OR_COURSE"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "style", "float: left; padding-left: 10px; font-weight: bold;");
                builder.AddContent(5, Localize("REGISTRATION_DETAIL_REPORT_NO_DATA"));
                builder.CloseElement();
            }
        }

        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddComponentParameter(1, "InputType", PagerInputType.Input);
            builder.AddComponentParameter(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        /// <summary>
        /// AllPages makes the export include every row of Data rather than only the visible page.
        /// </summary>
        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddComponentParameter(1, "FileName", "studentfirst-term-detail");
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // The spacer pushes the search box and buttons to the far end of the toolbar.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridSearchBox>(1);
            // The search box waits 200 ms after the last keystroke before it filters the rows.
            builder.AddComponentParameter(2, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(3);
            builder.AddComponentParameter(4, "Command", "ExcelExport");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(6);
            builder.AddComponentParameter(7, "Title", Localize("REFRESH"));
            // Refresh refetches with the current term and course selection, without clearing Data
            // first.
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            // SelectAllMode.All makes the header checkbox select every data item, not just the
            // current page.
            builder.OpenComponent<GridCheckboxColumn>(0);
            builder.AddComponentParameter(1, "SelectAll", true);
            builder.AddComponentParameter(2, "SelectAllMode", GridSelectAllMode.All);
            builder.CloseComponent();

            AddColumn(builder, 3, "140px", "FullName", "STUDENT_NAME", template: RenderStudentNameCell);
            AddColumn(builder, 4, "130px", "StudentIdentifier", "STUDENT_IDENTIFIER");
            AddColumn(builder, 5, "130px", "CourseCode", "COURSE");
            AddColumn(builder, 6, "130px", "SectionCode", "SECTION");
            AddColumn(builder, 7, "130px", "CourseName", "COURSE_NAME");
            AddColumn(builder, 8, "130px", "TermCode", "TERM_CODE");
            AddColumn(builder, 9, "130px", "TermName", "TERM_NAME");
            // "{0:d}" shows the short date pattern of the current culture.
            AddColumn(builder, 10, "130px", "DateAdded", "REGISTRATION_DATE", displayFormat: "{0:d}");
            AddColumn(builder, 11, "130px", "FacultyName", "INSTRUCTOR");
            AddColumn(builder, 12, "130px", "CreditHours", "CREDITS");
            AddColumn(builder, 13, "130px", "ClassStartDate", "START_DATE", template: RenderStartDateCell);
            AddColumn(builder, 14, "130px", "ClassEndDate", "END_DATE", template: RenderEndDateCell);

            AddColumn(builder, 15, "120px", "ClassStatusName", "CLASS_STATUS");
            AddColumn(builder, 16, "120px", "NumericGrade", "NUMERIC_GRADE", template: RenderNumericGradeCell);
            AddColumn(builder, 17, "120px", "LetterGrade", "LETTER_GRADE");
            AddColumn(builder, 18, "120px", "StartTermName", "START_TERM");
            AddColumn(builder, 19, "120px", "StartTermCode", "START_TERM_CODE");

            // The option lists are passed as lambdas so they are read when the filter menu
            // renders, after InitializeLists has assigned them.
            AddFilterColumn(builder, 20, "150px", "StudentStatusName", "STUDENT_STATUS", () => _statuses, false);
            AddFilterColumn(builder, 21, "150px", "CampusName", "CAMPUS", () => _campuses, false);
            AddFilterColumn(builder, 22, "150px", "CatalogName", "CATALOG", () => _catalogs, false);
            AddFilterColumn(builder, 23, "150px", "ProgramName", "PROGRAM", () => _programs, false);

            // All six advisor columns share one advisor list and start hidden, but the column
            // chooser still lets users show them.
            AddFilterColumn(builder, 24, "120px", "AcademicsAdvisor", "ACADEMICS_ADVISOR", () => _advisors, true);
            AddFilterColumn(builder, 25, "120px", "AdmissionsAdvisor", "ADMISSIONS_ADVISOR", () => _advisors, true);
            AddFilterColumn(builder, 26, "120px", "CareerServicesAdvisor", "CAREER_SERVICES_ADVISOR", () => _advisors, true);
            AddFilterColumn(builder, 27, "120px", "FinancialAidAdvisor", "FINANCIAL_AID_ADVISOR", () => _advisors, true);
            AddFilterColumn(builder, 28, "120px", "InternationalAdvisor", "INTERNATIONAL_ADVISOR", () => _advisors, true);
            AddFilterColumn(builder, 29, "120px", "StudentAccountAdvisor", "STUDENT_ACCOUNT_ADVISOR", () => _advisors, true);
        }

        /// <summary>
        /// Wraps each column in its own region so the fixed inner sequence numbers 0 to 5 never
        /// clash between columns. DisplayFormat and Template are only added when given, so the grid
        /// defaults apply otherwise.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string width, string field, string titleKey, string displayFormat = null, RenderFragment<object> template = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Width", width);
            builder.AddComponentParameter(2, "Field", field);
            builder.AddComponentParameter(3, "Title", Localize(titleKey));
            if (displayFormat != null)
            {
                builder.AddComponentParameter(4, "DisplayFormat", displayFormat);
            }
            if (template != null)
            {
                // The cell methods are converted to RenderFragment<object>, and the grid calls
                // them with each row item as the context.
                builder.AddAttribute(5, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a column whose filter menu is a multi-select of option names; hidden columns
        /// start invisible but are listed in the column chooser.
        /// </summary>
        private void AddFilterColumn(RenderTreeBuilder builder, int sequence, string width, string field, string titleKey, Func<List<SelectOptionModel>> getOptions, bool hidden)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            if (hidden)
            {
                // Visible is passed as bool? to match the nullable type of that grid parameter.
                builder.AddComponentParameter(1, "Visible", (bool?)false);
                builder.AddComponentParameter(2, "VisibleInColumnChooser", true);
            }
            builder.AddComponentParameter(3, "Width", width);
            builder.AddComponentParameter(4, "Field", field);
            builder.AddComponentParameter(5, "Title", Localize(titleKey));
            // The outer lambda receives the column's filter context and returns a fragment that
            // renders the multi-select with the options current at that moment.
            builder.AddAttribute(6, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(columnFilterContext => filterBuilder =>
                RenderFilterMultiSelect(filterBuilder, getOptions(), columnFilterContext, field)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// TextField and ValueField are both Name, so the chosen values are display names that are
        /// compared against name columns such as CampusName.
        /// </summary>
        private void RenderFilterMultiSelect(RenderTreeBuilder builder, List<SelectOptionModel> options, FilterMenuTemplateContext columnFilterContext, string field)
        {
            builder.OpenComponent<TelerikMultiSelect<SelectOptionModel, string>>(0);
            builder.AddComponentParameter(1, "Data", options);
            // The selected values are not stored on the page; each render reads them back from the
            // column's filter descriptors.
            builder.AddComponentParameter(2, "Value", GetSelectFilterValues(columnFilterContext));
            // Every change rebuilds the column's filter descriptors from the full list of selected
            // names.
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => { HandleSelectFilterValueChanged(values, columnFilterContext, field); }));
            builder.AddComponentParameter(4, "TextField", "Name");
            builder.AddComponentParameter(5, "AutoClose", true);
            builder.AddComponentParameter(6, "ValueField", "Name");
            builder.CloseComponent();
        }

        /// <summary>
        /// The row item comes in as object and is cast with as; the button opens that student's
        /// summary in a new tab.
        /// </summary>
        private RenderFragment RenderStudentNameCell(object context) => builder =>
        {
            var item = context as TermRegistrationStudentDetailModel;
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "style", "white-space: nowrap;");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "title", Localize("SHOW_STUDENT_IN_NEW_TAB"));
            // The lambda captures this row's item, so each button opens its own student.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
            builder.AddAttribute(5, "class", "btn btn-link");
            builder.AddMarkupContent(6, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
            builder.AddContent(7, item.FullName);
            builder.CloseElement();
            builder.CloseElement();
        };

        private RenderFragment RenderStartDateCell(object context) => builder =>
        {
            var item = context as TermRegistrationStudentDetailModel;
            builder.OpenElement(0, "span");
            // ToShortDateString formats the date with the current culture's short date pattern.
            builder.AddContent(1, item.ClassStartDate.ToShortDateString());
            builder.CloseElement();
        };

        private RenderFragment RenderEndDateCell(object context) => builder =>
        {
            var item = context as TermRegistrationStudentDetailModel;
            builder.OpenElement(0, "span");
            builder.AddContent(1, item.ClassEndDate.ToShortDateString());
            builder.CloseElement();
        };

        /// <summary>
        /// A missing grade renders a non-breaking space so the cell is not empty; a value renders
        /// its ToString text.
        /// </summary>
        private RenderFragment RenderNumericGradeCell(object context) => builder =>
        {
            var item = context as TermRegistrationStudentDetailModel;
            if (item.NumericGrade.HasValue)
            {
                builder.OpenElement(0, "span");
                builder.AddContent(1, item.NumericGrade.Value.ToString());
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(2, "<span>&nbsp; </span>");
            }
        };

        protected override async Task OnInitializedAsync()
        {
            // Lists must load first, because the query-string branch looks the catalog up in
            // _catalogs.
            await InitializeLists();

            // The query string is read from the full current URI, not from component parameters.
            var testUri = new Uri(_navigationManager.Uri);
            var query = HttpUtility.ParseQueryString(testUri.Query);

            // Both keys are needed; a URL with only courseId takes the term branch. For example,
            // ?courseId=42&catalogId=7 selects course 42 and leaves the term null, so RefreshList
            // asks the service for term 0 and course 42.
            if (query.AllKeys.Contains("courseId") && query.AllKeys.Contains("catalogId"))
            {
                var courseId = query["courseId"];
                var catalogId = query["catalogId"];

                // Convert.ToInt32 turns a key that has no value into 0 and throws FormatException
                // for non-numeric text.
                _selectedCourseId = Convert.ToInt32(courseId);
                _selectedCatalogId = Convert.ToInt32(catalogId);

                // The catalog is found by id, but the filter uses its name because the CatalogName
                // column holds names.
                var catalogFilter = _catalogs.FirstOrDefault(w => w.Id == _selectedCatalogId);

                if (catalogFilter != null)
                {
                    // Get the current grid state
                    var gridState = _gridRef.GetState();

                    // Add the filter descriptor to the grid state
                    gridState.FilterDescriptors.Add(new FilterDescriptor
                    {
                        Member = "CatalogName",
                        Operator = FilterOperator.IsEqualTo,
                        Value = catalogFilter.Name,
                        MemberType = typeof(string)
                    });

                    // Reapply the modified grid state
                    await _gridRef.SetStateAsync(gridState);
                }
            }
            else
            {
                // The route TermId is used first; 0 means no term in the route, so the stored
                // preference is read instead.
                _selectedTermId = TermId;
                if (_selectedTermId.GetValueOrDefault() == 0)
                {
                    // Get User preferences
                    var preference = await _userProfileService.GetPreferenceAsync("Term", "0");
                    // A preference that does not parse gives 0, which still counts as a selection,
                    // so RefreshList calls the service with term 0 and course 0.
                    _selectedTermId = preference.GetIntValue().GetValueOrDefault();
                }
            }
            await RefreshList();
        }

        /// <summary>
        /// Starts four reference-list requests and the advisor request before awaiting any of them,
        /// so they run concurrently. Once all finish, each list is sorted by name.
        /// </summary>
        public async Task InitializeLists()
        {

            // The named client is disposed when the method returns, after all requests have
            // finished.
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");

            Task<SelectOptionModel[]> campusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");

            Task<SelectOptionModel[]> catalogsTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Catalogs?activeOnly=false");

            Task<SelectOptionModel[]> statusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");

            Task<SelectOptionModel[]> programsTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Programs?activeOnly=false");

            Task<List<AdvisorListModel>> advisorsTask = _advisorService.GetListAsync();
            // The continuation runs whether or not the requests succeed; reading Result on a
            // faulted task throws, which faults the awaited task and so the caller.
            await Task.WhenAll(new Task[] { campusesTask, catalogsTask, statusesTask, programsTask, advisorsTask }).ContinueWith(_antecedent =>
           {
               _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
               _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
               _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
               _catalogs = catalogsTask.Result.OrderBy(o => o.Name).ToList();
               // Advisors are projected to SelectOptionModel so the advisor filter columns can use
               // the same multi-select as the other lists.
               _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
           });
        }

        /// <summary>
        /// Resets the row count, leaves the data alone when neither a term nor a course is
        /// selected, and otherwise fetches with 0 for whichever id is missing.
        /// </summary>
        private async Task RefreshList()
        {
            gridTotalRows = 0;

            if (!_selectedCourseId.HasValue && !_selectedTermId.HasValue)
            {
                return;
            }

            Data = await _termService.GetRegistrationStudentDetail(_selectedTermId.GetValueOrDefault(), _selectedCourseId.GetValueOrDefault());
            // The stored count is shown in the header as TotalRows.
            gridTotalRows = Data.Count();
        }

        /// <summary>
        /// Clearing Data first means that clearing both pickers leaves an empty grid, because
        /// RefreshList then returns without fetching.
        /// </summary>
        private async Task HandleTermDropDownChange(int? value)
        {
            _selectedTermId = value;
            Data = new List<TermRegistrationStudentDetailModel>();
            await RefreshList();
        }

        private async Task HandleCourseDropDownChange(int? value)
        {
            _selectedCourseId = value;
            Data = new List<TermRegistrationStudentDetailModel>();
            await RefreshList();
        }

        /// <summary>
        /// Calls the browser's window.open with target _blank, so the student summary opens in a
        /// new tab.
        /// </summary>
        private async Task HandleStudentNameClick(int studentId)
        {
            var url = $"/students/{studentId}/summary";
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        /// <summary>
        /// Sets the column's composite filter to OR and removes all of its child descriptors. It
        /// then adds one equality test per selected name, so choosing "A" and "B" gives field ==
        /// "A" OR field == "B", and choosing nothing leaves no condition for the column.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            var filterDescriptor = context.FilterDescriptor;
            filterDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;
            var member = entityName;

            // The count is taken before the loop because each pass removes the first child and
            // shrinks the collection.
            var itemCount = filterDescriptor.FilterDescriptors.Count();
            // Remove all filters
            for (var i = 0; i < itemCount; i++)
            {
                filterDescriptor.FilterDescriptors.Remove(filterDescriptor.FilterDescriptors.ElementAt(0));
            }

            // The descriptors are already cleared at this point, so a missing field name leaves
            // the column with no filter.
            if (member == null)
            {
                notifier.ShowError("Reopen filter menu");
                return;
            }

            foreach (var value in listValues)
            {
                filterDescriptor.FilterDescriptors.Add(new FilterDescriptor
                {
                    Member = member,
                    Operator = FilterOperator.IsEqualTo,
                    Value = value,
                    MemberType = typeof(string)
                });
            }
        }

        /// <summary>
        /// Rebuilds the multi-select's selection from the values of the column's existing child
        /// descriptors, skipping any null values.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            var returnData = new List<string>();

            var existingFilterValues = context.FilterDescriptor.FilterDescriptors.ToList();
            foreach (FilterDescriptor filter in existingFilterValues)
            {
                if (filter.Value != null)
                {
                    returnData.Add(filter.Value.ToString());
                }
            }
            return returnData;
        }
    }
}
