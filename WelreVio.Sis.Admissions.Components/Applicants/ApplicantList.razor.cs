/*
 * Backs a routed Blazor page that lists admissions applicants in a server-paged grid and lets the
 * user email selected applicants, assign advisors to them, or save them as a student group. The
 * grid's read handler changes the grid's DataSourceRequest before posting it to the admissions
 * API. It widens the search box to email addresses and adds a status filter taken from the route
 * parameter. It also keeps that request so a saved group can record the query. RefreshLists fills
 * the filter dropdown options from many services in parallel: once on initialization, and again
 * during a read if campus options are still empty. Rows selected in gridSelectedItems feed the
 * email, advisor and group flows. HandleSaveAsGroupClick must run before HandleSaveGroupClick,
 * because it resets the group model, loads the candidate groups and decides whether the group must
 * be a snapshot.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Security.Claims;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using Telerik.DataSource;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared.Extensions.Telerik;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using CampusListModel = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CampusListModel;

namespace WelreVio.Sis.Admissions.Components.Applicants
{
    [Route("/admissions/applicants")]
    public partial class ApplicantList : ComponentBase
    {
        /// <summary>
        /// Used only as one of the grid page-size choices in _gridPageSizes, where it supplies the
        /// value 30.
        /// </summary>
        private const int MinimumAcceptedStatusTypeId = 30;
        /// <summary>
        /// Compared with _statusName in OnParametersSet, so the grid is re-read only when this
        /// value actually changes.
        /// </summary>
        [Parameter] public string StatusName { get; set; }
        /// <summary>
        /// Holds the status last applied to the grid. It starts empty, so a first null StatusName
        /// still counts as a change and triggers RefreshGrid.
        /// </summary>
        private string _statusName { get; set; } = "";
        [CascadingParameter] bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        [Inject] private IRolesService _rolesService { get; set; }

        [Inject] private IUsersService _userService { get; set; }

        [Inject] private IStudentGroupsService _studentGroupService { get; set; }
        
        [Inject] private IShiftsService _shiftService { get; set; }
        
        [Inject] private ICatalogsService _catalogService { get; set; }
        
        [Inject] private ILeadSourcesService _leadSourceService { get; set; }
        
        [Inject] private ISponsorsService _sponsorService { get; set; }
        

        [Inject]
        private WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService _programService { get; set; }

        [Inject]
        private ITermsService _termService { get; set; }

        [Inject]
        private IStatusesService _statusService { get; set; }

        [Inject]
        private ICampusesService _campusService { get; set; }

        [Inject]
        private IAdvisorsService _advisorsService { get; set; }

        [Inject]
        private IUserProfileService _userProfileService { get; set; }
        
        /// <summary>
        /// Set during each read by looking up _statusName in StatusNameOptions by exact name. It
        /// falls back to 0 when no option matches or the options are not loaded yet.
        /// </summary>
        private int _statusId { get; set; }
      
        /// <summary>
        /// Grid for applicants
        /// </summary>
        private TelerikGrid<ApplicantGridQueryResultModel> applicantsGrid { get; set; }
        /// <summary>
        /// Used by HandleGridStateInit to open the saved default view, but only when
        /// ShowViewSelector is true.
        /// </summary>
        private GridSettingsComponent<ApplicantGridQueryResultModel> applicantsGridSettings { get; set; }
      
        List<ApplicantGridQueryResultModel> _items { get; set; } = new List<ApplicantGridQueryResultModel>();
        
        /// <summary>
        /// Filter dropdown sources, replaced as a whole by RefreshLists with id/name pairs sorted
        /// by name.
        /// </summary>
        List<ReferenceItemModel> CampusNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> StatusNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> TermNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> CatalogNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> ShiftNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> FeeScheduleNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> ProgramNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> SponsorNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> AdvisorNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> LeadSourceNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> LeadCategoryNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> VisaStatusesNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> ApplicantTypeNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> AdmissionTypeNameOptions { get; set; } = new List<ReferenceItemModel>();
        List<ReferenceItemModel> InterestNameOptions { get; set; } = new List<ReferenceItemModel>();

        private ApplicantGroupMembersModel _members = new ApplicantGroupMembersModel();
        /// <summary>
        /// Current grid selection shared by the email, advisor and group flows. It is reset
        /// whenever the filters change, after advisors are assigned, and after a group is saved or
        /// cancelled.
        /// </summary>
        private IEnumerable<ApplicantGridQueryResultModel> gridSelectedItems { get; set; } = new List<ApplicantGridQueryResultModel>();


        private bool _viewEmailPage;
        /// <summary>
        /// Setting this also hides or shows the applicant card through applicantCardClass and
        /// requests a re-render, so callers need no StateHasChanged of their own.
        /// </summary>
        private bool ViewEmailPage
        {
            get
            {
                return _viewEmailPage;
            }
            set
            {
                _viewEmailPage = value;
                applicantCardClass = _viewEmailPage ? "card-hidden" : "";
                this.StateHasChanged();
            }
        }

        string applicantCardClass { get; set; } = "";

        string[] searchableFields { get; set; } = new string[] { "StudentIdentifier", "FullName", "EmailAddress", "FirstName", "LastName" };

        bool _sendEnabled { get; set; } = true;

        [Inject] IHttpClientFactory _httpClientFactory { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject] NavigationManager _navigationManager { get; set; }

        private string Area { get; set; } = "Admissions";
        private string EmailOrigin { get; set; } = "ApplicantList";
        /// <summary>
        /// Ids of the selected applicants, copied from gridSelectedItems by SendEmailHandler and
        /// HandleAssignAdvisorClick when those views open.
        /// </summary>
        private List<int> applicantIds { get; set; } = new List<int>();
        /// <summary>
        /// True while the save-as-group dialog is open. HandleSaveAsGroupClick sets it, and a
        /// successful save or a cancel clears it.
        /// </summary>
        private bool _viewApplicantGroup;

        /// <summary>
        /// True while the advisor assignment view is shown. HandleAdvisorsAssigned clears it.
        /// </summary>
        private bool _showAdvisorsPage;

        [Parameter] public bool ShowViewSelector { get; set; } = true;

        private StudentGroupEditModel _studentGroupModel { get; set; } = new StudentGroupEditModel();
        private List<SelectOptionModel> ReplaceOrAppendOptions { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> StudentGroupTypeOptions { get; set; } = new List<SelectOptionModel>();

        private List<StudentGroupListModel> _groupsList { get; set; } = new List<StudentGroupListModel>();
        
        /// <summary>
        /// True only when the group dialog is in new-group mode "N", as set by
        /// HandleReplaceOrAppendValuesChanged.
        /// </summary>
        private bool _showAccessLevelOptions { get; set; } = true;
        
        /// <summary>
        /// The request most recently posted to the query endpoint. HandleSaveGroupClick serializes
        /// it into StudentQuery, and it stays null until a read has happened.
        /// </summary>
        private DataSourceRequest _lastSearchRequest { get; set; }
        /// <summary>
        /// Set by HandleSaveAsGroupClick when the selection count differs from gridTotalRows. While
        /// set, the saved group is marked as a snapshot with the current time.
        /// </summary>
        private bool _groupMustBeStatic { get; set; }

        /// <summary>
        /// Total matching rows reported by the last successful read, compared against the selection
        /// count when a group is started.
        /// </summary>
        private int gridTotalRows { get; set; } = 0;
        
        private List<UserListModel> _users = new List<UserListModel>();
        private List<RoleListModel> _roles = new List<RoleListModel>();
        /// <summary>
        /// True only when the group type is Shared; it is recomputed in
        /// HandleStudentGroupTypeValuesChanged.
        /// </summary>
        private bool _showSharedOptions { get; set; } = false;

        bool pageable { get; set; }
        
        int pageSize { get; set; } = 15;
        
        /// <summary>
        /// Builds a new list on every get, giving the choices 15, 30, 50 and 100.
        /// </summary>
        List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>()
                {
                    15, MinimumAcceptedStatusTypeId, 50, 100
                };
            }
        }
        
        /// <summary>
        /// Starts the shared users and roles as empty lists so the group dialog can bind to them
        /// before any selection is made.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _studentGroupModel.SelectedUsers = new List<int>();
            _studentGroupModel.SelectedRoles = new List<int>();
            
            await RefreshLists();
        }

        /// <summary>
        /// Rebinding only on a real change avoids re-querying the API on every parameter pass from
        /// the parent.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (StatusName != _statusName)
            {
                _statusName = StatusName;
                RefreshGrid();
            }
        }

        void HandleRefreshClick()
        {
            RefreshGrid();
        }

        /// <summary>
        /// The grid reference is assigned only after the first render, so calls that come earlier
        /// are ignored.
        /// </summary>
        void RefreshGrid()
        {
            if (applicantsGrid == null)
            {
                return;
            }
            applicantsGrid.Rebind();
        }
        /// <summary>
        /// With the view selector hidden, the grid keeps its initial state and no saved view is
        /// applied.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<ApplicantGridQueryResultModel> args)
        {
            if (ShowViewSelector)
            {
                await applicantsGridSettings.OpenDefaultView(args);
            }
        }
        /// <summary>
        /// A change of filters can drop selected rows from the result, so the selection is cleared
        /// rather than kept stale.
        /// </summary>
        private void HandleGridStateChanged(GridStateEventArgs<ApplicantGridQueryResultModel> args)
        {
            if (args.PropertyName == "FilterDescriptors")
            {
                this.gridSelectedItems = new List<ApplicantGridQueryResultModel>();
            }
        }
        /// <summary>
        /// Reads the equality values currently held in a multi-select column filter and skips null
        /// values. For example, child descriptors with values "Active" and "Hold" give ["Active",
        /// "Hold"].
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> listValues = new List<string>();
            foreach (FilterDescriptor descriptor in context.FilterDescriptor.FilterDescriptors.ToList())
            {
                if (descriptor.Value != null)
                {
                    listValues.Add(descriptor.Value.ToString());
                }
            }
            return listValues;
        }

        /// <summary>
        /// Rebuilds the column's composite filter as an OR of one equality descriptor per chosen
        /// value. For example, ["A","B"] becomes Member = "A" OR Member = "B". An empty list leaves
        /// the composite with no descriptors.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context)
        {
            CompositeFilterDescriptor filter = context.FilterDescriptor;
            filter.LogicalOperator = FilterCompositionLogicalOperator.Or;
            string memberName = context.FilterDescriptor.GetFilterMember();
            // Removes from the end so that each removal does not shift the positions still to be
            // visited.
            for (int n = filter.FilterDescriptors.Count() - 1; n >= 0; n--)
            {
                filter.FilterDescriptors.Remove(filter.FilterDescriptors.ElementAt(n));
            }
            foreach (string searchValue in listValues)
            {
                filter.FilterDescriptors.Add(new FilterDescriptor { Member = memberName, Operator = FilterOperator.IsEqualTo, Value = searchValue, MemberType = typeof(string) });
            }
        }

        /// <summary>
        /// Grid read handler. It changes the request, posts it, maps either grouped or flat page
        /// data into the grid arguments, and records the total row count.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            SetupSearchFields(args);

            if (!string.IsNullOrWhiteSpace(_statusName))
            {
                _statusId = StatusNameOptions.FirstOrDefault(w => w.Name == _statusName)?.Id ?? 0;
            }

            // The route status is added only when the request has no Status filter yet, so a
            // Status filter the user chose takes precedence over the one from the route.
            if (!string.IsNullOrWhiteSpace(_statusName))
            {
                args.Request.Filters.Add(new CompositeFilterDescriptor());
                if (!(args.Request.Filters?.GetFiltersForMember("Status")).Any())
                {
                    CompositeFilterDescriptor statusFilter = new CompositeFilterDescriptor();
                    statusFilter.FilterDescriptors.Add(new FilterDescriptor { Member = "Status", Operator = FilterOperator.IsEqualTo, Value = _statusName, MemberType = typeof(string) });
                    args.Request.Filters.Add(statusFilter);
                }
            }

            // The request is stored even when the call fails, so a later group save records the
            // last attempted query.
            HttpResponseMessage result = await _httpClientFactory.CreateClient("AdmissionsAPI").PostAsJsonAsync("Applicants/Query", args.Request);
            _lastSearchRequest = args.Request;
            // On any status other than OK, args.Data and args.Total are left unset, and
            // gridTotalRows keeps its previous value.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                DataEnvelope<ApplicantGridQueryResultModel> applicantResults = await result.Content.ReadFromJsonAsync<DataEnvelope<ApplicantGridQueryResultModel>>();
                // When the grid is grouped, the API returns GroupedData instead of page rows, and
                // these are rebuilt into AggregateFunctionsGroup objects for the grid.
                if (args.Request.Groups.Count > 0)
                {
                    List<AggregateFunctionsGroup> groups = GroupDataHelpers.DeserializeGroups<ApplicantGridQueryResultModel>(applicantResults.GroupedData);
                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = applicantResults.CurrentPageData.Cast<object>().ToList();
                }
                args.Total = applicantResults.TotalItemCount;
                // Kept for HandleSaveAsGroupClick, which compares it with the number of selected
                // rows.
                this.gridTotalRows = args.Total;
            }
            
            // Loads the dropdown lists again if the first load left the campus options empty.
            if (!CampusNameOptions.Any())
            {
                await RefreshLists();
            }
        }

       
        /// <summary>
        /// Makes the search box also match email addresses. It takes the first value of the grid's
        /// search filter, finds the first request composite whose first descriptor has that same
        /// value, and appends an EmailAddress Contains descriptor to it. For example, searching
        /// "smith" adds EmailAddress contains "smith" to that composite, and the loop stops after
        /// the first match.
        /// </summary>
        void SetupSearchFields(GridReadEventArgs args)
        {

            if (args.Request.Filters.Any())
            {
                // When no search is active the null-conditional chain gives null search text, and
                // the request is left unchanged.
                CompositeFilterDescriptor searchFilter = (CompositeFilterDescriptor)applicantsGrid.GetState().SearchFilter;
                FilterDescriptor? searchFilterEmailAddress = searchFilter?.FilterDescriptors[0] as FilterDescriptor;
                string? searchText = searchFilterEmailAddress?.Value?.ToString();

                if (!string.IsNullOrEmpty(searchText))
                {
                    foreach (var filter in args.Request.Filters)
                    {
                        var compFilter = filter as CompositeFilterDescriptor;
                        if (compFilter == null || !compFilter.FilterDescriptors.Any())
                        {
                            continue;
                        }
                        string? descriptorText = (compFilter.FilterDescriptors[0] as FilterDescriptor)?.Value?.ToString();
                        if (searchText == descriptorText)
                        {
                            compFilter.FilterDescriptors.Add(new FilterDescriptor()
                            {
                                Member = "EmailAddress",
                                MemberType = typeof(string),
                                Value = searchText,
                                Operator = FilterOperator.Contains
                            });
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts every lookup before awaiting any of them, so they run concurrently. Visa statuses
        /// come from the system configuration API, and the other lists come from the admissions
        /// client or the injected services.
        /// </summary>
        private async Task RefreshLists()
        {
            HttpClient client = _httpClientFactory.CreateClient("AdmissionsAPI");
            Task<List<CampusListModel>> campusesTask = _campusService.GetListAsync();
            Task<List<StatusModel>> statusesTask = _statusService.GetListAsync();
            Task<List<TermListModel>> termsTask = _termService.GetListAsync();
            Task<List<CatalogModel>> catalogsTask = _catalogService.GetListAsync();
            Task<List<ProgramListModel>> programsTask = _programService.GetListAsync();
            Task<List<ShiftModel>> shiftsTask = _shiftService.GetListAsync();
            Task<List<SponsorListModel>> sponsorsTask = _sponsorService.GetListAsync();
            Task<List<AdvisorListModel>> advisorsTask = _advisorsService.GetListAsync("Admissions", true);
            Task<List<LeadSourceListModel>> leadSourcesTask = _leadSourceService.GetListAsync();
            Task<List<ReferenceItemModel>> leadCategoriesTask = client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/LeadCategories");
            Task<List<ReferenceItemModel>> applicantTypesTask = client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/ApplicantTypes");
            Task<List<ReferenceItemModel>> admissionTypesTask = client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/AdmissionsTypes");
            Task<List<ReferenceItemModel>> interestsTask = client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/Interests");
            HttpClient systemConfigurationClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            Task<List<ReferenceItemModel>> visaStatusesTask = systemConfigurationClient.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/VisaStatuses");
            // The continuation runs only after all fourteen tasks have completed, so each .Result
            // inside it reads a finished value instead of blocking.
            await Task.WhenAll(admissionTypesTask, shiftsTask, applicantTypesTask, campusesTask, statusesTask, termsTask, programsTask, sponsorsTask, catalogsTask, advisorsTask, leadSourcesTask, leadCategoriesTask, visaStatusesTask, interestsTask).ContinueWith(_antecedent =>
            {
                CampusNameOptions = campusesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                // Only statuses with StatusTypeId below 35 are offered as filter options.
                StatusNameOptions = statusesTask
                .Result
                .Where(w => w.StatusTypeId < 35)
                .OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name
                }).ToList();
                TermNameOptions = termsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                CatalogNameOptions = catalogsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                ProgramNameOptions = programsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name  }).ToList();
                ShiftNameOptions = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                SponsorNameOptions = sponsorsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                AdvisorNameOptions = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                LeadSourceNameOptions = leadSourcesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                // Lead categories already arrive as ReferenceItemModel, so they are sorted but
                // kept without copying into new objects.
                LeadCategoryNameOptions = leadCategoriesTask.Result.OrderBy(o => o.Name).ToList();
              
                VisaStatusesNameOptions = visaStatusesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                AdmissionTypeNameOptions = admissionTypesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();
                ApplicantTypeNameOptions = applicantTypesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name }).ToList();

                // Unlike the other lists, interests keep their Code as well as Id and Name.
                InterestNameOptions = interestsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel() { Id = s.Id, Name = s.Name, Code = s.Code}).ToList();
            });
            // Users and roles are loaded one after the other, after the dropdowns, and are used by
            // the shared-group options.
            _users = await _userService.GetListAsync();
            _roles = await _rolesService.GetListAsync();
            // The lists are cleared before they are filled because this method can run more than
            // once, and entries would otherwise repeat.
            ReplaceOrAppendOptions.Clear();
            ReplaceOrAppendOptions.Add(new SelectOptionModel(){Name="New Group", Code="N"});
            ReplaceOrAppendOptions.Add(new SelectOptionModel(){Name="Append to Group", Code="A"});
            ReplaceOrAppendOptions.Add(new SelectOptionModel(){Name="Replace Group", Code="R"});
            StudentGroupTypeOptions.Clear();
            StudentGroupTypeOptions.Add(new SelectOptionModel(){Name= _loc["PRIVATE"], Id=(int)StudentGroupType.Private});
            StudentGroupTypeOptions.Add(new SelectOptionModel(){Name= _loc["PUBLIC"], Id=(int)StudentGroupType.Public});
            StudentGroupTypeOptions.Add(new SelectOptionModel(){Name= _loc["SHARED"], Id=(int)StudentGroupType.Shared});
        }

        /// <summary>
        /// Adds Id and PersonId columns at the start of the export. After each column whose field
        /// ends in ".Name", it also inserts the matching id column. For example, "Campus.Name" is
        /// retitled with _loc["Campus"] and followed by a "Campus.Id" column titled _loc["Campus
        /// Id"].
        /// </summary>
        void OnBeforeGridExcelExport(GridBeforeExcelExportEventArgs args)
        {
            List<GridExcelExportColumn> columns = new List<GridExcelExportColumn>();
            columns.Add(new GridExcelExportColumn() { Field = "Id", Title = _loc["Applicant Id"], Width = "130px" });
            columns.Add(new GridExcelExportColumn() { Field = "PersonId", Title = _loc["Person Id"], Width = "130px" });
            foreach (GridExcelExportColumn column in args.Columns)
            {
                columns.Add(column);
                // Column with .Name has been found, so add a .Id equivalent column for spreadsheet/excel purposes
                if (column.Field.EndsWith(".Name"))
                {
                    string columnService = column.Field.Replace(".Name", "");
                    column.Title = _loc[columnService ?? ""];
                    columns.Add(new GridExcelExportColumn() { Field = columnService + ".Id", Title = _loc[columnService + " Id"], Width = "120px" });
                }
                
            }
            args.Columns = columns;
        }

        /// <summary>
        /// Warns and stops when nothing is selected. Otherwise it passes the selected ids and opens
        /// the email view through the ViewEmailPage setter.
        /// </summary>
        private void SendEmailHandler()
        {
            if (!gridSelectedItems.Any())
            {
                this.notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_APPLICANTS_FROM_THE_LIST"]);
                return;
            }

            applicantIds = gridSelectedItems.Select(s => s.Id).ToList();
            ViewEmailPage = true;
        }

        /// <summary>
        /// Opens the student home page using the applicant's Id as the student id.
        /// </summary>
        private void HandleDetailItemEditClick(ApplicantGridQueryResultModel item)
        {
            _navigationManager.NavigateTo($"/students/{item.Id}/home", replace: false);
        }

        private void HandleAddNewProspectClick()
        {
            _navigationManager.NavigateTo("/admissions/applicants/newprospect", replace: false);
        }

        private void HandleAddNewApplicantClick()
        {
            // Id 0 in the route opens the applicant page for a new record.
            _navigationManager.NavigateTo("/admissions/applicants/0", replace: false);
        }

        /// <summary>
        /// Same selection guard as email. It hides the applicant card and records the selected ids
        /// for the advisor view.
        /// </summary>
        private void HandleAssignAdvisorClick()
        {
            if (!gridSelectedItems.Any())
            {
                this.notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_APPLICANTS_FROM_THE_LIST"]);
                return;
            }
            this._showAdvisorsPage = true;
            applicantCardClass = "card-hidden";
            applicantIds = new List<int>();
            applicantIds = gridSelectedItems.Select(s => s.Id).ToList();
        }

        /// <summary>
        /// Called when advisor assignment completes. It restores the card, closes the view and
        /// drops the selection.
        /// </summary>
        public void HandleAdvisorsAssigned()
        {
            applicantCardClass = "";
            this._showAdvisorsPage = false;
            this.gridSelectedItems = new List<ApplicantGridQueryResultModel>();
        }

        /// <summary>
        /// When the type is not Shared, selected users and roles are emptied so a private or public
        /// group is not saved with sharing entries.
        /// </summary>
        private void HandleStudentGroupTypeValuesChanged()
        {
            _showSharedOptions = (_studentGroupModel.StudentGroupType == StudentGroupType.Shared);
            if (!_showSharedOptions)
            {
                _studentGroupModel.SelectedUsers = new List<int>();
                _studentGroupModel.SelectedRoles = new List<int>();
            }
        }

        private void HandleReplaceOrAppendValuesChanged()
        {
            _showAccessLevelOptions = _studentGroupModel.ReplaceOrAppendExistingGroup == "N";
        }
        /// <summary>
        /// Opens the group dialog in new-group mode with a fresh model, which discards earlier
        /// dialog input. Only existing groups with IsSnapshot set are offered for append or
        /// replace. When the selection is not the whole result, for example 12 selected of 40
        /// matching rows, the group is forced to be a static snapshot.
        /// </summary>
        private async Task HandleSaveAsGroupClick()
        {
            if (!gridSelectedItems.Any())
            {
                this.notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_STUDENTS_FROM_THE_LIST"]);
                return;
            }
            this._viewApplicantGroup = true;
           
            this._studentGroupModel = new StudentGroupEditModel()
            {
                ReplaceOrAppendExistingGroup = "N"
            };
            
            List<StudentGroupListModel> allExistingGroups = await _studentGroupService.GetListAsync(false);
            _groupsList = allExistingGroups.Where(w => w.IsSnapshot).ToList();
            _groupMustBeStatic = false;
            if (gridSelectedItems.Count() != gridTotalRows)
            {
                _groupMustBeStatic = true;
                _studentGroupModel.IsSnapshot = true;
            }
        }

        /// <summary>
        /// Handles both dialog modes. New group: it records the query, adds the group, shares it
        /// with the chosen users and roles, then adds the selected applicants as members. Append or
        /// replace: it updates the named existing group with the selected ids. Both paths close the
        /// dialog and clear the selection on completion.
        /// </summary>
        private async Task HandleSaveGroupClick()
        {
            int groupId = 0;

            if (this._studentGroupModel.ReplaceOrAppendExistingGroup == "N")
            {
                // SAVE NEW GROUP
                _studentGroupModel.StudentQuery = JsonSerializer.Serialize<DataSourceRequest>(_lastSearchRequest);
                if (_groupMustBeStatic)
                {
                    _studentGroupModel.SnapshotDateTime = DateTimeOffset.Now;
                }

                HttpResponseMessage response = await _studentGroupService.AddNewGroupAsync(_studentGroupModel);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    EntityServiceResponseModel responseContent = await response.Content.ReadFromJsonAsync<EntityServiceResponseModel>();
                    if (responseContent != null)
                    {
                        // update id so the following calls make sense
                        groupId = responseContent.Id;
                        // These lists are often empty rather than null, because other handlers
                        // reset them. In that case the share calls still run, with empty id lists.
                        if (_studentGroupModel.SelectedUsers != null)
                        {
                            // add Shared Users
                            StudentGroupSharedUserEditModel studentGroupSharedUsersModel = new StudentGroupSharedUserEditModel()
                            {
                                Id = groupId,
                                UsersId = new List<int>()
                            };
                            foreach (var selectedUser in _studentGroupModel.SelectedUsers)
                            {
                                studentGroupSharedUsersModel.UsersId.Add(selectedUser);
                            }
                            await _studentGroupService.UpdateSharedUsersToGroupAsync(groupId, studentGroupSharedUsersModel);
                        }

                        if (_studentGroupModel.SelectedRoles != null)
                        {
                            // add Shared Roles
                            StudentGroupSharedRoleEditModel studentGroupSharedRolesModel = new StudentGroupSharedRoleEditModel()
                            {
                                Id = groupId,
                                RolesId = new List<int>()
                            };
                            foreach (var selectedRole in _studentGroupModel.SelectedRoles)
                            {
                                studentGroupSharedRolesModel.RolesId.Add(selectedRole);
                            }
                            await _studentGroupService.UpdateSharedRolesToGroupAsync(groupId, studentGroupSharedRolesModel);
                        }
                    }
                }
                // groupId stays 0 when the add call fails or returns no body. The method then
                // warns and returns with the dialog still open.
                if (groupId == 0)
                {
                    this.notifier.ShowWarning(_loc["ADD_STUDENT_GROUP_FAILED"]);
                    return;
                }
                // Membership is added in a separate call, after sharing, using the new group's id.
                StudentGroupMembersModel studentGroupMembersModel = new StudentGroupMembersModel()
                {
                    Id = groupId,
                    ReplaceOrAppendExistingGroup = this._studentGroupModel.ReplaceOrAppendExistingGroup
                };
               
                // Add new Students
                foreach (ApplicantGridQueryResultModel applicant in this.gridSelectedItems)
                {
                    studentGroupMembersModel.AddStudents.Add(new StudentGroupMembersStudentMessage()
                    {
                        StudentId = applicant.Id
                    });
                }
                await _studentGroupService.AddStudentToGroupAsync(groupId, studentGroupMembersModel);
            }
            else
            {
                // UPDATE EXISTING UPDATE WITH NEW OR APPEND MEMBERS
                StudentGroupListModel existingGroup = _groupsList.FirstOrDefault(w => w.Name == this._studentGroupModel.Name);
                if (existingGroup == null)
                {
                    return;
                }
                groupId = existingGroup.Id;
                _studentGroupModel.Id = groupId;
                // Copies the existing group's flags and type into the model so that the update
                // does not reset them.
                _studentGroupModel.IsActive = existingGroup.IsActive;
                _studentGroupModel.IsHoldGroup = existingGroup.IsHoldGroup;
                _studentGroupModel.StudentGroupType = existingGroup.StudentGroupType;
                // A group stays a snapshot if it already was one or if the current partial
                // selection requires it.
                _studentGroupModel.IsSnapshot = existingGroup.IsSnapshot || _groupMustBeStatic;
                _studentGroupModel.StudentQuery = JsonSerializer.Serialize<DataSourceRequest>(_lastSearchRequest);
                if (_groupMustBeStatic)
                {
                    _studentGroupModel.SnapshotDateTime = DateTimeOffset.Now;
                }
                _studentGroupModel.StudentIds = new List<int>();
                foreach (ApplicantGridQueryResultModel applicant in this.gridSelectedItems)
                {
                    _studentGroupModel.StudentIds.Add(applicant.Id);
                }
                // "A" appends the selected ids to the group's members, and "R" sets IsAppend to
                // false for a replace.
                _studentGroupModel.IsAppend = (this._studentGroupModel.ReplaceOrAppendExistingGroup == "A");
                await _studentGroupService.UpdateStudentGroup(groupId, _studentGroupModel);
            }

            this._viewApplicantGroup = false;
            this.notifier.ShowSuccess($"{_loc["STUDENT_GROUP"]} {_studentGroupModel.Name} {_loc["SAVED"]}.");
            this.gridSelectedItems = new List<ApplicantGridQueryResultModel>();
        }

        /// <summary>
        /// Closes the dialog and drops the selection without saving anything.
        /// </summary>
        private void HandleCancelGroupSaveClick()
        {
            this._viewApplicantGroup = false;
            this.gridSelectedItems = new List<ApplicantGridQueryResultModel>();
        }
    }
}
