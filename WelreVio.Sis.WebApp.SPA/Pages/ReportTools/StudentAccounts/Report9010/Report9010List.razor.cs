/*
 * Loads the list of 9010 batches from the report service when the component initializes and keeps
 * it for the page to render. The add and detail handlers build their targets from the current
 * address, so these routes stay relative to wherever the page is mounted.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts.Report9010;


public partial class Report9010List
{
    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Inject]
    ISA9010ReportService _9010reportService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    private IEnumerable<Batch9010Model> _items { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    private void AddNewHandler()
    {
        // GetLeftPart(Path) drops any query or fragment, and trimming the slash avoids a double
        // slash: ".../report9010/?x=1" becomes ".../report9010/new".
        _navigationManager.NavigateTo(new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/') + "/new", false, false);
    }

    private async Task HandleBatchDetailClick(int id)
    {
        // Uses the same base path as AddNewHandler with the batch id appended, so id 42 gives
        // ".../report9010/42".
        _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{id}", false, false);
    }

    private async Task RefreshList()
    {
        // Until this await completes, _items is null, and a later call replaces the whole
        // sequence.
        _items = await _9010reportService.GetBatchList();
    }
}
