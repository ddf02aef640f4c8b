using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Sis.Academics.Components.Holds
{
    [Route("/main/studentholdslist")]
    public partial class HoldList : ComponentBase
    {
        /// <summary>
        /// Tracks the chart request that is in flight, if any.
        /// </summary>
        CancellationTokenSource cts;

        #region Parameters
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        #endregion

        #region Cascading Parameters
        [CascadingParameter] private bool isReadonly { get; set; } = false;
        #endregion

        #region Settable Properties
        [Parameter] public bool HasAddNewProspect { get; set; } = true;
        [Parameter] public bool FetchSelectedItems { get; set; } = true;
        #endregion

        #region Properties
        DataSourceRequest _lastSearchRequest { get; set; } = null;
        TelerikGrid<HoldGridModel> _resultsGridRef { get; set; }
        int gridTotalRows { get; set; }
        GridSettingsComponent<HoldGridModel> _resultsGridSettings { get; set; }
        /// <summary>
        /// The null entry gives the pager a page-size choice with no fixed size.
        /// </summary>
        List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100, null };
        #endregion

        #region Grid Functions
        /// <summary>
        /// Sequence numbers passed to the builder must stay constant literals. Blazor uses them to
        /// match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-4");
            __builder.OpenComponent<TelerikCard>(2);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(4, "div");
                __builder2.OpenElement(5, "h3");
                __builder2.AddContent(6, _loc["HoldList"]);
                __builder2.AddContent(7, " - ");
                __builder2.AddContent(8, notifier?.GetNotificationText() ?? "");
                __builder2.CloseElement();
                __builder2.AddContent(9, "\r\n");
                __builder2.AddMarkupContent(10, "<p>\r\n        ");
                __builder2.OpenComponent<WelreVio.Sis.Academics.Components.Holds.HoldGrid>(11);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\r\n    </p>\r\n    <p class=\"mt-4\">\r\n        ");
                __builder2.OpenComponent<WelreVio.Sis.Academics.Components.Shared.DownloadsUploads.List>(13);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\r\n    </p>");
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        #endregion


        #region Page Initilization

        protected override async Task OnInitializedAsync()
        {
            await InitializeLists();
        }

        #endregion

        #region Chart Stuff

        private WelreVio.Web.Shared.Common.ChartDisplay _studentChart { get; set; }

        private string _chartTitle { get; set; } = "";

        private bool ViewCharts { get; set; } = false;

        private void HandleCloseChartButtonClick()
        {
            ViewCharts = false;
        }

        /// <summary>
        /// Toggles the chart panel. Data is fetched only when the panel opens, not when it closes.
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

        private async Task ReloadChartData()
        {
            // A chart request may still be running from an earlier click, so cancel it first;
            // otherwise its slower response could overwrite the newer chart.
            if (cts != null)
            {
                cts.Cancel();
            }
            // Each request gets its own token, so cancelling one never affects the next.
            cts = new CancellationTokenSource();
            // Posts the same request the grid last used, so the chart counts follow the grid's
            // current filters. summaryDataOnly asks for grouped counts instead of rows.
            HttpResponseMessage response = await _httpClientFactory.CreateClient("AcademicsAPI").PostAsJsonAsync($"Holds/Query?summaryDataOnly=true", _lastSearchRequest, cts.Token);

            if (response.IsSuccessStatusCode)
            {
                var chartData = await response.Content.ReadFromJsonAsync<WelreVio.Web.Shared.Common.ChartDisplay.ChartDataWrapper>();

                List<ChartDisplay.ChartModelData> data = chartData.CurrentPageData;
                string member = "";
                // With no groups, the previous chart data stays as it was, but the title below
                // still changes and ends with an empty member name.
                if (data.Any())
                {
                    // The title takes its grouping field from the first row only. This relies on
                    // all rows being grouped by the same member.
                    member = data.First().Member;
                    // Largest groups come first, and ties are sorted by key. For example, counts
                    // A=5, B=9, C=5 are shown as B, A, C.
                    List<ChartDisplay.ChartModelData> orderedChartData = SetupDrilldowns(data)
                        .OrderByDescending(o => o.ItemCount).ThenBy(o => o.Key).ToList();
                    _chartData = orderedChartData;
                }

                _chartTitle = $"Student Count by {member}";

                StateHasChanged();
            }
            // Cleared once the request finishes, so the next reload has nothing old to cancel.
            cts = null;
        }

        private ChartDisplay.ChartModelData[] SetupDrilldowns(List<ChartDisplay.ChartModelData> data)
        {
            foreach (var item in data)
            {
                // Only groups that have subgroups get a donut drill-down. Other groups keep
                // Details unset.
                if (item.Subgroups.Any())
                {
                    item.Details = new ChartSeriesDescriptor()
                    {
                        Name = $"{item.Key} {_loc["BY"]} {item.Subgroups.First().Member}",
                        Data = item.Subgroups.OrderByDescending(o => o.ItemCount).ToArray(),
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

        #region Event Handling

        void HandleAddNewProspectClick()
        {
            _navigationManager.NavigateTo($"/students/new", false);
        }

        void HandleRefreshClick()
        {
            RefreshGrid();
        }
        #endregion
    }
}
