/*
 * Fetches one batch and its student results for the Id route parameter when the component
 * initializes, then hides the loader. The close handler leaves the page by navigating up one
 * level.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts.Report9010;


public partial class Report9010Results
{
    [Parameter]
    public int Id { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Inject]
    ISA9010ReportService _9010reportService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    private Batch9010Model Model { get; set; }

    private IEnumerable<Student9010ResultModel> Results { get; set; }

    protected override async Task OnInitializedAsync()
    {
        Model = await _9010reportService.GetBatch(Id);
        // Runs only after the batch fetch has finished, because the two calls are awaited in
        // sequence.
        Results = await _9010reportService.GetBatchResults(Id);
        // Only reached when both fetches succeed, so if either throws, the loader stays visible.
        loaderVisible = false;
    }

    /// <summary>
    /// Starts true so the loader shows on the first render, before the fetched data arrives.
    /// </summary>
    private bool loaderVisible { get; set; } = true;

    private async Task HandleCloseClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }
}
