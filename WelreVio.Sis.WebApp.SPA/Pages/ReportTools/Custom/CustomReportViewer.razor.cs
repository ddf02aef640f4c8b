/*
 * Routable Blazor component that loads a custom report definition for the route's numeric id and
 * shows it through ReportSelection. Both lifecycle hooks call GetTheReport, which fetches only
 * when the route Id differs from the last loaded one. It then splits the report path into type,
 * module and name for the child component.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.Students;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Custom;

[Layout(typeof(ReportLayout))]
[Route("/reportingtools/customreports/{id:int}")]
public class CustomReportViewer : ComponentBase
{
    [CascadingParameter] private bool isReadonly { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [Parameter] public int Id { get; set; }
    /// <summary>
    /// Last id loaded; it starts at 0, so a route Id of 0 never triggers a fetch.
    /// </summary>
    private int _id { get; set; } 
    [Inject] private IReportDefinitionsService _reportDefinitionService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

    private ReportDefinitionModel report { get; set; } = new ReportDefinitionModel();
    private string moduleName { get; set; }
    private string reportName { get; set; }
    public string reportType { get; set; } = "Custom";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null result from the service shows the localized not-found message.
        if (report == null)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "h5");
            builder.AddContent(2, _loc["REPORT_NOT_FOUND"].Value);
            builder.CloseElement();
        }
        else if (!string.IsNullOrEmpty(report.ReportPath))
        {
            builder.OpenComponent<ReportSelection>(3);
            builder.AddComponentParameter(4, "ModuleName", moduleName);
            builder.AddComponentParameter(5, "ReportName", reportName);
            builder.AddComponentParameter(6, "ReportType", reportType);
            builder.AddComponentParameter(7, "ShowParameters", false);
            builder.AddComponentParameter(8, "ReportTitle", report.ReportTitle);
            builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await GetTheReport();

    }
    protected override async Task OnParametersSetAsync()
    {
        await GetTheReport();
    }

    private async Task GetTheReport()
    {
        // Initialization and the first parameter set both reach here with the same Id; updating
        // _id first makes the second call skip.
        if (Id != _id)
        {
            _id = Id;
            // Clearing the model and re-rendering removes the previous report's view before the
            // new fetch.
            report = new();
            this.StateHasChanged();
            report = await _reportDefinitionService.GetCustomReportAsync(_id);
            if(report != null && !string.IsNullOrEmpty(report.ReportPath))
            {
                // The path needs at least three segments; "Custom/Students/Roster" gives type
                // Custom, module Students and name Roster.
                var path = report.ReportPath.Split("/");
                reportName = path[2];
                moduleName = path[1];
                reportType = path[0] ?? "Custom";
            }
            

            this.StateHasChanged();
        }
        
    }
    
}
