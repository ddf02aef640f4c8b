/*
 * Drives a side navigation drawer and an institution picker for a Blazor WebAssembly app. Side
 * menu items from the menu service are copied into a two-level tree of DrawerItem nodes with
 * parent links, and selection and expansion state live on those nodes and in SelectedItem. The
 * institution list is loaded from the institutions service and sorted, and the picker window opens
 * only when there is more than one institution; choosing one raises InstitutionChanged to the
 * parent. When the authentication state changes to a signed-in user, the profile is loaded and
 * both the institution list and the side menu are rebuilt. After later renders, the child item
 * whose path matches the current address is selected and its group is expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    public partial class NavMenu
    {
        [Inject]
        private IInstitutionsService _institutionsService { get; set; }
        [Inject]
        private IUserProfileService UserProfileService { get; set; }
        /// <summary>
        /// The drawer's open state; HandleIconClick flips it and reports the new value through
        /// ExpandedChanged.
        /// </summary>
        [Parameter]
        public bool DrawerExpanded { get; set; } = true;
        [Parameter]
        public EventCallback<bool> ExpandedChanged { get; set; }
        [Parameter]
        public string LogoBackgroundColor { get; set; }
        [Parameter]
        public string MenuBackgroundColor { get; set; }
        [Parameter]
        public string LogoFileUrl { get; set; }
        [Parameter]
        public string InstitutionName { get; set; }
        /// <summary>
        /// The selected institution as passed in by the parent; OnParametersSetAsync compares it
        /// with instid to decide whether to reload the institution list.
        /// </summary>
        [Parameter]
        public int? InstitutionId { get; set; }
        [Parameter]
        public EventCallback<int> InstitutionChanged { get; set; }

        [Inject]
        private AuthenticationStateProvider _authenticationStateProvider { get; set; }
        private DrawerItem SelectedItem { get; set; }
        /// <summary>
        /// Yields "collapse" while collapseNavMenu is true, which is its starting value;
        /// ToggleNavMenu flips it.
        /// </summary>
        private string NavMenuCssClass { get { return collapseNavMenu ? "collapse" : ""; } }
        private List<DrawerItem> NavMenuData { get; set; } = new List<DrawerItem>();
        private bool collapseNavMenu = true;

        [Inject]
        private IMenuService menuService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Set once SetupNavMenu has filled NavMenuData.
        /// </summary>
        private bool menuIsReady { get; set; } = false;

        #region Institutions
        private bool enableInstMenu { get; set; }
        private List<InstitutionModel> _institutionList { get; set; } = new List<InstitutionModel>();
        private string instmenuclass { get; set; }
        private bool instWindowVisible { get; set; }
        private bool newInstSelected { get; set; }
        private string newInstitutionName { get; set; }

        #endregion Institutions

        /// <summary>
        /// The last institution id this component has acted on. It starts as null, so if the first
        /// InstitutionId is also null, no institution list is loaded here.
        /// </summary>
        private int? instid { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            //build the menu for the first selected institution
            if (instid != InstitutionId)
            {
                // Storing the id first means a later parameter set with the same id skips the
                // reload.
                instid = InstitutionId;
                await BuildInstitutionMenu();
            }

        }

        private void HandleNavigateHome()
        {
            _navigationManager.NavigateTo("/", false);
            // Every top-level group collapses when going home, so no group stays open for a page
            // that is no longer shown.
            NavMenuData.ForEach((nav) =>
            {
                nav.Expanded = false;
            });
        }

        private void HandleInstClick()
        {
            newInstSelected = false;
            // With one institution or none, enableInstMenu is false and the picker window stays
            // closed.
            if (enableInstMenu)
            {
                instWindowVisible = true;
            }
        }


        private async Task HandleInstSelect(int id)
        {
            // Re-selecting the current institution only closes the window.
            if (id != instid)
            {
                // instid is updated before the parent is notified, so when the parent passes the
                // same id back as InstitutionId, OnParametersSetAsync sees no change and does not
                // reload the list.
                instid = id;
                InstitutionId = id;

                //get the institution name
                InstitutionModel inst = _institutionList.FirstOrDefault(w => w.Id == id);
                newInstitutionName = inst.Name;

                //redraw the menu
                StateHasChanged();

                newInstSelected = true;
                // The window is hidden only after the parent's handler has finished.
                await InstitutionChanged.InvokeAsync(id);
                instWindowVisible = false;
            }
            else
            {
                instWindowVisible = false;
            }
        }

        private void HandleCloseClick()
        {
            instWindowVisible = false;
        }


        protected override async Task OnInitializedAsync()
        {

            //setup the nav menu, and again whenever the authentication state changes
            await SetupNavMenu();

            // Subscribed after the first menu build, so later sign-ins rebuild the menu and the
            // institution list.
            _authenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;
        }

        /// <summary>
        /// Event handlers must return void, so this is async void and its awaits run after the
        /// event has returned. Users who are not authenticated leave the menu as it is.
        /// </summary>
        private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        {
            var authenticationState = await task;
            var user = authenticationState?.User;

            if (user != null)
            {
                //load the user profile
                if (user.Identity.IsAuthenticated)
                {
                    await UserProfileService.GetProfileAsync();

                    //build the institutions menu
                    await BuildInstitutionMenu();

                    //setup the nav menu
                    await SetupNavMenu();
                }
            }

            return;
        }

        /// <summary>
        /// The menu is built in a continuation of the preferences request. Awaiting ContinueWith
        /// with an async lambda waits only until that lambda reaches its first await, so the rest
        /// of the menu load finishes later and announces itself through menuIsReady and
        /// StateHasChanged.
        /// </summary>
        private async Task SetupNavMenu()
        {
            //get the preferences to initialize the menu
            await UserProfileService.GetPreferencesAsync().ContinueWith(
                async (_antecedent) =>
                {
                    //load the menu
                    var items = await menuService.GetAuthorizedMenuItems(MenuType.Side);
                    // NavMenuData is cleared first, so every call replaces the menu with the
                    // current authorized items.
                    NavMenuData.Clear();
                    foreach (var item in items)
                    {
                        Console.WriteLine(item.Text);
                        // Top-level nodes get Level 0 and children get Level 1. Only two levels
                        // are copied, and grandchildren from the menu service are ignored.
                        DrawerItem drawerItem = new DrawerItem { Text = item.Text, Icon = item.IconName, NavigatePath = item.NavigatePath, Level = 0 };
                        // Only the first child of each group gets FirstChild set to true; for
                        // example, children A, B and C become true, false and false.
                        bool isFirstChild = true;
                        foreach (var child in item.Children)
                        {
                            Console.WriteLine(item.Text + " => " + child.Text);
                            drawerItem.Children.Add(new DrawerItem
                            {
                                Text = child.Text,
                                Icon = child.IconName,
                                NavigatePath = child.NavigatePath,
                                FirstChild = isFirstChild,
                                Parent = drawerItem,
                                Level = 1
                            });
                            isFirstChild = false;
                        }
                        NavMenuData.Add(drawerItem);
                    }

                    //the menu is ready to be rendered
                    menuIsReady = true;

                    //draw the menu
                    StateHasChanged();

                    return;
                });
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            // This runs on every later render until a selection exists. The first render is
            // skipped because the menu has not been loaded then.
            if (!firstRender && SelectedItem == null)
            {
                //find the current path in the nav items
                var currentPath = _navigationManager.Uri.Replace(_navigationManager.BaseUri, "");
                foreach (var item in NavMenuData)
                {
                    foreach (DrawerItem childItem in item.Children)
                    {
                        if (currentPath == childItem.NavigatePath)
                        {
                            SelectedItem = childItem;
                            //select the parent
                            SelectedItem.Parent.Expanded = true;
                            StateHasChanged();
                            // break leaves only the inner loop; the check after it returns from
                            // the outer loop.
                            break;
                        }
                    }
                    if (SelectedItem != null)
                        return;
                }
            }
        }
        public async Task HandleIconClick()
        {
            DrawerExpanded = !DrawerExpanded;
            // The parent is told the new state after the local value has been flipped.
            await ExpandedChanged.InvokeAsync(DrawerExpanded);
        }

        /// <summary>
        /// A node in the drawer tree. Parent is set only on children and is used to expand or
        /// collapse a child's group. DrawerItem does not override Equals, so the comparisons in the
        /// selection handlers match by reference.
        /// </summary>
        public class DrawerItem
        {
            private int _level;
            public string Text { get; set; }
            public string Icon { get; set; }
            public bool Expanded { get; set; }
            public bool ShowPopout { get; set; }
            public int Level { get { return _level; } set { _level = value; } }
            public string Description { get; set; }
            public string NavigatePath { get; set; }
            public DrawerItem Parent { get; set; }
            public bool FirstChild { get; set; }
            public List<DrawerItem> Children { get; set; } = new List<DrawerItem>();
        }


        private void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }

        private void HandleNavigateToFirstItem()
        {
            // Each null-conditional step ends quietly on an empty menu or a first group with no
            // children.
            var first = NavMenuData?.FirstOrDefault()?.Children?.FirstOrDefault();
            if (first != null)
            {
                _navigationManager.NavigateTo(first.NavigatePath, false);
            }
        }

        public void OnItemSelect(DrawerItem selectedItem)
        {
            // The previous group collapses when the new item belongs to another group. A new item
            // with no parent also counts as another group, because Equals(null) is false.
            if (SelectedItem != null && SelectedItem.Parent != null && !SelectedItem.Parent.Equals(selectedItem.Parent))
            {
                SelectedItem.Parent.Expanded = false;
            }
            SelectedItem = selectedItem;
            StateHasChanged();

            _navigationManager.NavigateTo(SelectedItem.NavigatePath, false);
        }

        public void OnTopLevelItemSelect(DrawerItem selectedItem)
        {
            Console.WriteLine("<<< NAVMENU >>> Item Selected");
            // Items with their own path navigate. Items without one act as group headers that
            // toggle their expansion.
            if (!string.IsNullOrEmpty(selectedItem.NavigatePath))
            {
                SelectedItem = selectedItem;
                _navigationManager.NavigateTo(selectedItem.NavigatePath, false);
            }
            else
            {
                if (selectedItem.Expanded)
                {
                    selectedItem.Expanded = false;
                }
                else
                {
                    // When a group opens, every other open group closes unless it holds the
                    // current selection. For example, with group X open and holding SelectedItem
                    // and group Y open without it, opening Z closes Y and keeps X open.
                    var expandedItems = NavMenuData.Where(w => w.Expanded == true);
                    foreach (DrawerItem item in expandedItems)
                    {
                        if (!item.Children.Any(w => w.Equals(SelectedItem)))
                        {
                            item.Expanded = false;
                        }
                    }
                    selectedItem.Expanded = true;
                }
            }
        }

        /// <summary>
        /// Build the drop down menu with the institution list
        /// </summary>
        /// <returns></returns>
        private async Task BuildInstitutionMenu()
        {
            List<InstitutionModel> dat = await _institutionsService.GetListAsync();
            // Sorted by organization name and then by institution name. For example, institutions
            // B and A that share an organization are listed as A, B.
            _institutionList = dat.OrderBy(o => o.OrganizationName).ThenBy(o => o.Name).ToList();

            //select the first inst
            if (!InstitutionId.HasValue)
            {
                InstitutionModel sel = _institutionList.FirstOrDefault();
            }
            else
            {
                InstitutionModel sel = _institutionList.FirstOrDefault(w => w.Id == InstitutionId.Value);
            }
            // The picker is enabled only for two or more institutions, and instmenuclass gives it
            // the "instMenu" CSS class.
            enableInstMenu = _institutionList.Count > 1;
            instmenuclass = enableInstMenu ? "instMenu" : "";
        }

    }
}
