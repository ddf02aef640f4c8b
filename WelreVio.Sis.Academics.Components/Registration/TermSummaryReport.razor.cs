/*
 * Code-behind for a Blazor component that shows a term's registration summary in a Telerik grid.
 * On initialization it takes the term from the TermId parameter, or from the user's saved "Term"
 * preference when that parameter is 0, loads the summary rows, and then fetches campus, status,
 * program and advisor lookup lists in parallel. Choosing a term in the drop-down reloads the rows,
 * and clicking a student name opens that student's summary in a new browser window. Two helpers
 * connect a multi-select filter menu to the grid's composite filter: one writes the selected
 * values as OR-ed equality checks, and the other reads them back.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Sis.Academics.Components.Registration
{
	public partial class TermSummaryReport
	{
		[Inject]
		private IUserProfileService _userProfileService { get; set; }

		[Inject]
		private IAdvisorsService _advisorService { get; set; }

		[Inject]
		private IJSRuntime jsRuntime { get; set; }

		[Inject]
		private NavigationManager _navigationManager { get; set; }

		[Inject]
		private ITermsService _termService { get; set; }

		[Inject]
		private IHttpClientFactory _httpClientFactory { get; set; }

		[Inject]
		private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

		[CascadingParameter]
		public NotificationComponent notifier { get; set; }

		[Parameter]
		public int TermId { get; set; }

		bool pageable { get; set; }

		private int pageSize { get; set; } = 15;

		/// <summary>
		/// Page size choices offered by the grid; the list is rebuilt on each read.
		/// </summary>
		private List<int?> _gridPageSizes
		{
			get
			{
				return new List<int?> { 15, 30, 50, 100 };
			}
		}

		private List<TermRegistrationSummaryModel> Data { get; set; } = new List<TermRegistrationSummaryModel>();

		private int _selectedTermId { get; set; }

		private IEnumerable<TermRegistrationSummaryModel> gridSelectedItems { get; set; } = new List<TermRegistrationSummaryModel>();

		private List<SelectOptionModel> _advisors { get; set; } = new List<SelectOptionModel>();

		private List<SelectOptionModel> _campuses { get; set; } = new List<SelectOptionModel>();

		private List<SelectOptionModel> _programs { get; set; } = new List<SelectOptionModel>();

		private List<SelectOptionModel> _statuses { get; set; } = new List<SelectOptionModel>();

		private TelerikGrid<TermRegistrationSummaryModel> _gridRef { get; set; }

		private int gridTotalRows { get; set; }

		protected override async Task OnInitializedAsync()
		{
			_selectedTermId = TermId;

			if (_selectedTermId == 0)
			{
				// The preference is requested with "0" as its default; a null from GetIntValue
				// becomes 0 through GetValueOrDefault.
				var preference = await _userProfileService.GetPreferenceAsync("Term", 0.ToString());
				_selectedTermId = preference.GetIntValue().GetValueOrDefault();
			}

			// Rows are loaded before the lookup lists, so the grid data arrives first.
			await RefreshList();

			await InitializeLists();
		}

		/// <summary>
		/// Initialize the data lists used for lookup tables.
		/// </summary>
		public async Task InitializeLists()
		{
			using var client = _httpClientFactory.CreateClient("AcademicsAPI");

			var campusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");
			var statusesTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");
			var programsTask = client.GetFromJsonAsync<SelectOptionModel[]>("ReferenceTypes/Programs?activeOnly=false");
			var advisorsTask = _advisorService.GetListAsync(false);

			// start new async tasks in parallel
			await Task.WhenAll(campusesTask, statusesTask, programsTask, advisorsTask).ContinueWith(_antecedent =>
			{
				_campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
				_statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
				_programs = programsTask.Result.OrderBy(o => o.Name).ToList();
				// Advisors are mapped to SelectOptionModel, keeping Id, Name and Code, so all four
				// lookups share one type.
				_advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel() { Id = s.Id, Name = s.Name, Code = s.Code }).ToList();
			});
		}

		private async Task RefreshList()
		{
			Data = await _termService.GetRegistrationSummary(_selectedTermId, false);

			// The row total is the loaded count; for example, 42 summary rows set it to 42.
			gridTotalRows = Data.Count();
		}

		private async Task HandleTermDropDownChange(int value)
		{
			// A value of 0 is ignored, which keeps the current term and rows.
			if (value != 0)
			{
				_selectedTermId = value;

				// Data is emptied first so the grid shows no stale rows while the new term loads.
				Data = new List<TermRegistrationSummaryModel>();

				await RefreshList();
			}
		}

		private async Task HandleStudentNameClick(int studentId)
		{
			var uri = $"/students/{studentId}/summary";
			// This calls the browser's window.open with "_blank"; for example, student 7 opens
			// /students/7/summary in a new tab or window.
			await jsRuntime.InvokeVoidAsync("open", uri, "_blank");
		}

		private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
		{
			CompositeFilterDescriptor currentDescriptor = context.FilterDescriptor;
			// Or makes a row match when it equals any one of the selected values.
			currentDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;

			// The count is taken once, and the first descriptor is removed that many times, so the
			// list ends up empty.
			int size = currentDescriptor.FilterDescriptors.Count();
			for (int i = 0; i < size; i++)
			{
				currentDescriptor.FilterDescriptors.Remove(currentDescriptor.FilterDescriptors.ElementAt(0));
			}

			string memberName = entityName;
			// Without a member name the filter stays empty and the user is asked to reopen the
			// menu.
			if (memberName == null)
			{
				notifier.ShowError("Reopen filter menu");
				return;
			}

			// Each value becomes one string equality test; for example, ["A","B"] gives Member ==
			// "A" OR Member == "B", and an empty list leaves no filter.
			foreach (var item in listValues)
			{
				currentDescriptor.FilterDescriptors.Add(new FilterDescriptor
				{
					Member = memberName,
					Operator = FilterOperator.IsEqualTo,
					Value = item,
					MemberType = typeof(string)
				});
			}
		}

		private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
		{
			List<string> selectedValues = new List<string>();
			// The loop runs over a copy made by ToList and casts each child to FilterDescriptor;
			// children whose Value is null are skipped.
			foreach (FilterDescriptor item in context.FilterDescriptor.FilterDescriptors.ToList())
			{
				if (item.Value != null)
				{
					selectedValues.Add(item.Value.ToString());
				}
			}

			return selectedValues;
		}
	}
}
