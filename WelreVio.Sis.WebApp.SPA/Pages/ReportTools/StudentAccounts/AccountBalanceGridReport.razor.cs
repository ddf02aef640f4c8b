/*
 * Shows student account balances in a Telerik grid, with a term multi-select that narrows what is
 * fetched. Loading starts on initialization and on the refresh button. It runs through
 * RefreshTransactionList, which fetches all balances from the "StudentAccountsAPI" client or hands
 * off to HandleTermsChanged for a term-filtered query, then reloads the term options. The render
 * tree is built by hand as a card: the header holds a tools component and the body holds the term
 * selector and the grid. gridSelectedItems is shared between the grid and the header tools, and a
 * filter change clears it. Each expanded row shows a transactions grid for that student and the
 * selected terms.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Attendance;
using WelreVio.Sis.WebApp.Shared.Models.Communications;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.Gradebook;
using WelreVio.Sis.WebApp.Shared.Models.People;
using WelreVio.Sis.WebApp.Shared.Models.Registrations;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Attendance;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using WelreVio.Sis.WebApp.Shared.Services.Gradebook;
using WelreVio.Sis.WebApp.Shared.Services.Students;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid.Commands;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.SvgIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts;

/// <summary>
/// The page is reached at this route and rendered inside ReportLayout.
/// </summary>
[Route("/reportingtools/balances")]
[Layout(typeof(ReportLayout))]
public class AccountBalanceGridReport : ComponentBase
{
	[Inject] ITermsService _termService { get; set; } = default!;
	[Inject] IStudentAccountsConstantLists _lists { get; set; } = default!;
	[Inject] NavigationManager _navigationManager { get; set; } = default!;
	[Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
	[Inject] IHttpClientFactory _httpClientFactory { get; set; } = default!;

	[CascadingParameter]
	bool isReadonly { get; set; } = false;

	[CascadingParameter] public NotificationComponent? notifier { get; set; }

	/// <summary>
	/// Current grid selection, passed both to the grid and to the header tools; the grid's
	/// SelectedItemsChanged callback replaces it, and HandleGridStateChanged resets it to empty.
	/// </summary>
	private IEnumerable<AccountBalanceModel> gridSelectedItems { get; set; } = new List<AccountBalanceModel>();
	/// <summary>
	/// Stays unset until the first fetch finishes; RefreshTransactionList and HandleTermsChanged
	/// replace the whole list on each load.
	/// </summary>
	private List<AccountBalanceModel> data = default!;

	/// <summary>
	/// The grid's PageSizeChanged callback writes back here, so a size picked in the pager survives
	/// later re-renders.
	/// </summary>
	private int pageSize { get; set; } = 15;

	/// <summary>
	/// False until a fetch completes, so the grid shows no pager before data arrives; both fetch
	/// paths set it to true.
	/// </summary>
	private bool pageable { get; set; }
	/// <summary>
	/// Page sizes offered in the pager dropdown; a new list is built on each read.
	/// </summary>
	private List<int?> _gridPageSizes
	{
		get
		{
			return new List<int?>() { 15, 30, 50, 100 };
		}
	}

	/// <summary>
	/// Set by the reference capture in BuildCardBody. Because the header is built before the grid,
	/// the tools component gets null on the first render and the real grid only on a later render.
	/// </summary>
	private TelerikGrid<AccountBalanceModel> accountBalanceGridRef;
	private string Area { get; set; } = "StudentAccounts";
	private string EmailOrigin { get; set; } = "TransactionsList";


	private List<int> studentIds { get; set; } = new();
	private string searchCardClass { get; set; } = default!;
	private string _resultsGridHeight { get; set; } = "0px";
	List<TermListModel> _termList = new();
	/// <summary>
	/// Ids of the chosen terms; also handed to every expanded detail grid, so those grids follow
	/// the current selection.
	/// </summary>
	List<int> _termsSelected = new();
	DataSourceRequest? _lastSearchRequest;

	/// <summary>
	/// Row count of the last server result, not of the grid's filtered or searched view.
	/// </summary>
	public int gridTotalRows { get; set; } = 0;

	/// <summary>
	/// Sequence numbers are fixed literals so Blazor's diffing can match frames between renders.
	/// Each nested RenderFragment has its own sequence space, which is why the inner builders
	/// restart at 0.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "p-2");
		builder.OpenComponent<TelerikCard>(2);
		builder.AddAttribute(3, "Class", searchCardClass);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
		{
			cardBuilder.OpenComponent<CardHeader>(0);
			cardBuilder.AddAttribute(1, "ChildContent", (RenderFragment)BuildCardHeader);
			cardBuilder.CloseComponent();
			cardBuilder.OpenComponent<CardBody>(2);
			cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)BuildCardBody);
			cardBuilder.CloseComponent();
		}));
		builder.CloseComponent();
		builder.CloseElement();
		builder.AddMarkupContent(5, "<style>\n    .k-listview-header,\n    .k-listview-content {\n        padding: 20px;\n    }\n\n    .k-listview-content {\n        padding: 20px;\n        display: grid;\n        grid-template-columns: repeat(auto-fill, 250px);\n        gap: 30px 20px;\n    }\n\n    .top {\n        vertical-align: top;\n    }\n\n    .card-hidden {\n        visibility: hidden;\n    }\n\n</style>");
	}

	private void BuildCardHeader(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "span");
		builder.AddAttribute(1, "class", "h5");
		builder.AddContent(2, _loc["Account Balances"].Value);
		builder.CloseElement();
		// The tools component receives the row count, the selection and the grid reference, all
		// read at render time, so it sees new values only after a re-render.
		builder.OpenComponent<GridStudentToolsComponent<AccountBalanceModel>>(3);
		builder.AddAttribute(4, "TotalRows", gridTotalRows);
		builder.AddAttribute(5, "SettingsKey", "AccountBalancesGridSettings");
		builder.AddAttribute(6, "SelectedItems", gridSelectedItems);
		builder.AddAttribute(7, "GridRef", accountBalanceGridRef);
		builder.AddAttribute(8, "Area", Area);
		builder.AddAttribute(9, "EmailOrigin", EmailOrigin);
		builder.CloseComponent();
	}

	private void BuildCardBody(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "label");
		builder.AddAttribute(1, "class", "k-label k-form-label");
		builder.AddAttribute(2, "for", "termId");
		builder.AddContent(3, _loc["SELECT_THE_TERM_S_YOU_WISH_TO_VIEW"].Value);
		builder.AddContent(4, ": ");
		builder.CloseElement();

		// Value is passed one way and changes come back only through HandleTermsChanged, so every
		// pick in the selector also triggers a new fetch. AutoClose false keeps the popup open
		// while several terms are picked.
		builder.OpenComponent<TelerikMultiSelect<TermListModel, int>>(5);
		builder.AddAttribute(6, "Data", _termList);
		builder.AddAttribute(7, "Value", _termsSelected);
		builder.AddAttribute(8, "TextField", "Name");
		builder.AddAttribute(9, "ValueField", "Id");
		builder.AddAttribute(10, "AutoClose", false);
		builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, HandleTermsChanged));
		builder.CloseComponent();

		builder.OpenElement(12, "p");
		builder.AddContent(13, _loc["IF_NO_TERMS_ARE_SELECTED_ALL_TERMS_WILL_BE_SHOWN_BY_DEFAULT"].Value);
		builder.CloseElement();

		builder.OpenElement(14, "div");
		// Fills the viewport minus 15rem; the grid's Height of 100% depends on this container
		// having a definite height.
		builder.AddAttribute(15, "style", "width: 100%; height: calc(100vh - 15rem);");
		builder.OpenComponent<TelerikGrid<AccountBalanceModel>>(16);
		builder.AddAttribute(17, "Data", data);
		builder.AddAttribute(18, "SelectionMode", GridSelectionMode.Multiple);
		builder.AddAttribute(19, "Pageable", pageable);
		builder.AddAttribute(20, "Sortable", true);
		builder.AddAttribute(21, "Resizable", true);
		builder.AddAttribute(22, "Reorderable", true);
		builder.AddAttribute(23, "SortMode", SortMode.Multiple);
		builder.AddAttribute(24, "FilterMode", GridFilterMode.FilterMenu);
		builder.AddAttribute(25, "ScrollMode", GridScrollMode.Scrollable);
		builder.AddAttribute(26, "Height", "100%");
		builder.AddAttribute(27, "Width", "100%");
		builder.AddAttribute(28, "ShowColumnMenu", true);
		builder.AddAttribute(29, "Navigable", true);
		builder.AddAttribute(30, "PageSize", pageSize);
		builder.AddAttribute(31, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
		builder.AddAttribute(32, "SelectedItems", gridSelectedItems);
		builder.AddAttribute(33, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<AccountBalanceModel>>(this, value => gridSelectedItems = value));
		builder.AddAttribute(34, "GridExport", (RenderFragment)(exportBuilder =>
		{
			exportBuilder.OpenComponent<GridExcelExport>(0);
			exportBuilder.AddAttribute(1, "FileName", "studentfirst-account-balances-export");
			// AllPages exports every row rather than only the visible page.
			exportBuilder.AddAttribute(2, "AllPages", true);
			exportBuilder.CloseComponent();
		}));
		builder.AddAttribute(35, "GridSettings", (RenderFragment)(settingsBuilder =>
		{
			settingsBuilder.OpenComponent<GridPagerSettings>(0);
			settingsBuilder.AddAttribute(1, "InputType", PagerInputType.Input);
			settingsBuilder.AddAttribute(2, "PageSizes", _gridPageSizes);
			settingsBuilder.CloseComponent();
		}));
		builder.AddAttribute(36, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
		// Each expanded row gets a transactions grid keyed by student; for StudentId 42 the Id is
		// "studentrx42".
		builder.AddAttribute(37, "DetailTemplate", (RenderFragment<AccountBalanceModel>)(balance => detailBuilder =>
		{
			detailBuilder.OpenComponent<AccountBalanceTransactonsGrid>(0);
			detailBuilder.AddAttribute(1, "Id", $"studentrx{balance.StudentId}");
			detailBuilder.AddAttribute(2, "StudentId", balance.StudentId);
			detailBuilder.AddAttribute(3, "termIds", _termsSelected);
			detailBuilder.CloseComponent();
		}));
		builder.AddAttribute(38, "GridColumns", (RenderFragment)BuildGridColumns);
		builder.AddAttribute(39, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<AccountBalanceModel>>(this, HandleGridStateChanged));
		builder.AddComponentReferenceCapture(40, reference => accountBalanceGridRef = (TelerikGrid<AccountBalanceModel>)reference);
		builder.CloseComponent();
		builder.CloseElement();
	}

	private void BuildGridToolBar(RenderTreeBuilder builder)
	{
		// The spacer pushes the search box and the two buttons to the right edge of the toolbar.
		builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
		builder.OpenComponent<GridSearchBox>(1);
		builder.AddAttribute(2, "DebounceDelay", 200);
		builder.CloseComponent();

		builder.OpenComponent<GridCommandButton>(3);
		// The built-in "ExcelExport" command runs the export configured under GridExport.
		builder.AddAttribute(4, "Command", "ExcelExport");
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(iconBuilder =>
		{
			iconBuilder.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
		}));
		builder.CloseComponent();

		builder.OpenComponent<GridCommandButton>(6);
		builder.AddAttribute(7, "Title", _loc["REFRESH"].Value);
		builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
		builder.AddAttribute(9, "ChildContent", (RenderFragment)(iconBuilder =>
		{
			iconBuilder.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
		}));
		builder.CloseComponent();
	}

	private void BuildGridColumns(RenderTreeBuilder builder)
	{
		builder.OpenComponent<GridCheckboxColumn>(0);
		builder.AddAttribute(1, "SelectAll", true);
		// With mode All, the header checkbox selects every row in data, not just the current page.
		builder.AddAttribute(2, "SelectAllMode", GridSelectAllMode.All);
		builder.CloseComponent();

		builder.OpenComponent<GridColumn>(3);
		builder.AddAttribute(4, "Width", "120px");
		builder.AddAttribute(5, "Field", "PersonName");
		builder.AddAttribute(6, "Title", _loc["NAME"].Value);
		// Renders the name as a link-styled button; the cast guard skips rendering if the row
		// isn't an AccountBalanceModel.
		builder.AddAttribute(7, "Template", (RenderFragment<object>)(nameContext => nameBuilder =>
		{
			if (nameContext is AccountBalanceModel item)
			{
				nameBuilder.OpenElement(0, "button");
				nameBuilder.AddAttribute(1, "style", "white-space: nowrap;");
				nameBuilder.AddAttribute(2, "class", "btn btn-link");
				nameBuilder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
				nameBuilder.AddContent(4, item.PersonName);
				nameBuilder.CloseElement();
			}
		}));
		builder.CloseComponent();

		// Sequences 10 to 27 each open their own region in AddGridColumn, so the column calls
		// don't collide with each other or with the name column.
		AddGridColumn(builder, 10, "LastName", "LAST_NAME", FilterMenuType.Menu, hidden: true);
		AddGridColumn(builder, 11, "FirstName", "FIRST_NAME", FilterMenuType.Menu, hidden: true);
		AddGridColumn(builder, 12, "PreferredName", "PREFERRED_NAME", FilterMenuType.Menu, hidden: true);
		AddGridColumn(builder, 13, "StudentIdentifier", "STUDENT_NUMBER");
		AddGridColumn(builder, 14, "AccountTypeName", "ACCOUNT_TYPE", FilterMenuType.CheckBoxList);
		AddGridColumn(builder, 15, "EnrollmentAccountBalance", "ENROLLMENT_ACCOUNT_BALANCE", currency: true);
		AddGridColumn(builder, 16, "OverallAccountBalance", "OVERALL_ACCOUNT_BALANCE", currency: true);
		AddGridColumn(builder, 17, "DeferredRevenueBalance", "DEFERRED_REVENUE", currency: true);
		AddGridColumn(builder, 18, "PaymentPlanBalance", "PAYMENT_PLANS", currency: true);
		AddGridColumn(builder, 19, "LastPaymentDate", "LAST_PAYMENT_DATE");
		AddGridColumn(builder, 20, "WithdrawalDate", "WITHDRAWN_DATE");
		AddGridColumn(builder, 21, "AgingAccountDate", "AGING_ACCOUNT_DATE");
		AddGridColumn(builder, 22, "AgingAccountDateString", "AGING_ACCOUNT_DATE_RANGE", FilterMenuType.CheckBoxList);
		AddGridColumn(builder, 23, "CampusName", "CAMPUS", FilterMenuType.CheckBoxList);
		AddGridColumn(builder, 24, "StatusName", "STATUS", FilterMenuType.CheckBoxList);
		AddGridColumn(builder, 25, "StartTermName", "START_TERM", FilterMenuType.CheckBoxList);
		AddGridColumn(builder, 26, "CurrentTermName", "CURRENT_TERM", FilterMenuType.CheckBoxList);
		AddGridColumn(builder, 27, "ProgramName", "PROGRAM", FilterMenuType.CheckBoxList);
	}

	/// <summary>
	/// Adds one GridColumn, always 120px wide. OpenRegion gives each call a private sequence space,
	/// so the literals 0 to 8 stay stable even when optional attributes are skipped. With hidden
	/// set, the column starts invisible but can still be turned on from the column chooser. With
	/// currency set, values are right-aligned and shown with "{0:c}", the current culture's
	/// currency format. For example, OverallAccountBalance uses currency alignment and format,
	/// while AccountTypeName gets a checkbox-list filter.
	/// </summary>
	private void AddGridColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, FilterMenuType? filterMenuType = null, bool hidden = false, bool currency = false)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<GridColumn>(0);
		builder.AddAttribute(1, "Width", "120px");
		if (hidden)
		{
			builder.AddAttribute(2, "Visible", (bool?)false);
			builder.AddAttribute(3, "VisibleInColumnChooser", true);
		}
		builder.AddAttribute(4, "Field", field);
		if (currency)
		{
			builder.AddAttribute(5, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
			builder.AddAttribute(6, "DisplayFormat", "{0:c}");
		}
		builder.AddAttribute(7, "Title", _loc[titleKey].Value);
		if (filterMenuType.HasValue)
		{
			// Added only when a filter type is given; otherwise the grid's default filter menu
			// applies.
			builder.AddAttribute(8, "FilterMenuType", filterMenuType);
		}
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private async Task HandleRefreshClick()
	{
		await RefreshTransactionList();
	}
	/// <summary>
	/// With terms selected, this delegates to HandleTermsChanged with the same list so the term
	/// filter is kept. Otherwise it fetches the unfiltered balances. In both cases the term options
	/// are reloaded afterwards and a re-render is requested.
	/// </summary>
	private async Task RefreshTransactionList()
	{

		if (_termsSelected.Count > 0)
		{
			await HandleTermsChanged(_termsSelected);
		}
		else
		{
			data = await _httpClientFactory.CreateClient("StudentAccountsAPI").GetFromJsonAsync<List<AccountBalanceModel>>("Transactions/Balances");
			
			pageable = true;
			gridTotalRows = data.Count;
		}

		// Terms are sorted by StartDate descending, so the newest term appears first in the
		// selector.
		_termList = (await _termService.GetListAsync()).OrderByDescending(o => o.StartDate).ToList();
		
		StateHasChanged();
	}

	private void HandleDetailItemEditClick(AccountBalanceModel item)
	{
		// Opens the student's account page; StudentId 42 leads to /students/42/account.
		_navigationManager.NavigateTo($"/students/{item.StudentId}/account");
	}

	/// <summary>
	/// The first load happens here, so the grid and the term selector are filled before user
	/// interaction.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await RefreshTransactionList();
	}

	private async void RefreshGrid()
	{
		await RefreshTransactionList();
	}

	/// <summary>
	/// A filter change empties the selection, so the header tools don't act on rows the new filter
	/// may hide.
	/// </summary>
	private void HandleGridStateChanged(GridStateEventArgs<AccountBalanceModel> args)
	{
		if (args.PropertyName == "FilterDescriptors")
		{
			gridSelectedItems = new List<AccountBalanceModel>();
		}
	}

	/// <summary>
	/// Stores the new list first, so detail grids and later refreshes use it. The ids go into the
	/// query string as a JSON array: [3,7] gives Transactions/Balances?TermIds=[3,7]. Clearing
	/// every term in the selector still comes here and sends "[]". A refresh with no terms instead
	/// calls the unfiltered endpoint.
	/// </summary>
	private async Task HandleTermsChanged(List<int> newTerms)
	{
		_termsSelected = newTerms;

		data = await _httpClientFactory.CreateClient("StudentAccountsAPI").GetFromJsonAsync<List<AccountBalanceModel>>($"Transactions/Balances?TermIds={System.Text.Json.JsonSerializer.Serialize(newTerms)}");
		
		// Matches the unfiltered path: the pager is turned on and the count shown by the tools
		// component is updated before the re-render.
		pageable = true;
		gridTotalRows = data.Count;

		StateHasChanged();		
	}
}
