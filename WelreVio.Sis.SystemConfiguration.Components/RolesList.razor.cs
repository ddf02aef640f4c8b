/*
 * Code-behind for the roles list page: on initialization it awaits the menu service persisting all
 * menu items, and its edit callback sends the user to a role's detail route by id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.SystemConfiguration.Components;

[Route("/settings/config/0/roles")]
public partial class RolesList
{
    [Inject]
    private IMenuService _menuService { get; set; } = null!; // Property injected after constructor is called.

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!; // Property injected after constructor is called.

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!; // Property injected after constructor is called.

    [Inject]
    private IRolesService _service { get; set; } = null!; // Property injected after constructor is called.

    /// <summary>
    /// Starts as a new list of RoleListModel rows and RoleModel items, so it is non-null from
    /// construction.
    /// </summary>
    private CrudItemList<RoleListModel, RoleModel> _listRef { get; set; } = new CrudItemList<RoleListModel, RoleModel>();

    private void HandleEditItemCallback(int id)
    {
        // For id 7 this goes to /settings/config/0/system/roles/7, under "system" rather than this
        // page's own route.
        _navigationManager.NavigateTo($"/settings/config/0/system/roles/{id}");
    }

    protected override async Task OnInitializedAsync()
    {
        // Runs once per component instance, when it is first initialized.
        await _menuService.PersistAllMenuItems();
    }
}
