/*
 * Lists graduates in a Telerik grid whose rows come from the graduates service when the page
 * initialises. Clicking a name opens that graduate's page by id, and adding one opens the same
 * route with id 0. Deleting takes two steps: RemoveRange records the row's id and shows the
 * confirmation, then RemoveItemFromList drops the matching row from the local _data and hides the
 * confirmation.
 */
using WelreVio.Web.Shared.CareerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.CareerServices.Components.Graduates;

[Route("/careerservices/graduates")]
public partial class GraduateList
{
    [Inject] NavigationManager? _navigationManager { get; set; }
    [Inject] IJSRuntime? _jsRuntime { get; set; }
    [Inject] IGraduatesService _service { get; set; } = null!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Parameter]
    public int StudentId { get; set; }

    private int _pageSize { get; set; } = 15;
    [CascadingParameter]
    private bool isReadonly { get; set; }
    List<GraduateListModel> _data = new();
    private int _currentPage { get; set; } = 1;
    private TelerikGrid<GraduateListModel>? graduatesGrid { get; set; }
    private GridSettingsComponent<GraduateListModel>? graduatesGridSettings { get; set; }
    private List<int?> _gridPageSizes
    {
        get
        {
            // A new list is built on each read.
            return new List<int?> { 15, 30, 50, 100 };
        }
    }

    private int _idToDelete { get; set; } = 0;
    private bool _deleteItemVisible { get; set; } = false;

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    /// <summary>
    /// Replaces _data with the service result.
    /// </summary>
    private async Task RefreshList()
    {
        _data = await _service.GetListAsync();
    }

    private void HandleNameClick(GraduateListModel item)
    {
        _navigationManager!.NavigateTo($"/careerservices/graduates/{item.Id}", false, false);
    }

    private async Task HandleGridStateInit(GridStateEventArgs<GraduateListModel> args)
    {
        // graduatesGridSettings must already be bound by its component reference when the grid
        // raises its state-init event.
        await graduatesGridSettings!.OpenDefaultView(args);
    }

    private void HandleAddNewClick()
    {
        _navigationManager!.NavigateTo("/careerservices/graduates/0", false, false);
    }

    private void RemoveRange(GraduateListModel item)
    {
        _idToDelete = item.Id;
        _deleteItemVisible = true;
    }

    private void RemoveItemFromList()
    {
        // If no row matches _idToDelete, item is null and Remove leaves the list unchanged.
        var item = _data.FirstOrDefault(x => x.Id == _idToDelete);
        _data.Remove(item!);
        // Copying into a new list gives _data a different instance, which the bound grid can
        // detect as a changed data source.
        var newData = _data.ToArray();
        _data = newData.ToList();
        _deleteItemVisible = false;
    }

}
