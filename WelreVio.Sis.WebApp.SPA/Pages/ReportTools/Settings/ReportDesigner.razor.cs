/*
 * Blazor page that lists the non-standard report definitions in a grid sorted by title. From there
 * the user can open a report's selection page, reload the definitions, open the reporting site in
 * a new tab, or set where each report is shown. On start-up it first works out the reporting site
 * address, then fills the grid, with loaderVisible set while this runs. Refresh asks the service
 * to reload the definitions before the grid is rebuilt.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Settings
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/reportdesigner")]
    public partial class ReportDesigner
    {        
        [Inject] private IReportDefinitionsService _reportDefinitionService { get; set; }                
        [Inject] IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        private string? reportsUrl { get; set; }
        private List<ReportDefinitionModel> _reportsGridData { get; set; } = new();
        private bool loaderVisible { get; set; } = false;
        private string selectedReportName { get; set; }

        protected override async Task OnInitializedAsync()
        {           
            loaderVisible = true;            
            // The check matches "localhost" anywhere in the base URI, and in that case a fixed
            // local address is used.
            if (navigationManager.BaseUri.Contains("localhost"))
            {
                reportsUrl = "https://localhost:7179/";
            }
            else
            {
                reportsUrl = await jsRuntime.InvokeAsync<string>("getUserSessionSetting", "ReportUrlKey");
                // An empty session setting becomes "unset", and HandleLaunchClick passes that
                // value to the new tab as given.
                if (reportsUrl == "")
                {
                    reportsUrl = "unset";
                }
            }

            await RefreshCustomReportsGrid();            
            loaderVisible = false;            
        }        

        private void ViewReport(ReportDefinitionModel item)
        {
            // Only the title is URL-encoded, so a title such as "Class List" becomes "Class+List"
            // in the path, while ReportPath is inserted unchanged.
            selectedReportName = $"/studentreports/reportselection/{item.ReportPath}/{System.Web.HttpUtility.UrlEncode(item.ReportTitle)}";
            navigationManager.NavigateTo(selectedReportName);
        }

        private async Task RefreshCustomReportsGrid()
        {
            // A new list is built so that entries from an earlier load are dropped.
            _reportsGridData = new List<ReportDefinitionModel>();
            IEnumerable<ReportDefinitionModel> gridData = (await _reportDefinitionService.GetCustomReportsAsync()).Where(w => w.IsStandard == false).OrderBy(o => o.ReportTitle);
            foreach ( var item in gridData )
            {
                _reportsGridData.Add(item);
            }
            // Tells the component to re-render so the grid shows the rebuilt list.
            StateHasChanged();            
        }

        private async Task Refresh()
        {
            loaderVisible = true;
            await _reportDefinitionService.RefreshCustomReportsAsync();
            await RefreshCustomReportsGrid();
            loaderVisible = false;
        }

        private async Task HandleLaunchClick()
        {
            await jsRuntime.InvokeVoidAsync("open", reportsUrl, "_blank");            
        }

        private async Task HandleReportingToolsChange(ReportDefinitionModel item)
        {
            // Sends the item's current AddToReportingTools value under the "ReportingTools" area
            // key.
            await _reportDefinitionService.SetReportVisibility(item.Id, "ReportingTools", item.AddToReportingTools);
        }

        private async Task HandleMyDashboardChange(ReportDefinitionModel item)
        {
            await _reportDefinitionService.SetReportVisibility(item.Id, "MyDashboards", item.AddToHomePage);
        }
    }
}
