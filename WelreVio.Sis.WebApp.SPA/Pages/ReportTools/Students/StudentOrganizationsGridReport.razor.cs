/*
 * Shows a page that lists student-organization memberships in a Telerik grid, with an optional
 * chart above it, and builds its whole UI in code through BuildRenderTree. On init it loads
 * reference lists in parallel, and some of them feed the multi-select filter menus of the columns.
 * Each grid read posts the grid's DataSourceRequest to the academics query endpoint and keeps it
 * as the last request. When charts are shown, that request is posted again with
 * summaryDataOnly=true to build the chart. One CancellationTokenSource field is shared by grid
 * reads and chart reloads: starting either one cancels the request in flight, and while the field
 * is non-null the toolbar shows a loading indicator and a cancel button instead of its usual
 * tools.
 */
using System.Net;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Students
{
	/// <summary>
	/// The page is served at /reportingtools/studentorganizations inside ReportLayout.
	/// BuildRenderTree replaces Razor markup, so every element and component below comes from the
	/// render methods at the end of the class.
	/// </summary>
	[Layout(typeof(ReportLayout))]
	[Route("/reportingtools/studentorganizations")]
	public class StudentOrganizationsGridReport : ComponentBase
	{
		/// <summary>
		/// Some lists come from these typed services. Others are fetched straight from named
		/// HttpClients created through _httpClientFactory.
		/// </summary>
		[Inject] private IAcademicsConstantLists _lists { get; set; }
		[Inject] private IStudentOrganizationTypesService _studentOrganizationTypeService { get; set; }
		[Inject] private IStudentOrganizationsService _studentOrganizationService { get; set; }
		[Inject] private IAdvisorsService _advisorService { get; set; }
		[Inject] private IShiftsService _shiftService { get; set; }
		[Inject] private ICountriesService _countriesService { get; set; }
		[Inject] private IGradeLevelsService _gradeLevelService { get; set; }
		[Inject] private IDegreesService _degreeService { get; set; }
		[Inject] private ILeadSourcesService _leadSourceService { get; set; }
		[Inject] private ISponsorsService _sponsorService { get; set; }
		[Inject] private IJSRuntime JSRuntime { get; set; }
		[Inject] private ICatalogsService _catalogService { get; set; }
		[Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
		[Inject] private NavigationManager _navigationManager { get; set; }
		[Inject] private IHttpClientFactory _httpClientFactory { get; set; }

		/// <summary>
		/// The error message in HandleSelectFilterValueChanged is shown through this cascaded
		/// notifier.
		/// </summary>
		[CascadingParameter]
		public NotificationComponent notifier
		{ get; set; }

		[CascadingParameter]
		private bool isReadonly { get; set; }

		/// <summary>
		/// A non-null value means a grid read or chart reload is in flight, and RenderToolBar
		/// switches to its loading state on that test. Each request creates a fresh source after
		/// cancelling the previous one, so at most one of the two requests is live.
		/// </summary>
		private CancellationTokenSource cts;

		/// <summary>
		/// The search box searches only StudentIdentifier. SetupSearchFields adds Name and
		/// FirstName conditions to that search before the request is sent.
		/// </summary>
		string[] searchFields = new string[] { "StudentIdentifier" };
		/// <summary>
		/// Two-way bound to the grid's selection and passed to the header tools component.
		/// OnResultsGridStateChangedHandler resets it to an empty list whenever the filters change.
		/// </summary>
		private IEnumerable<StudentOrganziationQueryResponseModel> gridSelectedItems { get; set; } = new List<StudentOrganziationQueryResponseModel>();

		/// <summary>
		/// Set in ReadDataItems only after a grid POST returns without being cancelled, and posted
		/// again by ReadDataItems' chart reload. It stays null until the first grid read gets that
		/// far.
		/// </summary>
		private DataSourceRequest _lastSearchRequest { get; set; }

		/// <summary>
		/// Each reference list starts empty, so the filter menus can render before InitializeLists
		/// finishes. InitializeLists then replaces each list with a copy sorted by Name.
		/// </summary>
		List<ReferenceItemModel> _campuses { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _programs { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _statuses { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _terms { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _sapstatuses { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _visastatuses { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _catalogs { get; set; } = new List<ReferenceItemModel>();
		List<SelectOptionModel> _maritalStatuses { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _races { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _ethnicities { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _nationalities { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _sexes { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _citizenships { get; set; } = new List<SelectOptionModel>();
		List<ReferenceItemModel> _sponsors { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _leadSources { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _leadCategories { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _countries { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _degrees { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _gradeLevels { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _statusReasons { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> _academicStandingStatuses { get; set; } = new List<ReferenceItemModel>();
		/// <summary>
		/// The organization and organization-type lists keep their own model types. Their filter
		/// menus still bind through the Name property, the same way as the other lists.
		/// </summary>
		List<StudentOrganizationModel> _studentOrganizations { get; set; } = new List<StudentOrganizationModel>();
		List<StudentOrganizationTypeListModel> _studentOrganizationTypes { get; set; } = new List<StudentOrganizationTypeListModel>();

		List<SelectOptionModel> _shifts { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _enrollmentLevels { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _militaryTypes { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _applicantTypes { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _admissionTypes { get; set; } = new List<SelectOptionModel>();
		List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();

		/// <summary>
		/// Captured by the component reference in RenderCardBody, and used by RefreshGrid,
		/// SetupSearchFields and the header tools. It is null until the grid has rendered once.
		/// </summary>
		TelerikGrid<StudentOrganziationQueryResponseModel> _resultsGridRef	{ get; set; }
		/// <summary>
		/// Copied from the envelope's TotalItemCount on each successful read, and shown by the
		/// header tools component.
		/// </summary>
		int gridTotalRows { get; set; }
		
		GridSettingsComponent<StudentOrganziationQueryResponseModel> _resultsGridSettings { get; set; }
		/// <summary>
		/// Two-way bound to the grid's PageSize, so a size picked in the pager persists across
		/// re-renders.
		/// </summary>
		int pageSize { get; set; } = 15;

		/// <summary>
		/// The getter builds a new list on each access. The null entry lets the Telerik pager offer
		/// an option for all rows alongside the fixed sizes.
		/// </summary>
		private List<int?> _gridPageSizes {  get => [15, 30, 50, 100, null ]; }

		/// <summary>
		/// Blazor may render once before this await completes, which is why the empty list defaults
		/// matter. It renders again after the lists are loaded.
		/// </summary>
		protected override async Task OnInitializedAsync()
			=> await InitializeLists();

		#region Charts
		ChartDisplay _studentChart { get; set; }
		/// <summary>
		/// Set by ReloadChartData from the grouping member of the first summary row.
		/// </summary>
		string _chartTitle { get; set; }
		private List<ChartDisplay.ChartModelData> _chartData { get; set; } = new();
		/// <summary>
		/// Besides showing the chart, this flag makes every grid read in ReadDataItems reload the
		/// chart data, so the chart follows the current filters.
		/// </summary>
		private bool ViewCharts { get; set; }

		/// <summary>
		/// Only hides the chart and leaves _chartData in place. Opening the chart again fetches
		/// fresh data anyway.
		/// </summary>
		private async Task HandleCloseChartButtonClick() => ViewCharts = false;

		/// <summary>
		/// Bound to a toolbar GridCommandButton. Data is fetched only when the toggle turns charts
		/// on. StateHasChanged is called explicitly so the chart appears or disappears after the
		/// awaited load.
		/// </summary>
		private async void HandleViewChartClick()
		{
			ViewCharts = !ViewCharts;
			if (ViewCharts)
			{
				await ReloadChartData();
			}
			StateHasChanged();
		}

		/// <summary>
		/// Shares cts with ReadDataItems, so a chart reload cancels an in-flight grid read and the
		/// reverse is also true. On a non-success status, the chart data and title keep their
		/// previous values and cts is cleared.
		/// </summary>
		private async Task ReloadChartData()
		{
			if (cts is not null)
			{
				cts.Cancel();
			}
			cts = new();
			var client = _httpClientFactory.CreateClient("AcademicsAPI");
			HttpResponseMessage response;
			try
			{
				// Posts the same request as the last grid read, with summaryDataOnly=true. The
				// reply is read as a ChartDataWrapper instead of a page of rows.
				response = await client.PostAsJsonAsync($"ReportingTools/StudentOrganizations/Query?summaryDataOnly=true", _lastSearchRequest, cts.Token);
			}
			catch (OperationCanceledException)
			{
				// On cancellation the method returns without clearing cts, because the call that
				// cancelled it has already stored its own source there.
				return;
			}
			if (response.IsSuccessStatusCode)
			{
				ChartDisplay.ChartDataWrapper data = await response.Content.ReadFromJsonAsync<ChartDisplay.ChartDataWrapper>();
				// When the reply has no rows, _chartData is left empty.
				_chartData = new();
				// Every row in CurrentPageData is one chart slice. The Member of the first row
				// names the grouping used in the title.
				var modelData = data.CurrentPageData;
				var chartMember = "";
				if (modelData.Any())
				{
					chartMember = modelData.First().Member;

					// Example: slices A(5), B(9) and C(5) come out as B, A, C. The order is by
					// count descending, with Key breaking the tie between A and C.
					_chartData = SetupDrilldowns(modelData).OrderByDescending(o => o.ItemCount).ThenBy(o => o.Key).ToList();
				}
				// When the reply is empty, the title ends with an empty member name and no slices
				// are drawn.
				_chartTitle = "Student Count by " + chartMember;
				StateHasChanged();
			}
			// Clearing cts switches the toolbar back from the loading state to its normal tools on
			// the next render.
			cts = null;
		}

		/// <summary>
		/// Changes each slice in place and returns the same objects as an array. A slice that has
		/// subgroups gets a donut series in Details, named "&lt;Key&gt; &lt;localized BY&gt;
		/// &lt;first subgroup's Member&gt;", with the subgroups ordered by count descending. A
		/// slice without subgroups keeps its Details unchanged.
		/// </summary>
		private ChartDisplay.ChartModelData[] SetupDrilldowns(List<ChartDisplay.ChartModelData> data)
		{
			foreach (var item in data)
			{
				if (item.Subgroups.Any())
				{
					item.Details = new ChartSeriesDescriptor
					{
						Name = $"{item.Key} {_loc["BY"]} {item.Subgroups.First().Member}",
						Data = item.Subgroups.OrderByDescending(o => o.ItemCount
						).ToArray(),
						Type = ChartSeriesType.Donut,
						Field = "ItemCount",
						CategoryField = "Key",
						ExplodeField = "Explode"
					};
				}
			}
			return data.ToArray();
		}
		#endregion
		/// <summary>
		/// Rebind makes the grid raise OnRead, which re-runs ReadDataItems with the grid's current
		/// state.
		/// </summary>
		private async Task HandleRefreshClick()
		{
			RefreshGrid();
		}
		# region search lists
		/// <summary>
		/// Every request is started before any is awaited, so all of them run at the same time. The
		/// three named clients are disposed when the method returns, after all the requests have
		/// completed.
		/// </summary>
		public async Task InitializeLists()
		{
			using var academicsClient = _httpClientFactory.CreateClient("AcademicsAPI");
			using var admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI");
			using var configurationClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

			// The activeOnly=false reference lists include inactive entries, so filters can still
			// match rows that point at inactive values.
			var academicStandingStatusesTask = academicsClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/AcademicStandingStatuses?activeOnly=false");
			var admissionTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/AdmissionsTypes");
			var advisorsTask = _advisorService.GetListAsync();
			var applicantTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/ApplicantTypes");
			var campusesTask = academicsClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Campuses?activeOnly=false");
			var catalogTask = _catalogService.GetListAsync();
			var citizenshipListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Citizenships?activeOnly=false");
			var countriesTask = _countriesService.GetCountriesListAsync();
			var degreesTask = _degreeService.GetListAsync();
			var ethnicityListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Ethnicities?activeOnly=false");
			var gradeLevelsTask = _gradeLevelService.GetListAsync();
			var leadCategoriesTask = admissionsClient.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/LeadCategories?activeOnly=false");
			var leadSourcesTask = _leadSourceService.GetListAsync();
			var maritalStatusListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/MaritalStatuses?activeOnly=false");
			var militaryTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/MilitaryTypes?activeOnly=false");
			var nationalityListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Nationalities?activeOnly=false");
			var programsTask = academicsClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Programs?activeOnly=false");
			var raceListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Races?activeOnly=false");
			var sapstatusesTask = academicsClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/SapStatuses?activeOnly=false");
			var sexListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
			var shiftsTask = _shiftService.GetListAsync();
			var sponsorsTask = _sponsorService.GetListAsync();
			var statusesTask = academicsClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Statuses?activeOnly=false");
			// Status reasons come from a different endpoint and model. Below they are projected to
			// ReferenceItemModel with only Id, Name and Code.
			var statusReasonsTask = academicsClient.GetFromJsonAsync<List<StudentStatusChangeReasonModel>>($"StudentStatusChangeReasons");
			var termsTask = academicsClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Terms?activeOnly=false");
			// Visa statuses are the only list read through the system configuration client.
			var visaStatusesTask = configurationClient.GetFromJsonAsync<List<ReferenceItemModel>>($"ReferenceTypes/VisaStatuses?activeOnly=false");
			var studentOrganizationsTask = _studentOrganizationService.GetListAsync();
			var studentOrganizationTypesTask = _studentOrganizationTypeService.GetListAsync();

			// The continuation runs after every task has finished, so each Result below returns
			// without blocking. If a request failed, reading its Result throws, the assignments
			// after that line are skipped, and the exception surfaces when this await completes.
			await Task.WhenAll(academicStandingStatusesTask, admissionTypesTask, advisorsTask, applicantTypesTask, campusesTask, catalogTask, citizenshipListTask, countriesTask, degreesTask, ethnicityListTask, gradeLevelsTask, leadCategoriesTask, leadSourcesTask, maritalStatusListTask, militaryTypesTask, nationalityListTask, programsTask, raceListTask, sapstatusesTask, sexListTask, shiftsTask, sponsorsTask, statusesTask, statusReasonsTask, termsTask, visaStatusesTask, studentOrganizationsTask, studentOrganizationTypesTask).ContinueWith(_antecedent =>
			{
				_academicStandingStatuses = academicStandingStatusesTask.Result.OrderBy(o => o.Name).ToList();
				_admissionTypes = admissionTypesTask.Result.OrderBy(o => o.Name).ToList();
				// Service results are mapped to the shared option types, copying only Id, Name and
				// Code, after sorting by Name.
				_advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_applicantTypes = applicantTypesTask.Result.OrderBy(o => o.Name).ToList();
				_campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
				_catalogs = catalogTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_citizenships = citizenshipListTask.Result.OrderBy(o => o.Name).ToList();
				_countries = countriesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_degrees = degreesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_ethnicities = ethnicityListTask.Result.OrderBy(o => o.Name).ToList();
				_gradeLevels = gradeLevelsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_leadCategories = leadCategoriesTask.Result.OrderBy(o => o.Name).ToList();
				_leadSources = leadSourcesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_maritalStatuses = maritalStatusListTask.Result.OrderBy(o => o.Name).ToList();
				_militaryTypes = militaryTypesTask.Result.OrderBy(o => o.Name).ToList();
				_nationalities = nationalityListTask.Result.OrderBy(o => o.Name).ToList();
				_programs = programsTask.Result.OrderBy(o => o.Name).ToList();
				_races = raceListTask.Result.OrderBy(o => o.Name).ToList();
				_sapstatuses = sapstatusesTask.Result.OrderBy(o => o.Name).ToList();
				_sexes = sexListTask.Result.OrderBy(o => o.Name).ToList();
				_shifts = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_sponsors = sponsorsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
				_statusReasons = statusReasonsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
				_terms = termsTask.Result.OrderBy(o => o.Name).ToList();
				_visastatuses = visaStatusesTask.Result.OrderBy(o => o.Name).ToList();
				_studentOrganizations = studentOrganizationsTask.Result.OrderBy(o => o.Name).ToList();
				_studentOrganizationTypes = studentOrganizationTypesTask.Result.OrderBy(o => o.Name).ToList();
			});
			// The enrollment levels come from the injected constant lists with no network call.
			// This line runs only after the awaited continuation has finished without throwing.
			_enrollmentLevels = _lists.GetEnrollmentLevelsList();
		}
		#endregion
		/// <summary>
		/// Gives back the values already selected in a column's filter so the multi-select opens
		/// with them checked. Descriptors with a null value are skipped, and the rest are turned
		/// into strings.
		/// </summary>
		private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
		{
			var retVal = new List<string>();
			foreach (FilterDescriptor filterDescriptor in context.FilterDescriptor.FilterDescriptors.ToList())
			{
				if (filterDescriptor.Value != null)
				{
					retVal.Add(filterDescriptor.Value.ToString());
				}
			}
			return retVal;
		}

		/// <summary>
		/// This method applies the selected values as the column filter
		/// </summary>
		/// <param name="listValues"></param>
		/// <param name="context"></param>
		/// <param name="entityName"></param>
		private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
		{
			// The column's composite filter is rebuilt as an OR of IsEqualTo descriptors, one per
			// selected value. For example, picking "Main" and "North" on CampusName gives
			// CampusName == "Main" OR CampusName == "North". An empty selection leaves the
			// composite empty, which removes the column filter.
			var compositeFilterDescriptor = context.FilterDescriptor;
			compositeFilterDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;
			var strJoinField = entityName;
			// The count is taken before the loop because each removal shrinks the collection. The
			// loop therefore always removes the element at index 0.
			var fdCount = compositeFilterDescriptor.FilterDescriptors.Count();
			// Remove previous filters before continuing
			for (var i = 0; i < fdCount; i++)
			{
				compositeFilterDescriptor.FilterDescriptors.Remove(compositeFilterDescriptor.FilterDescriptors.ElementAt(0));
			}

			// This check runs after the old descriptors are removed, so when the error is shown
			// the column is left with no filter.
			if (strJoinField is null)
			{
				notifier.ShowError("Reopen filter menu");
				return;
			}

			foreach (var value in listValues)
			{
				compositeFilterDescriptor.FilterDescriptors.Add(new FilterDescriptor
				{
					Member = strJoinField,
					Operator = FilterOperator.IsEqualTo,
					Value = value,
					MemberType = typeof(string)
				});
			}
		}

		#region CRUD methods

		private void RefreshGrid()
		{
			_resultsGridRef.Rebind();
		}
		
		/// <summary>
		/// Raised by the grid for every page, sort, filter, group, search or Rebind, so all data
		/// loading goes through the server query.
		/// </summary>
		private async Task ReadDataItems(GridReadEventArgs args)
		{
			// perform the database search
			if (cts is not null)
			{
				cts.Cancel();
			}
			cts = new();
			// Changes args.Request in place before the POST. The widened search therefore reaches
			// the server and is also saved as the last request that the chart replays.
			SetupSearchFields(args);

			var client = _httpClientFactory.CreateClient("AcademicsAPI");

			HttpResponseMessage response;
			try
			{
				response = await client.PostAsJsonAsync($"ReportingTools/StudentOrganizations/Query", args.Request, cts.Token);
			}
			catch (OperationCanceledException)
			{
				return;
			}
			// Only a read whose POST finished without cancellation replaces the request that the
			// chart replays.
			_lastSearchRequest = args.Request;

			// Any status other than 200 leaves args.Data, args.Total and gridTotalRows unchanged.
			if (response.StatusCode == HttpStatusCode.OK)
			{
				var envelope = await response.Content.ReadFromJsonAsync<DataEnvelope<StudentOrganziationQueryResponseModel>>();

				// When the grid is grouped, the server returns groups in GroupedData instead of
				// flat page rows. GroupDataHelpers rebuilds the group objects the grid expects.
				if (args.Request.Groups.Count > 0)
				{
					var groupedData = GroupDataHelpers.DeserializeGroups<StudentOrganziationQueryResponseModel>(envelope.GroupedData);
					args.Data = groupedData.Cast<object>().ToList();
				}
				else
				{
					args.Data = envelope.CurrentPageData.Cast<object>().ToList();
				}
				// Total drives the pager's page count, and gridTotalRows carries the same number
				// to the header tools.
				args.Total = envelope.TotalItemCount;
				gridTotalRows = args.Total;
			}
			cts = null;
			// Runs after the read has stored _lastSearchRequest, so the chart summarizes exactly
			// what the grid now shows.
			if (ViewCharts)
			{
				await ReloadChartData();
			}
		}

		/// <summary>
		/// Finds the composite filter that the search box added, by matching its first descriptor's
		/// value against the grid's search text, and appends Contains conditions on Name and
		/// FirstName. For example, typing "smi" adds Name contains "smi" and FirstName contains
		/// "smi" next to the StudentIdentifier condition. Nothing changes when there are no
		/// filters, no search filter, or the search text is null or empty.
		/// </summary>
		private void SetupSearchFields(GridReadEventArgs args)
		{
			if (args.Request.Filters.Any() && (_resultsGridRef.GetState().SearchFilter as CompositeFilterDescriptor)?.FilterDescriptors[0] is FilterDescriptor searchFilter && searchFilter.Value?.ToString() is not null and not "" and string searchValue)
			{
				foreach (CompositeFilterDescriptor filter in args.Request.Filters)
				{
					if (searchValue == ((FilterDescriptor)filter.FilterDescriptors[0]).Value?.ToString())
					{
						filter.FilterDescriptors.Add(new FilterDescriptor()
						{
							Member = "Name",
							MemberType = typeof(string),
							Value = searchValue,
							Operator = FilterOperator.Contains
						});
						filter.FilterDescriptors.Add(new FilterDescriptor()
						{
							Member = "FirstName",
							MemberType = typeof(string),
							Value = searchValue,
							Operator = FilterOperator.Contains
						});
						// Only the first matching composite is widened. Without the break, a
						// column filter with the same value could also get the extra descriptors.
						break;
					}
				}
			}
		}
		#endregion

		#region common grid methods

		// This method is used to track when the grid filter descriptors change so as to clear the selected ids and allow the user to make sure
		// that their bulk selections are still what they expect to see
		private void OnResultsGridStateChangedHandler(GridStateEventArgs<StudentOrganziationQueryResponseModel> args)
		{
			// Only filter changes clear the selection. Paging, sorting and other state changes
			// keep the rows the user has selected.
			if (args.PropertyName == "FilterDescriptors")
			{
				gridSelectedItems = new List<StudentOrganziationQueryResponseModel>();
			}
		}
		#endregion

		#region Actions
		/// <summary>
		/// Cancel the current search
		/// </summary>
		private void HandleCancelSearchClick()
		{
			// Cancelling makes the awaited PostAsJsonAsync throw OperationCanceledException.
			// ReadDataItems or ReloadChartData catches it and returns. Setting cts to null
			// switches the toolbar back, because this button is rendered only while a request is
			// in flight.
			cts.Cancel();
			cts = null;
		}
		#endregion

		#region markup
		/// <summary>
		/// AuthorizeView renders the report only for an authenticated user and a plain message
		/// otherwise. The style block is added after the AuthorizeView whichever branch renders.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<AuthorizeView>(0);
			builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderReport));
			builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
				notAuthorized.AddMarkupContent(0, "<span>please login first</span>")));
			builder.CloseComponent();
			builder.AddMarkupContent(3, "<style>\n\t.k-listview-header,\n\t.k-listview-content {\n\t\tpadding: 20px;\n\t}\n\n\t.k-listview-content {\n\t\tpadding: 20px;\n\t\tdisplay: grid;\n\t\tgrid-template-columns: repeat(auto-fill, 250px);\n\t\tgap: 30px 20px;\n\t}\n\n\t.top {\n\t\tvertical-align: top;\n\t}\n\n\t.card-hidden {\n\t\tvisibility: hidden;\n\t}\n\n</style>");
		}

		/// <summary>
		/// Wraps the report in a padded TelerikCard whose header and body are rendered by
		/// RenderCardHeader and RenderCardBody.
		/// </summary>
		private void RenderReport(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "p-2");
			builder.OpenComponent<TelerikCard>(2);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
			{
				card.OpenComponent<CardHeader>(0);
				card.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
				card.CloseComponent();
				card.OpenComponent<CardBody>(2);
				card.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
				card.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseElement();
		}

		private void RenderCardHeader(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "span");
			builder.AddAttribute(1, "class", "h5");
			builder.AddContent(2, _loc["STUDENT_ORGANIZATIONS_GRID_REPORT"].Value);
			builder.CloseElement();
			// The tools component gets the total row count, the current selection and the grid
			// reference. On the first render that reference is still null, because it is captured
			// later in RenderCardBody.
			builder.OpenComponent<GridStudentToolsComponent<StudentOrganziationQueryResponseModel>>(3);
			builder.AddAttribute(4, "TotalRows", gridTotalRows);
			builder.AddAttribute(5, "SelectedItems", gridSelectedItems);
			builder.AddAttribute(6, "GridRef", _resultsGridRef);
			builder.AddAttribute(7, "Area", "ReportingTools");
			builder.AddAttribute(8, "ReportName", "StudentOrganizationsList");
			builder.CloseComponent();
		}

		/// <summary>
		/// The chart block uses sequence numbers 0 to 6 and the grid starts at 7. Each sequence
		/// number stays tied to one source position whether or not the chart branch renders, which
		/// keeps Blazor's diffing stable.
		/// </summary>
		private void RenderCardBody(RenderTreeBuilder builder)
		{
			if (ViewCharts)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "pb-4");
				builder.OpenComponent<ChartDisplay>(2);
				builder.AddAttribute(3, "OnClose", EventCallback.Factory.Create(this, HandleCloseChartButtonClick));
				builder.AddAttribute(4, "Data", _chartData);
				builder.AddAttribute(5, "ChartTitle", _chartTitle);
				builder.AddComponentReferenceCapture(6, value => _studentChart = (ChartDisplay)value);
				builder.CloseComponent();
				builder.CloseElement();
			}
			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "style", "width:100%; height: calc(100vh - 15rem);");
			builder.OpenComponent<TelerikGrid<StudentOrganziationQueryResponseModel>>(9);
			// With OnRead bound, the grid holds no local data, and paging, sorting, filtering and
			// grouping all go through ReadDataItems.
			builder.AddAttribute(10, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
			builder.AddAttribute(11, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<StudentOrganziationQueryResponseModel>>(this, OnResultsGridStateChangedHandler));
			builder.AddAttribute(12, "Pageable", true);
			builder.AddAttribute(13, "Sortable", true);
			builder.AddAttribute(14, "SelectionMode", GridSelectionMode.Multiple);
			builder.AddAttribute(15, "Width", "100%");
			builder.AddAttribute(16, "Height", "100%");
			builder.AddAttribute(17, "Resizable", true);
			builder.AddAttribute(18, "Reorderable", true);
			builder.AddAttribute(19, "FilterMode", GridFilterMode.FilterMenu);
			builder.AddAttribute(20, "Groupable", true);
			builder.AddAttribute(21, "ScrollMode", GridScrollMode.Scrollable);
			builder.AddAttribute(22, "ShowColumnMenu", true);
			builder.AddAttribute(23, "SelectedItems", gridSelectedItems);
			// Together with the SelectedItems attribute, this keeps gridSelectedItems in step with
			// the grid's checkbox selection.
			builder.AddAttribute(24, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<StudentOrganziationQueryResponseModel>>(this, value => gridSelectedItems = value));
			builder.AddAttribute(25, "PageSize", pageSize);
			builder.AddAttribute(26, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
			builder.AddAttribute(27, "GridSettings", (RenderFragment)(settings =>
			{
				settings.OpenComponent<GridPagerSettings>(0);
				settings.AddAttribute(1, "InputType", PagerInputType.Input);
				settings.AddAttribute(2, "PageSizes", _gridPageSizes);
				settings.CloseComponent();
			}));
			// AllPages makes the Excel export cover every page of the result instead of only the
			// page on screen.
			builder.AddAttribute(28, "GridExport", (RenderFragment)(export =>
			{
				export.OpenComponent<GridExcelExport>(0);
				export.AddAttribute(1, "FileName", "studentfirst-studentorganizations-export");
				export.AddAttribute(2, "AllPages", true);
				export.CloseComponent();
			}));
			builder.AddAttribute(29, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
			builder.AddAttribute(30, "GridColumns", (RenderFragment)RenderColumns);
			// Stores the grid instance so other methods can call Rebind and GetState.
			builder.AddComponentReferenceCapture(31, value => _resultsGridRef = (TelerikGrid<StudentOrganziationQueryResponseModel>)value);
			builder.CloseComponent();
			builder.CloseElement();
		}

		/// <summary>
		/// While cts is non-null, the toolbar shows a loading label, a loader and a cancel button.
		/// Otherwise it shows the chart toggle, the search box, Excel export and refresh.
		/// </summary>
		private void RenderToolBar(RenderTreeBuilder builder)
		{
			if (cts != null)
			{
				builder.OpenElement(0, "span");
				builder.AddContent(1, _loc["LOADING"].Value);
				// The non-breaking space keeps a gap between the loading text and the loader.
				builder.AddContent(2, " \u00A0");
				builder.CloseElement();
				builder.OpenComponent<TelerikLoader>(3);
				builder.CloseComponent();
				builder.OpenComponent<TelerikButton>(4);
				builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
				builder.AddAttribute(6, "ChildContent", (RenderFragment)(button =>
				{
					button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
					button.AddContent(1, _loc["CANCEL"].Value);
				}));
				builder.CloseComponent();
			}
			else
			{
				// The spacer pushes the buttons after it to the far side of the toolbar.
				builder.AddMarkupContent(10, "<span class=\"k-toolbar-spacer\"></span>");
				builder.OpenComponent<GridCommandButton>(11);
				builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleViewChartClick));
				builder.AddAttribute(13, "ChildContent", (RenderFragment)(button =>
				{
					button.OpenElement(0, "i");
					button.AddAttribute(1, "title", _loc["VIEW_CHARTS"].Value);
					button.AddAttribute(2, "style", "color: blue;");
					button.AddAttribute(3, "class", "far fa-chart-pie");
					button.CloseElement();
				}));
				builder.CloseComponent();
				builder.OpenComponent<GridSearchBox>(14);
				// The search fires after one second without typing, which limits how often
				// ReadDataItems is called while the user types.
				builder.AddAttribute(15, "Fields", (IList<string>)searchFields);
				builder.AddAttribute(16, "DebounceDelay", 1000);
				builder.CloseComponent();
				builder.OpenComponent<GridCommandButton>(17);
				// The built-in ExcelExport command exports with the GridExcelExport settings given
				// in RenderCardBody.
				builder.AddAttribute(18, "Command", "ExcelExport");
				builder.AddAttribute(19, "ChildContent", (RenderFragment)(button =>
				{
					button.OpenElement(0, "i");
					button.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
					button.AddAttribute(2, "style", "color: green;");
					button.AddAttribute(3, "class", "far fa-file-excel");
					button.CloseElement();
				}));
				builder.CloseComponent();
				builder.OpenComponent<GridCommandButton>(20);
				builder.AddAttribute(21, "Title", _loc["REFRESH"].Value);
				builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
				builder.AddAttribute(23, "ChildContent", (RenderFragment)(button =>
					button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
				builder.CloseComponent();
			}
		}

		private void RenderColumns(RenderTreeBuilder builder)
		{
			// SelectAllMode.All makes the header checkbox select every row in the data set, not
			// only the current page.
			builder.OpenComponent<GridCheckboxColumn>(0);
			builder.AddAttribute(1, "ShowColumnMenu", false);
			builder.AddAttribute(2, "ShowColumnChooser", false);
			builder.AddAttribute(3, "VisibleInColumnChooser", false);
			builder.AddAttribute(4, "SelectAll", true);
			builder.AddAttribute(5, "SelectAllMode", GridSelectAllMode.All);
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(10);
			builder.AddAttribute(11, "Width", "180px");
			builder.AddAttribute(12, "Field", "Name");
			builder.AddAttribute(13, "Title", _loc["NAME"].Value);
			builder.AddAttribute(14, "Template", (RenderFragment<object>)(nameContext => template =>
			{
				if (nameContext is StudentOrganziationQueryResponseModel student)
				{
					// Each name links to its student through StudentLinkButton, using the row's
					// StudentId.
					template.OpenComponent<StudentLinkButton>(0);
					template.AddAttribute(1, "StudentId", student.StudentId);
					template.AddAttribute(2, "LinkText", student.Name);
					template.CloseComponent();
				}
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(20);
			builder.AddAttribute(21, "Visible", (bool?)false);
			builder.AddAttribute(22, "VisibleInColumnChooser", true);
			builder.AddAttribute(23, "Width", "150px");
			builder.AddAttribute(24, "Field", "FirstName");
			builder.AddAttribute(25, "Title", _loc["FIRST_NAME"].Value);
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(30);
			builder.AddAttribute(31, "Visible", (bool?)false);
			builder.AddAttribute(32, "VisibleInColumnChooser", true);
			builder.AddAttribute(33, "Width", "150px");
			builder.AddAttribute(34, "Field", "LastName");
			builder.AddAttribute(35, "Title", _loc["LAST_NAME"].Value);
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(40);
			builder.AddAttribute(41, "Visible", (bool?)true);
			builder.AddAttribute(42, "VisibleInColumnChooser", false);
			builder.AddAttribute(43, "Width", "150px");
			builder.AddAttribute(44, "Field", "StudentIdentifier");
			builder.AddAttribute(45, "Title", _loc["STUDENT_NUMBER"].Value);
			builder.AddAttribute(46, "Template", (RenderFragment<object>)(idContext => template =>
			{
				if (idContext is StudentOrganziationQueryResponseModel student)
				{
					template.OpenComponent<StudentLinkButton>(0);
					template.AddAttribute(1, "StudentId", student.StudentId);
					// Rows with a null or empty identifier show the localized placeholder text, so
					// the link still has a label.
					template.AddAttribute(2, "LinkText", string.IsNullOrEmpty(student.StudentIdentifier) ? _loc["NO_STUDENT_ID"].Value : student.StudentIdentifier);
					template.CloseComponent();
				}
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(50);
			builder.AddAttribute(51, "Width", "150px");
			builder.AddAttribute(52, "Visible", (bool?)false);
			builder.AddAttribute(53, "VisibleInColumnChooser", true);
			builder.AddAttribute(54, "Field", "StatusName");
			builder.AddAttribute(55, "Title", _loc["STUDENT_STATUS"].Value);
			// The list is passed as a lambda so it is read when the menu renders. That way it
			// picks up the list InitializeLists put in place instead of the empty default.
			builder.AddAttribute(56, "FilterMenuTemplate", SelectFilterTemplate(() => _statuses, "StatusName"));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(60);
			builder.AddAttribute(61, "Width", "150px");
			builder.AddAttribute(62, "Visible", (bool?)false);
			builder.AddAttribute(63, "VisibleInColumnChooser", true);
			builder.AddAttribute(64, "Field", "CampusName");
			builder.AddAttribute(65, "Title", _loc["CAMPUS"].Value);
			builder.AddAttribute(66, "FilterMenuTemplate", SelectFilterTemplate(() => _campuses, "CampusName"));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(70);
			builder.AddAttribute(71, "Width", "150px");
			builder.AddAttribute(72, "Visible", (bool?)false);
			builder.AddAttribute(73, "VisibleInColumnChooser", true);
			builder.AddAttribute(74, "Field", "ProgramName");
			builder.AddAttribute(75, "Title", _loc["PROGRAM"].Value);
			builder.AddAttribute(76, "FilterMenuTemplate", SelectFilterTemplate(() => _programs, "ProgramName"));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(80);
			builder.AddAttribute(81, "Width", "150px");
			builder.AddAttribute(82, "Field", "StudentOrganizationName");
			builder.AddAttribute(83, "Title", _loc["STUDENT_ORGANIZATION"].Value);
			builder.AddAttribute(84, "FilterMenuTemplate", SelectFilterTemplate(() => _studentOrganizations, "StudentOrganizationName"));
			builder.CloseComponent();

			// No Visible attribute is set, so this column shows by default and can still be hidden
			// from the column chooser.
			builder.OpenComponent<GridColumn>(90);
			builder.AddAttribute(91, "Width", "150px");
			builder.AddAttribute(92, "VisibleInColumnChooser", true);
			builder.AddAttribute(93, "Field", "StudentOrganizationTypeName");
			builder.AddAttribute(94, "Title", _loc["STUDENT_ORGANIZATION_TYPE"].Value);
			builder.AddAttribute(95, "FilterMenuTemplate", SelectFilterTemplate(() => _studentOrganizationTypes, "StudentOrganizationTypeName"));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(100);
			builder.AddAttribute(101, "VisibleInColumnChooser", true);
			builder.AddAttribute(102, "Width", "120px");
			builder.AddAttribute(103, "Field", "StartDate");
			builder.AddAttribute(104, "Title", _loc["EFFECTIVE_DATE"].Value);
			builder.AddAttribute(105, "Template", (RenderFragment<object>)(itemContext => template =>
			{
				var item = itemContext as StudentOrganziationQueryResponseModel;
				template.OpenElement(0, "span");
				// Dates are formatted in the current culture's short date pattern.
				template.AddContent(1, item.StartDate.ToShortDateString());
				template.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(110);
			builder.AddAttribute(111, "VisibleInColumnChooser", true);
			builder.AddAttribute(112, "Width", "120px");
			builder.AddAttribute(113, "Field", "EndDate");
			builder.AddAttribute(114, "Title", _loc["END_DATE"].Value);
			builder.AddAttribute(115, "Template", (RenderFragment<object>)(itemContext => template =>
			{
				var item = itemContext as StudentOrganziationQueryResponseModel;
				// A missing end date renders a non-breaking space so the cell is not left empty.
				if (item.EndDate.HasValue)
				{
					template.OpenElement(0, "span");
					template.AddContent(1, item.EndDate.Value.ToShortDateString());
					template.CloseElement();
				}
				else
				{
					template.AddMarkupContent(2, "<span>&nbsp;</span>");
				}
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// The multi-select uses Name as both its text and its value. The chosen names become
		/// IsEqualTo filters on the given field. For example, choosing the campus "North" filters
		/// CampusName == "North", so the list's Name values must match what the server returns in
		/// that column.
		/// </summary>
		private RenderFragment<FilterMenuTemplateContext> SelectFilterTemplate<TItem>(Func<List<TItem>> data, string field)
			=> columnFilterContext => builder =>
			{
				builder.OpenComponent<TelerikMultiSelect<TItem, string>>(0);
				builder.AddAttribute(1, "Data", data());
				builder.AddAttribute(2, "Value", GetSelectFilterValues(columnFilterContext));
				builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => HandleSelectFilterValueChanged(values, columnFilterContext, field)));
				builder.AddAttribute(4, "ValueField", "Name");
				builder.AddAttribute(5, "Filterable", true);
				builder.AddAttribute(6, "TextField", "Name");
				builder.CloseComponent();
			};
		#endregion
	}
}
