/*
 * Lists data-management batches in two tabs of a Telerik card: open batches, which are those still
 * in the Imported status, and a history tab with all other batches. On initialization, and
 * whenever the first tab is selected or refreshed, RefreshBatchList fetches the full batch list
 * from the BatchImport endpoint of the SystemConfigurationAPI client and splits it into the two
 * tab lists. The render tree is built by hand, and BuildBatchGrid produces the same grid layout
 * for both tabs from whichever list it is given. Clicking a batch id or the new-batch button
 * navigates within the app to the detail or creation route. Both grids share pageSize and
 * pageable, so paging choices carry over between tabs.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Framework.Security;
using WelreVio.Web.Shared.Framework.Http;
using WelreVio.Web.Shared.Models;
using WelreVio.Web.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.Models.Communication;
using WelreVio.Web.Shared.Models.Navigation;
using WelreVio.Web.Shared.Queries;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.WebApp.SPA.Pages.DataManagement
{
    [Route("/datamanagement")]
    public class DataManagementComponent : ComponentBase
    {
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        #region Injection
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        #endregion Injection
        #region parameters

        /// <summary>
        /// Supplied by an ancestor component; when true, the toolbar leaves out the new-batch
        /// button on the open-batches tab.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        #endregion
        #region Properties
        /// <summary>
        /// Holds the full, unsplit response of the last fetch, and the two tab lists and pageable
        /// are derived from it.
        /// </summary>
        private List<BatchProcessModel> _data { get; set; } = new();
        private List<BatchProcessModel> _dataOpenBatches { get; set; } = new();
        private List<BatchProcessModel> _dataHistory { get; set; } = new();
        private RegistrationBillingSummaryModel selectedBatch { get; set; }
        private bool pageable { get; set; }
        /// <summary>
        /// Starts at 15, the first entry offered in _gridPageSizes, and changes whenever either
        /// grid's pager changes it.
        /// </summary>
        private int pageSize { get; set; } = 15;
        /// <summary>
        /// A new list is built on each read; the trailing null entry lets the Telerik pager offer
        /// showing every row alongside the fixed sizes.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100, null };

        /// <summary>
        /// 0 is the open-batches tab and 1 the history tab, matching the order the tabs are built
        /// in; both the tab-change handler and the refresh handler branch on these two values.
        /// </summary>
        private int activeTabIndex { get; set; }

        #endregion

        #region Rendering
        /// <summary>
        /// Sequence numbers are fixed literals so the render diff can match nodes between renders,
        /// and each nested RenderFragment starts its own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The loader is a sibling of the card rather than inside it, and it overlays the page
            // while loaderVisible is true.
            builder.OpenComponent<TelerikLoaderContainer>(0);
            builder.AddComponentParameter(1, "Size", "md");
            builder.AddComponentParameter(2, "Visible", loaderVisible);
            builder.AddComponentParameter(3, "ThemeColor", "primary");
            builder.AddComponentParameter(4, "OverlayThemeColor", "dark");
            builder.AddComponentParameter(5, "LoaderPosition", LoaderPosition.Start);
            builder.AddComponentParameter(6, "Text", loaderText);
            builder.AddComponentParameter(7, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "p-4");
            builder.OpenComponent<TelerikCard>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(0);
                cardBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(0, "span");
                    headerBuilder.AddAttribute(1, "class", "h5");
                    headerBuilder.AddContent(2, _loc["DATA_MANAGEMENT"]);
                    headerBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardBody>(2);
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenComponent<TelerikTabStrip>(0);
                    // ActiveTabIndex and ActiveTabIndexChanged are wired by hand, which gives the
                    // same effect as a two-way binding, so HandleTabIndexChanged sees every tab
                    // switch and can reload data.
                    bodyBuilder.AddComponentParameter(1, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleTabIndexChanged));
                    bodyBuilder.AddComponentParameter(2, "ActiveTabIndex", activeTabIndex);
                    bodyBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(tabsBuilder =>
                    {
                        tabsBuilder.OpenComponent<TabStripTab>(0);
                        tabsBuilder.AddComponentParameter(1, "Title", (string)_loc["OPEN_BATCHES"]);
                        // Passing true here lets only the open-batches grid show the new-batch
                        // button; the history grid below passes false.
                        tabsBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(tabBuilder => BuildBatchGrid(tabBuilder, _dataOpenBatches, true)));
                        tabsBuilder.CloseComponent();

                        tabsBuilder.OpenComponent<TabStripTab>(3);
                        tabsBuilder.AddComponentParameter(4, "Title", (string)_loc["HISTORY"]);
                        tabsBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(tabBuilder => BuildBatchGrid(tabBuilder, _dataHistory, false)));
                        tabsBuilder.CloseComponent();
                    }));
                    bodyBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one batch grid for the given list, with paging, sorting, filtering, Excel export,
        /// search and refresh; showNewBatchButton together with isReadonly decides whether the
        /// create button appears.
        /// </summary>
        private void BuildBatchGrid(RenderTreeBuilder builder, List<BatchProcessModel> data, bool showNewBatchButton)
        {
            builder.OpenComponent<TelerikGrid<BatchProcessModel>>(0);
            builder.AddComponentParameter(1, "Pageable", pageable);
            builder.AddComponentParameter(2, "Sortable", true);
            builder.AddComponentParameter(3, "Resizable", true);
            builder.AddComponentParameter(4, "Reorderable", true);
            builder.AddComponentParameter(5, "Data", data);
            builder.AddComponentParameter(6, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(7, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(8, "Navigable", true);
            builder.AddComponentParameter(9, "PageSize", pageSize);
            // Both grids write the same field, so picking 50 rows in one tab also shows 50 rows in
            // the other tab after the next render.
            builder.AddComponentParameter(10, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => { pageSize = value; }));
            builder.AddComponentParameter(11, "GridSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<GridPagerSettings>(0);
                settingsBuilder.AddComponentParameter(1, "InputType", PagerInputType.Input);
                settingsBuilder.AddComponentParameter(2, "PageSizes", _gridPageSizes);
                settingsBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(12, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(0);
                exportBuilder.AddComponentParameter(1, "FileName", "registration-billing-process-export");
                exportBuilder.AddComponentParameter(2, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(13, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                // The button keeps sequence numbers 0 to 3 whether or not it is rendered, so the
                // spacer and the later controls keep the same numbers in both cases.
                if (showNewBatchButton && !isReadonly)
                {
                    toolbarBuilder.OpenComponent<GridCommandButton>(0);
                    toolbarBuilder.AddComponentParameter(1, "Icon", FontIcon.Plus);
                    toolbarBuilder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleNewBatchClick));
                    toolbarBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, _loc["NEW_BATCH"])));
                    toolbarBuilder.CloseComponent();
                }
                // The spacer fills the free toolbar width, pushing the export, search and refresh
                // controls to the far side.
                toolbarBuilder.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");

                toolbarBuilder.OpenComponent<GridCommandButton>(5);
                // ExcelExport is a built-in grid command that uses the GridExcelExport settings
                // above, so every page is exported, not just the visible one.
                toolbarBuilder.AddComponentParameter(6, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenElement(0, "i");
                    buttonBuilder.AddAttribute(1, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                    buttonBuilder.AddAttribute(2, "style", "color: green;");
                    buttonBuilder.AddAttribute(3, "class", "far fa-file-excel");
                    buttonBuilder.CloseElement();
                }));
                toolbarBuilder.CloseComponent();

                toolbarBuilder.OpenComponent<GridSearchBox>(8);
                // The search filters the grid only after 200 ms pass with no further typing.
                toolbarBuilder.AddComponentParameter(9, "DebounceDelay", 200);
                toolbarBuilder.CloseComponent();

                toolbarBuilder.OpenComponent<GridCommandButton>(10);
                toolbarBuilder.AddComponentParameter(11, "Title", (string)_loc["REFRESH"]);
                toolbarBuilder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                toolbarBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(buttonBuilder =>
                    buttonBuilder.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                toolbarBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(14, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(0);
                columnsBuilder.AddComponentParameter(1, "Field", "Id");
                columnsBuilder.AddComponentParameter(2, "Title", (string)_loc["BATCH_ID"]);
                columnsBuilder.AddAttribute(3, "Template", (RenderFragment<object>)(context => cellBuilder =>
                {
                    // Each row's data item arrives as object and is cast back so its Id can be
                    // read.
                    var item = context as BatchProcessModel;
                    cellBuilder.OpenElement(0, "span");
                    cellBuilder.OpenElement(1, "button");
                    cellBuilder.AddAttribute(2, "style", "cursor: pointer;");
                    // The lambda captures this row's item, so each button navigates to its own
                    // batch.
                    cellBuilder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleBatchClick(item.Id)));
                    cellBuilder.AddAttribute(4, "class", "btn btn-link");
                    // The id is zero-padded to eight digits, so 42 is shown as 00000042.
                    cellBuilder.AddContent(5, item.Id.ToString("00000000"));
                    cellBuilder.CloseElement();
                    cellBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(4);
                columnsBuilder.AddComponentParameter(5, "Field", "BatchStatusDate");
                columnsBuilder.AddComponentParameter(6, "Title", (string)_loc["STATUS_DATE"]);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(7);
                columnsBuilder.AddComponentParameter(8, "Field", "BatchStatus");
                columnsBuilder.AddComponentParameter(9, "Title", (string)_loc["STATUS"]);
                columnsBuilder.AddComponentParameter(10, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(11);
                columnsBuilder.AddComponentParameter(12, "Field", "EntityType");
                columnsBuilder.AddComponentParameter(13, "Title", (string)_loc["ENTITY"]);
                columnsBuilder.AddComponentParameter(14, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(15);
                columnsBuilder.AddComponentParameter(16, "Field", "PersonName");
                columnsBuilder.AddComponentParameter(17, "Title", (string)_loc["USER_NAME"]);
                columnsBuilder.AddComponentParameter(18, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        #region Initialization
        private bool loaderVisible { get; set; }
        private string loaderText { get; set; }
        /// <summary>
        /// The text is set before the first fetch, so the spinner shows localized text while
        /// loading.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            loaderText = _loc["LOADING"];
            await RefreshBatchList();
        }

        /// <summary>
        /// Uses the same per-tab branching as a tab switch: the open-batches tab refetches from the
        /// API, and the history tab only runs RefreshHistoryData.
        /// </summary>
        private async Task HandleRefreshClick()
        {
            if (activeTabIndex == 1)
            {
                RefreshHistoryData();
            }
            if (activeTabIndex == 0)
            {
                await RefreshBatchList();
            }
        }

        private async Task RefreshBatchList()
        {
            // Blazor renders when the method yields at the awaited request, so the spinner shows
            // while the request is pending and is hidden by the render after it completes.
            loaderVisible = true;
            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // The response replaces the whole list, and both tab lists below are rebuilt from it,
            // so every batch lands in exactly one of them.
            _data = await client.GetFromJsonAsync<List<BatchProcessModel>>("BatchImport");
            // pull the open batches
            _dataOpenBatches = _data.Where(x => x.BatchStatusId == (int)ProcessBatchStatusEnum.Imported).ToList();
            // pull the history
            _dataHistory = _data.Where(x => x.BatchStatusId != (int)ProcessBatchStatusEnum.Imported).ToList();
            selectedBatch = null;
            // The check uses the whole list, not each tab: with 20 batches of which 3 are open, 20
            // > 15, so the open tab also shows a pager.
            pageable = _data.Count > 15;
            loaderVisible = false;
        }

        /// <summary>
        /// Opens the detail route for the clicked batch id.
        /// </summary>
        private void HandleBatchClick(int id)
        {
            // With forceLoad false, navigation stays inside the running app instead of reloading
            // the page.
            _navigationManager.NavigateTo($"/datamanagement/{id}", forceLoad: false);
        }

        private void HandleNewBatchClick()
        {
            _navigationManager.NavigateTo($"/datamanagement/new", forceLoad: false);
        }

        /// <summary>
        /// Stores the new index first, so a later refresh click branches on the tab now shown, and
        /// then loads data for that tab.
        /// </summary>
        private async Task HandleTabIndexChanged(int tabId)
        {
            activeTabIndex = tabId;
            if (activeTabIndex == 1)
            {
                RefreshHistoryData();
            }
            if (activeTabIndex == 0)
            {
                await RefreshBatchList();
            }
        }

        /// <summary>
        /// Works from the _data last loaded by RefreshBatchList: it clears the selection and
        /// recomputes pageable from that list, so the history tab shows the rows split off at that
        /// fetch.
        /// </summary>
        private void RefreshHistoryData()
        {
            loaderVisible = true;
            var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            selectedBatch = null;
            pageable = _data.Count > 15;
            loaderVisible = false;
        }
        #endregion
    }
}
