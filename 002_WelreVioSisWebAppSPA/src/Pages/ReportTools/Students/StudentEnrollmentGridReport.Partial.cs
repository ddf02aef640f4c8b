using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Requests;
using WelreVio.Sis.WebApp.Shared.Models.Responses;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Utilities.Telerik;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.DropDownList;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using System.Text.Json;
using Telerik.Blazor.Components.Grid.Columns;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Models.Dtos;
using WelreVio.Web.Shared.Common.Grids;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Students
{
    public partial class StudentEnrollmentGridReport
    {
        CancellationTokenSource? cts;

        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        [CascadingParameter] bool isReadonly { get; set; }
        DataSourceRequest _lastSearchRequest { get; set; } = new();
        TelerikGrid<StudentQueryResponseModel> _resultsGridRef { get; set; } = default!;
        int gridTotalRows { get; set; } = 0;

        GridSettingsComponent<StudentQueryResponseModel> _resultsGridSettings { get; set; } = default!;

        List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100, null };

        protected override async Task OnInitializedAsync()
        {
            await InitializeLists();
        }
        private ChartDisplay _studentChart { get; set; } = default!;

        private string _chartTitle { get; set; } = "";
        private bool ViewCharts { get; set; } = false;


        private void HandleCloseChartButtonClick()
        {
            ViewCharts = false;
        }

        /// <summary>
        /// Being async void, an exception from the chart load is not returned to the caller.
        /// </summary>
        private async void HandleViewChartClick()
        {
            ViewCharts = ViewCharts ? false : true;
            if (ViewCharts)
            {
                await ReloadChartData();
            }
            StateHasChanged();

        }

        private async Task ReloadChartData()
        {
            // Any chart load still in flight is cancelled first, so a slower earlier response
            // cannot overwrite the data of a later one.
            if (cts != null) { cts.Cancel(); }

            cts = new CancellationTokenSource();

            HttpClient httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            // summaryDataOnly asks for grouped counts rather than rows, filtered by the same
            // request the grid last searched with.
            var response = await httpClient.PostAsJsonAsync("ReportingTools/Students/Query?summaryDataOnly=true", _lastSearchRequest, cancellationToken: cts.Token);
            if (response.IsSuccessStatusCode)
            {
                // The body is assumed to be present; a null body throws here instead of showing an
                // empty chart.
                List<ChartDisplay.ChartModelData> data = (await response.Content.ReadFromJsonAsync<ChartDisplay.ChartDataWrapper>())!.CurrentPageData;
                string? entityGroupName = "";
                // With no groups the previous chart data is left in place and the title ends in an
                // empty group name.
                if (data.Any())
                {
                    entityGroupName = data.First().Member;
                    // Groups are ordered by count, largest first, with ties broken by key so the
                    // order stays stable between reloads.
                    List<ChartDisplay.ChartModelData>? formattedData = SetupDrilldowns(data).OrderByDescending(o => o.ItemCount).ThenBy(o => o.Key).ToList();
                    _chartData = formattedData;
                }
                _chartTitle = "Student Count by " + entityGroupName;
                StateHasChanged();
            }
            // This clears the field without disposing the source, and it is not reached when the
            // post throws or is cancelled.
            cts = null;
        }

        /// <summary>
        /// Each group that has subgroups gets a pie series of them; groups without subgroups keep
        /// their Details untouched. The items are changed in place.
        /// </summary>
        private ChartDisplay.ChartModelData[] SetupDrilldowns(List<ChartDisplay.ChartModelData> data)
        {
            foreach (var item in data)
            {
                if (item.Subgroups.Any())
                {
                    item.Details = new()
                    {
                        Name = $"{item.Key} {_loc["BY"]} {item.Subgroups.First().Member}",
                        Data = item.Subgroups.OrderByDescending(o => o.ItemCount).ToArray(),
                        Type = ChartSeriesType.Pie,
                        Field = nameof(ChartDisplay.ChartModelData.ItemCount),
                        CategoryField = nameof(ChartDisplay.ChartModelData.Key),
                        ExplodeField = nameof(ChartDisplay.ChartModelData.Explode),
                    };
                }
            }
            return data.ToArray();
        }

        private void HandleRefreshClick()
        {
            RefreshGrid();
        }

    }

}
