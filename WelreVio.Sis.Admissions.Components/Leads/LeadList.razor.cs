/*
 * A routed Blazor page lists admissions leads in a Telerik grid whose rows are loaded on demand by
 * posting the grid's data request to the admissions API. The render tree is built by hand: an
 * AuthorizeView wraps the content, and signed-in users get a card with an optional saved-view
 * selector, the grid, its toolbar and multi-select filter menus backed by reference lists.
 * ReadDataItems serves every grid read: it widens the search filter, posts the request, unpacks
 * grouped or flat data, and loads the reference lists while the campus list is still empty.
 * Selected rows feed an email flow: their ids are captured and ViewEmailPage shows a
 * SendEmailManually card while the grid card is hidden by a CSS class.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IProgramsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using Telerik.Blazor.Components.Pager;
using Telerik.DataSource;
using System.Net.Http.Json;
using Telerik.FontIcons;
using System.Linq;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions;
using System;
using WelreVio.Sis.WebApp.Shared.Extensions.Telerik;
using System.Text.Json;

namespace WelreVio.Sis.Admissions.Components.Leads
{
    [Route("/admissions/leads")]
    public partial class LeadList : ComponentBase
	{
        private const int MinimumAcceptedStatusTypeId = 30;

		/// <summary>
		/// Each of these services supplies one reference list in RefreshLists; Blazor throws when
		/// the component is created if any [Inject] service is not registered.
		/// </summary>
		[Inject] protected IShiftsService _shiftService { get; set; } = default!;
		[Inject] protected ICatalogsService _catalogService { get; set; } = default!;
		[Inject] protected ILeadSourcesService _leadSourceService { get; set; } = default!;
		[Inject] protected ISponsorsService _sponsorService { get; set; } = default!;
		[Inject] protected IProgramsService _programService { get; set; } = default!;
		[Inject] protected ITermsService _termService { get; set; } = default!;
		[Inject] protected IStatusesService _statusService { get; set; } = default!;
		[Inject] protected ICampusesService _campusService { get; set; } = default!;
		[Inject] protected IUserProfileService _userProfileService { get; set; } = default!;
        [Inject] protected IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] protected NavigationManager _navigationManager { get; set; } = default!;
        /// <summary>
        /// Cascaded from an ancestor; when true the toolbar leaves out the add and email buttons,
        /// and it stays false if nothing cascades a bool.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; } = default!;
        /// <summary>
        /// This flag drives both RenderCardHeader, which renders the settings component only when
        /// it is true, and HandleGridStateInit, which calls that component only when it is true, so
        /// leadsGridSettings is only used when it has been captured.
        /// </summary>
        [Parameter] public bool ShowViewSelector { get; set; } = true; // Defaults to true, but can be overridden.

        /// <summary>
        /// Must be cascaded by an ancestor, because SendEmailHandler calls it to warn when no rows
        /// are selected.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        /// <summary>
        /// Two named clients are created from this factory, "AdmissionsAPI" for the lead query and
        /// "SystemConfigurationAPI" for visa statuses, so both names must be configured at startup.
        /// </summary>
        [Inject] protected IHttpClientFactory _httpClientFactory { get; set; } = default!;
		List<ApplicantGridQueryResultModel> _items { get; set; } = new();
		/// <summary>
		/// Assigned by the component reference capture in RenderCardBody, so it is null until the
		/// grid has rendered once; RefreshGrid checks for that, and SetupSearchFields reads its
		/// state during reads.
		/// </summary>
		TelerikGrid<ApplicantGridQueryResultModel> applicantsGrid { get; set; } = default!;
		/// <summary>
		/// The option lists start empty and are replaced wholesale by RefreshLists; an empty
		/// CampusNameOptions is the signal ReadDataItems uses to load all of them again.
		/// </summary>
		List<ReferenceItemModel> CampusNameOptions { get; set; } = new List<ReferenceItemModel>();

		/// <summary>
		/// Not loaded from a service: RefreshLists fills it with fixed ids 1, 2 and 3, and the
		/// status filter uses those ids as its values.
		/// </summary>
		List<ReferenceItemModel> StatusNameOptions { get; set; } = new List<ReferenceItemModel>();

		List<ReferenceItemModel> TermNameOptions { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> ShiftNameOptions { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> ProgramNameOptions { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> LeadSourceNameOptions { get; set; } = new List<ReferenceItemModel>();
		List<ReferenceItemModel> VisaStatusesNameOptions { get; set; } = new List<ReferenceItemModel>();
		private ApplicantGroupMembersModel _members = new();

        /// <summary>
        /// Captured only when ShowViewSelector is true, since only then does RenderCardHeader
        /// render the settings component.
        /// </summary>
        private GridSettingsComponent<ApplicantGridQueryResultModel> leadsGridSettings { get; set; } = default!;

        /// <summary>
        /// Two-way bound to the grid's SelectedItems; HandleGridStateChanged resets it whenever the
        /// filters change, so the email action only sees rows chosen under the current filter.
        /// </summary>
        IEnumerable<ApplicantGridQueryResultModel> gridSelectedItems { get; set; } = new List<ApplicantGridQueryResultModel>();
		/// <summary>
		/// Set only by the ViewEmailPage setter; "card-hidden" is defined in the style block in
		/// BuildRenderTree as visibility hidden, so the grid card stays in the render tree while
		/// the email card is shown.
		/// </summary>
		private string applicantCardClass { get; set; } = "";
        /// <summary>
        /// Passed to the GridSearchBox; each entry must be a property name of
        /// ApplicantGridQueryResultModel, because the grid builds its search filter against these
        /// members.
        /// </summary>
        private string[] searchableFields { get; set; } = new string[] { "FirstName", "LastName", "FullName", "EmailAddress", "PersonalEmailAddress" };
        bool _sendEnabled { get; set; } = true;

        private bool _viewEmailPage = false;
        /// <summary>
        /// Area and EmailOrigin are handed unchanged to SendEmailManually in RenderSendEmail.
        /// </summary>
        string Area { get; set; } = "Admissions";
        string EmailOrigin { get; set; } = "LeadList";
        /// <summary>
        /// A snapshot of the selected lead ids, taken when the email button is clicked and passed
        /// to SendEmailManually.
        /// </summary>
        List<int> applicantIds { get; set; } = new List<int>();
        /// <summary>
        /// The setter keeps applicantCardClass in step with the flag and forces a re-render;
        /// SendEmailManually also sets it through the ViewEmailPageChanged callback, which is how
        /// closing the email view shows the grid card again.
        /// </summary>
        bool ViewEmailPage
        {
            get { return _viewEmailPage; }
            set
            {
                _viewEmailPage = value;
                applicantCardClass = _viewEmailPage ? "card-hidden" : "";
                StateHasChanged();
            }
        }
        bool pageable { get; set; } = default!;
        /// <summary>
        /// A new list is built on each access; the initial pageSize of 15 is its first entry.
        /// </summary>
        List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100 };
        protected override Task OnInitializedAsync()
		{
			return base.OnInitializedAsync();            
		}

		/// <summary>
		/// Refreshing only rebinds the grid, which makes it raise OnRead again and so call
		/// ReadDataItems with its current paging, sorting and filters.
		/// </summary>
		private void HandleRefreshClick() => RefreshGrid();
        int pageSize { get; set; } = 15;
        void RefreshGrid()
		{
			// The grid reference is not captured before the first render, so a click at that point
			// does nothing.
			if (applicantsGrid is null) return;
            applicantsGrid.Rebind();
		}

        /// <summary>
        /// Runs when the grid builds its first state; with the view selector shown, the settings
        /// component is given the state args so it can apply its default saved view.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<ApplicantGridQueryResultModel> args)
        {
            if (ShowViewSelector)
            {
                await leadsGridSettings.OpenDefaultView(args);
            }
        }

        /// <summary>
        /// Only a change to the filter descriptors clears the selection; paging, sorting or
        /// grouping changes leave the selected rows as they are.
        /// </summary>
        private void HandleGridStateChanged(GridStateEventArgs<ApplicantGridQueryResultModel> args)
        {
            if(args.PropertyName == "FilterDescriptors")
            {
                gridSelectedItems = new List<ApplicantGridQueryResultModel>();
            }
        }

        /// <summary>
        /// Reads the values already set in a column's composite filter so the multi-select opens
        /// with them chosen; e.g. children Status == 1 and Status == 3 give [1, 3]. Every child
        /// must be a plain FilterDescriptor whose Value is a T, or a cast throws; null values are
        /// skipped.
        /// </summary>
        private List<T> GetSelectFilterValues<T>(FilterMenuTemplateContext context)
        {
            List<T> listValues = new List<T>();
			var filterDescriptor = context.FilterDescriptor.FilterDescriptors.ToList();

            foreach (var item in filterDescriptor)
			{
				var descriptor = (FilterDescriptor)item;
				if (descriptor.Value != null)
				{
					listValues.Add((T)descriptor.Value);
				}
				
			}
			return listValues;
		}

        /// <summary>
        /// Rewrites the column's composite filter as an OR of IsEqualTo descriptors, one per
        /// selected value; e.g. choosing two shifts yields Shift equals the first OR Shift equals
        /// the second. Clearing first drops values the user deselected, and an empty list leaves
        /// the composite with no children.
        /// </summary>
        private void HandleSelectFilterValueChanged<T>(List<T> listValues, FilterMenuTemplateContext context)
        {
			var filters = context.FilterDescriptor;
			filters.LogicalOperator = FilterCompositionLogicalOperator.Or;
			var memberName = context.FilterDescriptor.GetFilterMember();

			filters.FilterDescriptors.Clear();

			foreach (T value in listValues) {
				filters.FilterDescriptors.Add(new FilterDescriptor()
				{
					Member = memberName,
					Operator = FilterOperator.IsEqualTo,
					Value = value,
					MemberType = typeof(T)
				});
			}
		}

        /// <summary>
        /// String form for the name-valued columns (Program, Campus, Shift, StartTerm, LeadSource,
        /// VisaStatus); the Status column calls the generic version with int instead.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            return GetSelectFilterValues<string>(context);
        }

        /// <summary>
        /// String form of the handler, paired with the string GetSelectFilterValues for the same
        /// columns.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context)
        {
            HandleSelectFilterValueChanged<string>(listValues, context);
        }

        /// <summary>
        /// Handles every grid read: the search filter is widened first, then the whole data request
        /// (paging, sorting, filters, groups) is posted to the admissions API. On any status other
        /// than 200 the args are left as they are and no message is shown. The reference list load
        /// runs whatever the status was.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            SetupSearchFields(args);
            var httpClient = _httpClientFactory.CreateClient("AdmissionsAPI");
            var vm = await httpClient.PostAsJsonAsync("Leads/Query", args.Request);

            if (vm.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var result = await vm.Content.ReadFromJsonAsync<DataEnvelope<ApplicantGridQueryResultModel>>();

                // When the request groups rows, the flat page list is not used; GroupedData is
                // turned into the grid's group items through DeserializeGroups.
                if (args.Request.Groups.Count > 0)
                {
                    var data = result.GroupedData.DeserializeGroups<ApplicantGridQueryResultModel>();
                    args.Data = data.Cast<object>().ToList();

                }
                else
                {
                    args.Data = result.CurrentPageData.Cast<object>().ToList();
                }
                // The total comes from the server's count across all pages, which is what lets the
                // pager show the right number of pages while only one page is loaded.
                args.Total = result.TotalItemCount;
            }
            // After a load that returns at least one campus this check is false and later reads
            // skip the reload; if the campus service returns an empty list, every read loads all
            // the lists again.
            if (CampusNameOptions is null || !CampusNameOptions.Any())
            {
                await RefreshLists();
            }

        }
        /// <summary>
        /// Text typed in the search box reaches the request as a composite filter whose first child
        /// holds that text. The method finds that composite and adds Contains filters on FirstName
        /// and FullName to it; e.g. searching "ann" adds FirstName contains "ann" and FullName
        /// contains "ann". Every entry in Filters must be a CompositeFilterDescriptor whose first
        /// child is a FilterDescriptor with a non-null Value, or the casts throw.
        /// </summary>
        private void SetupSearchFields(GridReadEventArgs args)
        {
            if (args.Request.Filters.Any())
            {
                // The search text is taken from the grid's own SearchFilter state; it is null when
                // there is no search, and then the request is left unchanged.
                string? toSearch = ((applicantsGrid.GetState().SearchFilter as CompositeFilterDescriptor)?.FilterDescriptors[0] as FilterDescriptor)?.Value.ToString();

                if (!string.IsNullOrEmpty(toSearch))
                {
                    foreach (CompositeFilterDescriptor filter in args.Request.Filters)
                    {
                        var compositeOption = ((FilterDescriptor)filter.FilterDescriptors[0]).Value.ToString();
                        if(toSearch == compositeOption)
                        {
                            filter.FilterDescriptors.Add(new FilterDescriptor
                            {
                                Member = "FirstName",
                                MemberType = typeof(string),
                                Value = toSearch,
                                Operator = FilterOperator.Contains
                            });
                            filter.FilterDescriptors.Add(new FilterDescriptor
                            {
                                Member = "FullName",
                                MemberType = typeof(string),
                                Value = toSearch,
                                Operator = FilterOperator.Contains
                            });
                            // Only the first composite whose value matches the search text is
                            // widened.
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// All six requests are started before any is awaited, so they run at the same time. The
        /// status options are rebuilt from fixed ids while they are in flight.
        /// </summary>
        private async Task RefreshLists()
		{
			var httpClient = _httpClientFactory.CreateClient("AdmissionsAPI");
			var campusesTask = _campusService.GetListAsync();
			var termsTask = _termService.GetListAsync();
			var programsTask = _programService.GetListAsync();
            var shiftsTask = _shiftService.GetListAsync();
            var leadSourcesTask = _leadSourceService.GetListAsync();

			// Visa statuses come from the system configuration API as a plain JSON list instead of
			// through a service.
			var visaStatusesTask = _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/VisaStatuses");

			// Clearing first keeps repeated calls from piling up duplicate status entries.
			StatusNameOptions.Clear();
			StatusNameOptions.Add(new ReferenceItemModel { Id = 1, Name = _loc["NEW"] });
			StatusNameOptions.Add(new ReferenceItemModel { Id = 2, Name = _loc["UNDER_REVIEW"] });
			// These ids line up with the Status values RenderStatusCell maps, where "2" and "3"
			// get their own labels and anything else shows "New".
			StatusNameOptions.Add(new ReferenceItemModel { Id = 3, Name = _loc["CONVERTED"] });

            // ContinueWith runs once all six tasks finish, whatever their outcome; if any of them
            // failed, reading its Result throws an AggregateException inside the continuation, and
            // the await passes that on to ReadDataItems. Each list is sorted by Name and reduced
            // to Id and Name.
            await Task.WhenAll(campusesTask, termsTask, programsTask, shiftsTask, leadSourcesTask, visaStatusesTask).ContinueWith(_antecedent =>
			{
				// Setting a non-empty campus list here is what stops ReadDataItems from loading
				// the lists again on later reads.
				CampusNameOptions = campusesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
				{
					Id = s.Id,
					Name = s.Name
				}).ToList();

				TermNameOptions = termsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
				{
					Id = s.Id,
					Name = s.Name
				}).ToList();

				ProgramNameOptions = programsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
				{
					Id = s.Id,
					Name = s.Name
				}).ToList();

                ShiftNameOptions = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name
                }).ToList();

                LeadSourceNameOptions = leadSourcesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name
                }).ToList();

                VisaStatusesNameOptions = visaStatusesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name
                }).ToList();


            });

			
		}

		/// <summary>
		/// Rebuilds the export column list: Id and PersonId come first, then each grid column in
		/// order. A column whose field ends in ".Name" is retitled with the localized text of the
		/// part before it and followed by a matching ".Id" column; e.g. "Campus.Name" gets the
		/// title for "Campus" and is followed by "Campus.Id" titled with "Campus Id".
		/// </summary>
		void OnBeforeGridExcelExport(GridBeforeExcelExportEventArgs args)
		{
			var columns = new List<GridExcelExportColumn>();
			columns.Add(new GridExcelExportColumn { Field = "Id", Title = _loc["Applicant Id"], Width = "130px" });
			columns.Add(new GridExcelExportColumn { Field = "PersonId", Title = _loc["Person Id"], Width = "130px" });

			foreach (var col in args.Columns)
			{
				columns.Add(col);
				if (col.Field.EndsWith(".Name"))
				{
					var fieldName = col.Field.Replace(".Name", "");
					col.Title = _loc[fieldName];
					columns.Add(new GridExcelExportColumn { Field = fieldName + ".Id", Title = _loc[fieldName + " Id"], Width = "120px" });					
				}
			}

			args.Columns = columns;
		}

		/// <summary>
		/// With nothing selected only a warning is shown and the email view stays closed; otherwise
		/// the ids are captured before the flag flips, so SendEmailManually receives them on the
		/// render that shows it.
		/// </summary>
		private void SendEmailHandler()
        {
            if (gridSelectedItems.Any())
            {
				applicantIds = gridSelectedItems.Select(s => s.Id).ToList();
				ViewEmailPage = true;
			}
            else
            {
                notifier.ShowWarning(_loc["PLEASE_SELECT_ONE_OR_MORE_LEADS_FROM_THE_LIST"]);
            }
        }

        /// <summary>
        /// replace: false keeps the list in browser history, so going back returns to this page.
        /// </summary>
        private void HandleDetailItemEditClick(ApplicantGridQueryResultModel item)
        {
            _navigationManager.NavigateTo($"/admissions/leads/{item.Id}", replace: false);
        }

        /// <summary>
        /// Id 0 in the route is what this page passes for a new lead.
        /// </summary>
        private void HandleAddNewProspectClick()
        {
            _navigationManager.NavigateTo($"/admissions/leads/0", replace: false);
        }

        private void HandleStudentClick(int studentId)
        {
            _navigationManager.NavigateTo($"/students/{studentId}/summary", replace: false);
        }

        /// <summary>
        /// Because the tree is built by hand, each sequence number is a fixed literal at its call
        /// site so Blazor's diff can match nodes across renders; keep them unique and rising within
        /// each method when adding nodes. The style block sits outside the AuthorizeView, so it is
        /// emitted for every user.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorizedContent));
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content => content.AddMarkupContent(0, "<span>please login first</span>")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "<style>\n\t.card-hidden {\n\t\tvisibility: hidden;\n\t}\n\n</style>");
        }

        /// <summary>
        /// The email card, when shown, comes above the grid card. The grid card is always rendered
        /// and only hidden through its class, so the grid keeps its page, filters and selection
        /// while an email is written.
        /// </summary>
        private void RenderAuthorizedContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            if (ViewEmailPage)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "pb-4");
                builder.OpenComponent<TelerikCard>(4);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardBody>(0);
                    card.AddAttribute(1, "ChildContent", (RenderFragment)RenderSendEmail);
                    card.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.OpenComponent<TelerikCard>(6);
            builder.AddAttribute(7, "Class", applicantCardClass);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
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

        /// <summary>
        /// ViewEmailPage and ViewEmailPageChanged form a two-way binding, so the child can close
        /// the email view by reporting false.
        /// </summary>
        private void RenderSendEmail(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SendEmailManually>(0);
            builder.AddAttribute(1, "LeadIds", applicantIds);
            builder.AddAttribute(2, "EmailOrigin", EmailOrigin);
            builder.AddAttribute(3, "Area", Area);
            builder.AddAttribute(4, "ViewEmailPage", ViewEmailPage);
            builder.AddAttribute(5, "ViewEmailPageChanged", EventCallback.Factory.Create<bool>(this, value => ViewEmailPage = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// The early return makes the header either the settings component with its title or a
        /// plain localized title, never both.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            if (ShowViewSelector)
            {
                builder.OpenComponent<GridSettingsComponent<ApplicantGridQueryResultModel>>(0);
                builder.AddAttribute(1, "SettingsName", "AdmissionsLeadsListSettings");
                builder.AddAttribute(2, "Title", (string)_loc["LEADS"]);
                builder.AddAttribute(3, "Grid", applicantsGrid);
                builder.AddComponentReferenceCapture(4, component => leadsGridSettings = (GridSettingsComponent<ApplicantGridQueryResultModel>)component);
                builder.CloseComponent();
                return;
            }
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "h5");
            builder.AddContent(7, (string)_loc["LEADS"]);
            builder.CloseElement();
        }

        /// <summary>
        /// Because the grid uses OnRead it holds no data of its own, and each page, sort, filter,
        /// group or search change calls ReadDataItems. The wrapper is sized from the viewport so
        /// the grid's 100% height has something to fill.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
            builder.OpenComponent<TelerikGrid<ApplicantGridQueryResultModel>>(2);
            builder.AddAttribute(3, "Pageable", true);
            builder.AddAttribute(4, "Height", "100%");
            // EventCallbacks created for this component cause it to re-render once the handler
            // finishes.
            builder.AddAttribute(5, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, args => ReadDataItems(args)));
            builder.AddAttribute(6, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<ApplicantGridQueryResultModel>>(this, args => HandleGridStateChanged(args)));
            builder.AddAttribute(7, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<ApplicantGridQueryResultModel>>(this, args => HandleGridStateInit(args)));
            builder.AddAttribute(8, "Sortable", true);
            builder.AddAttribute(9, "Groupable", true);
            builder.AddAttribute(10, "Reorderable", true);
            builder.AddAttribute(11, "ScrollMode", Telerik.Blazor.GridScrollMode.Scrollable);
            builder.AddAttribute(12, "SelectionMode", Telerik.Blazor.GridSelectionMode.Multiple);
            builder.AddAttribute(13, "Resizable", true);
            builder.AddAttribute(14, "ShowColumnMenu", true);
            builder.AddAttribute(15, "Width", "100%");
            builder.AddAttribute(16, "PageSize", pageSize);
            builder.AddAttribute(17, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
            builder.AddAttribute(18, "SelectedItems", gridSelectedItems);
            // Writing the new selection back keeps gridSelectedItems current for SendEmailHandler
            // and the filter reset.
            builder.AddAttribute(19, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<ApplicantGridQueryResultModel>>(this, items => gridSelectedItems = items));
            builder.AddAttribute(20, "GridSettings", (RenderFragment)RenderGridSettings);
            builder.AddAttribute(21, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddAttribute(22, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddAttribute(23, "GridColumns", (RenderFragment)RenderGridColumns);
            builder.AddComponentReferenceCapture(24, component => applicantsGrid = (TelerikGrid<ApplicantGridQueryResultModel>)component);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddAttribute(1, "InputType", Telerik.Blazor.PagerInputType.Input);
            builder.AddAttribute(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        /// <summary>
        /// AllPages asks the export to cover every page, not just the one on screen, and
        /// OnBeforeExport routes through the column rewrite above.
        /// </summary>
        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "OnBeforeExport", EventCallback.Factory.Create<GridBeforeExcelExportEventArgs>(this, args => OnBeforeGridExcelExport(args)));
            builder.AddAttribute(2, "FileName", "studentfirst-applicants-export");
            builder.AddAttribute(3, "AllPages", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// In read-only mode the add and email buttons are left out, while export, search and
        /// refresh are always shown. The search box waits 1000 ms after typing stops, so a burst of
        /// keystrokes leads to a single read.
        /// </summary>
        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "Icon", (object)FontIcon.Plus);
                builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, () => HandleAddNewProspectClick()));
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["ADD_NEW"])));
                builder.CloseComponent();
            }
            builder.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(5);
                builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, () => SendEmailHandler()));
                builder.AddAttribute(7, "Enabled", _sendEnabled);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i class=\"far fa-envelope\"></i>")));
                builder.CloseComponent();
            }
            builder.OpenComponent<GridCommandButton>(9);
            builder.AddAttribute(10, "Command", "ExcelExport");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
            builder.OpenComponent<GridSearchBox>(12);
            builder.AddAttribute(13, "Fields", (IList<string>)searchableFields);
            builder.AddAttribute(14, "DebounceDelay", 1000);
            builder.CloseComponent();
            builder.OpenComponent<GridCommandButton>(15);
            builder.AddAttribute(16, "Title", (string)_loc["REFRESH"]);
            builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, () => HandleRefreshClick()));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Columns with Visible false start hidden but can be turned on from the column menu;
        /// columns with VisibleInColumnChooser false cannot be toggled there. The Field names must
        /// match properties of ApplicantGridQueryResultModel, since they go to the server in the
        /// data request.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(0);
            builder.AddAttribute(1, "ShowColumnMenu", false);
            builder.AddAttribute(2, "Width", "50px");
            builder.AddAttribute(3, "SelectAll", true);
            builder.AddAttribute(4, "SelectAllMode", Telerik.Blazor.GridSelectAllMode.All);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(5);
            builder.AddAttribute(6, "Width", "140px");
            builder.AddAttribute(7, "Field", "FullName");
            builder.AddAttribute(8, "Title", (string)_loc["NAME"]);
            builder.AddAttribute(9, "Template", (RenderFragment<object>)(context => RenderNameCell(context as ApplicantGridQueryResultModel)));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddAttribute(11, "Visible", (bool?)false);
            builder.AddAttribute(12, "VisibleInColumnChooser", true);
            builder.AddAttribute(13, "Width", "140px");
            builder.AddAttribute(14, "Field", "LastName");
            builder.AddAttribute(15, "Title", (string)_loc["LAST_NAME"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(16);
            builder.AddAttribute(17, "Visible", (bool?)false);
            builder.AddAttribute(18, "VisibleInColumnChooser", true);
            builder.AddAttribute(19, "Width", "140px");
            builder.AddAttribute(20, "Field", "FirstName");
            builder.AddAttribute(21, "Title", (string)_loc["FIRST_NAME"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(22);
            builder.AddAttribute(23, "Width", "140px");
            builder.AddAttribute(24, "Field", "EmailAddress");
            builder.AddAttribute(25, "VisibleInColumnChooser", false);
            builder.AddAttribute(26, "Title", (string)_loc["PRINCIPAL_EMAIL"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(27);
            builder.AddAttribute(28, "Width", "140px");
            builder.AddAttribute(29, "Field", "PersonalEmailAddress");
            builder.AddAttribute(30, "Title", (string)_loc["PERSONAL_EMAIL"]);
            builder.AddAttribute(31, "Visible", (bool?)false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(32);
            builder.AddAttribute(33, "Width", "120px");
            builder.AddAttribute(34, "Field", "PhoneNumber");
            builder.AddAttribute(35, "Title", (string)_loc["PHONE"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(36);
            builder.AddAttribute(37, "Width", "120px");
            builder.AddAttribute(38, "Field", "Status");
            builder.AddAttribute(39, "Title", (string)_loc["STATUS"]);
            // Status filters by integer id, so it reads with the int version and uses "Id" as the
            // value field; the selected ids 1 to 3 become the filter values.
            builder.AddAttribute(40, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context =>
                RenderFilterMultiSelect(StatusNameOptions, GetSelectFilterValues<int>(context), values => HandleSelectFilterValueChanged(values, context), "Id")));
            builder.AddAttribute(41, "Template", (RenderFragment<object>)(context => RenderStatusCell(context as ApplicantGridQueryResultModel)));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(42);
            builder.AddAttribute(43, "Width", "120px");
            builder.AddAttribute(44, "Field", "Program");
            builder.AddAttribute(45, "Title", (string)_loc["PROGRAM"]);
            builder.AddAttribute(46, "VisibleInColumnChooser", false);
            // The name-valued columns use "Name" as the value field, so the filter compares the
            // column text with the option names loaded by RefreshLists.
            builder.AddAttribute(47, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context =>
                RenderFilterMultiSelect(ProgramNameOptions, GetSelectFilterValues(context), values => HandleSelectFilterValueChanged(values, context), "Name")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(48);
            builder.AddAttribute(49, "VisibleInColumnChooser", false);
            builder.AddAttribute(50, "Width", "130px");
            builder.AddAttribute(51, "Field", "StudentIdentifier");
            builder.AddAttribute(52, "Title", (string)_loc["STUDENT_NUMBER"]);
            builder.AddAttribute(53, "Template", (RenderFragment<object>)(context => RenderStudentCell(context as ApplicantGridQueryResultModel)));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(54);
            builder.AddAttribute(55, "Width", "120px");
            builder.AddAttribute(56, "Field", "Campus");
            builder.AddAttribute(57, "Title", (string)_loc["CAMPUS"]);
            builder.AddAttribute(58, "Visible", (bool?)false);
            builder.AddAttribute(59, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context =>
                RenderFilterMultiSelect(CampusNameOptions, GetSelectFilterValues(context), values => HandleSelectFilterValueChanged(values, context), "Name")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(60);
            builder.AddAttribute(61, "Width", "120px");
            builder.AddAttribute(62, "Field", "Shift");
            builder.AddAttribute(63, "Title", (string)_loc["SHIFT"]);
            builder.AddAttribute(64, "Visible", (bool?)false);
            builder.AddAttribute(65, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context =>
                RenderFilterMultiSelect(ShiftNameOptions, GetSelectFilterValues(context), values => HandleSelectFilterValueChanged(values, context), "Name")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(66);
            builder.AddAttribute(67, "Width", "120px");
            builder.AddAttribute(68, "Field", "StartTerm");
            builder.AddAttribute(69, "Title", (string)_loc["START_TERM"]);
            builder.AddAttribute(70, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context =>
                RenderFilterMultiSelect(TermNameOptions, GetSelectFilterValues(context), values => HandleSelectFilterValueChanged(values, context), "Name")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(71);
            builder.AddAttribute(72, "Width", "120px");
            builder.AddAttribute(73, "Field", "LeadSource");
            builder.AddAttribute(74, "Title", (string)_loc["LEAD_SOURCE"]);
            builder.AddAttribute(75, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context =>
                RenderFilterMultiSelect(LeadSourceNameOptions, GetSelectFilterValues(context), values => HandleSelectFilterValueChanged(values, context), "Name")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(76);
            builder.AddAttribute(77, "Width", "140px");
            builder.AddAttribute(78, "Field", "City");
            builder.AddAttribute(79, "Title", (string)_loc["CITY"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(80);
            builder.AddAttribute(81, "Width", "60px");
            builder.AddAttribute(82, "Field", "State");
            builder.AddAttribute(83, "Title", (string)_loc["STATE"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(84);
            builder.AddAttribute(85, "Width", "120px");
            builder.AddAttribute(86, "Field", "HighSchoolName");
            builder.AddAttribute(87, "Title", (string)_loc["HIGH_SCHOOL"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(88);
            builder.AddAttribute(89, "Width", "60px");
            builder.AddAttribute(90, "Field", "HighSchoolGradYear");
            builder.AddAttribute(91, "Title", (string)_loc["HIGH_GRAD"]);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(92);
            builder.AddAttribute(93, "Width", "140px");
            builder.AddAttribute(94, "Field", "VisaStatus");
            builder.AddAttribute(95, "Title", (string)_loc["VISA_STATUS"]);
            builder.AddAttribute(96, "Visible", (bool?)false);
            builder.AddAttribute(97, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context =>
                RenderFilterMultiSelect(VisaStatusesNameOptions, GetSelectFilterValues(context), values => HandleSelectFilterValueChanged(values, context), "Name")));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(98);
            builder.AddAttribute(99, "Width", "140px");
            builder.AddAttribute(100, "Field", "DateSubmitted");
            builder.AddAttribute(101, "Title", (string)_loc["SUBMITTED_DATE"]);
            builder.AddAttribute(102, "Visible", (bool?)false);
            builder.AddAttribute(103, "Template", (RenderFragment<object>)(context => RenderDateSubmittedCell((context as ApplicantGridQueryResultModel)!)));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(104);
            builder.AddAttribute(105, "Width", "140px");
            builder.AddAttribute(106, "Field", "DateAccepted");
            builder.AddAttribute(107, "Title", (string)_loc["ACCEPTED_DATE"]);
            builder.AddAttribute(108, "Visible", (bool?)false);
            builder.AddAttribute(109, "Template", (RenderFragment<object>)(context => RenderDateAcceptedCell((context as ApplicantGridQueryResultModel)!)));
            builder.CloseComponent();
        }

        /// <summary>
        /// TValue must match the type of the ReferenceItemModel property named by valueField: int
        /// for "Id", string for "Name". Each change of selection calls onValuesChanged, which
        /// rewrites the column's filter descriptors.
        /// </summary>
        private RenderFragment RenderFilterMultiSelect<TValue>(List<ReferenceItemModel> options, List<TValue> selectedValues, Action<List<TValue>> onValuesChanged, string valueField) => builder =>
        {
            builder.OpenComponent<TelerikMultiSelect<ReferenceItemModel, TValue>>(0);
            builder.AddAttribute(1, "Data", options);
            builder.AddAttribute(2, "Value", selectedValues);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<List<TValue>>(this, onValuesChanged));
            builder.AddAttribute(4, "TextField", "Name");
            builder.AddAttribute(5, "Filterable", true);
            builder.AddAttribute(6, "ValueField", valueField);
            builder.CloseComponent();
        };

        /// <summary>
        /// Shows the full name as a link-styled button that opens the lead's detail page; a null
        /// row renders nothing.
        /// </summary>
        private RenderFragment RenderNameCell(ApplicantGridQueryResultModel? item) => builder =>
        {
            if (item is null) return;
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "style", "white-space: nowrap;");
            builder.AddAttribute(2, "class", "btn-link");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
            builder.AddContent(4, item.FullName);
            builder.CloseElement();
        };

        /// <summary>
        /// Status "2" maps to "Under Review", "3" to "Converted", and any other value, including
        /// "1" or null, to "New"; the English text is then used as the localization key.
        /// </summary>
        private RenderFragment RenderStatusCell(ApplicantGridQueryResultModel? item) => builder =>
        {
            if (item is null) return;
            string status = "New";
            if (item.Status == "2")
            {
                status = "Under Review";
            }
            else if (item.Status == "3")
            {
                status = "Converted";
            }
            builder.OpenElement(0, "span");
            builder.AddContent(1, (string)_loc[status]);
            builder.CloseElement();
        };

        /// <summary>
        /// Renders nothing unless the lead has a StudentId; the button then opens that student's
        /// summary page.
        /// </summary>
        private RenderFragment RenderStudentCell(ApplicantGridQueryResultModel? item) => builder =>
        {
            if (item is null || !item.StudentId.HasValue) return;
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "title", (string)_loc["VIEW_STUDENT"]);
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentClick(item.StudentId.Value)));
            builder.AddAttribute(3, "class", "btn btn-link");
            builder.AddContent(4, item.StudentIdentifier);
            builder.AddMarkupContent(5, " <i class=\"fal fa-external-link\"></i>");
            builder.CloseElement();
        };

        /// <summary>
        /// A missing submitted date renders as empty text; a present one is wrapped in a
        /// DateTimeOffset, whose offset follows the DateTime's Kind, before it is formatted.
        /// </summary>
        private RenderFragment RenderDateSubmittedCell(ApplicantGridQueryResultModel item) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "style", "white-space: nowrap;");
            builder.AddContent(2, item.DateSubmitted.HasValue ? new DateTimeOffset(item.DateSubmitted.Value).ToLocalDateTimeString() : "");
            builder.CloseElement();
        };

        /// <summary>
        /// DateAccepted is not nullable, so a date equal to DateTime.MinValue's date is treated as
        /// no accepted date and renders as empty text.
        /// </summary>
        private RenderFragment RenderDateAcceptedCell(ApplicantGridQueryResultModel item) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "style", "white-space: nowrap;");
            builder.AddContent(2, item.DateAccepted.Date == DateTime.MinValue.Date ? "" : new DateTimeOffset(item.DateAccepted).ToLocalDateTimeString());
            builder.CloseElement();
        };
    }
}
