/*
 * Renders the navigation menu for the given MenuType, showing only the items the menu service
 * reports as authorized. On start it takes the current route relative to the base URI and asks the
 * cascaded RoutingAuthorizationComponent for the first valid route. It redirects when that route
 * differs, then loads the menu items. Category items expand and collapse in place.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    public partial class SimpleNav
    {
        [Parameter]
        public int StudentId { get; set; } = 0;

        [Parameter]
        public MenuType MenuType { get; set; }

        [Inject]
        private IMenuService _menuService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        IEnumerable<object> ExpandedItems { get; set; } 

        string menuFilterText { get; set; } = "";

        IEnumerable<NavMenuItem> _data { get; set; } = new List<NavMenuItem>();

        [CascadingParameter] public RoutingAuthorizationComponent RoutingAuthRef { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Removes the base URI text, so a page at the base plus "grades" yields "grades"; any
            // query string stays attached.
            string requestedLocalRoute = _navigationManager.Uri.Replace(_navigationManager.BaseUri, "");

            // RoutingAuthRef is cascaded by an ancestor and is dereferenced here without a null
            // check.
            string redirectRoute = RoutingAuthRef.GetFirstValidRoute(requestedLocalRoute, MenuType);

            if( redirectRoute != requestedLocalRoute )
            {
                // The redirect does not stop initialization, so the menu still loads afterward.
                _navigationManager.NavigateTo( redirectRoute, forceLoad: false, replace: false );
            }

            await LoadMenu();
        }

        private async Task LoadMenu()
        {
            _data = await _menuService.GetAuthorizedMenuItems(MenuType);
        }

        void ToggleItemCollapsed( NavMenuItem categoryItem )
        {
            // StateHasChanged re-renders the menu after the flag is flipped in place.
            categoryItem.IsCollapsed = !categoryItem.IsCollapsed;
            StateHasChanged();
        }
    }
}
