using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    [Route("/settings/config/{institutionId:int}/{module}/{area}/{subarea}/{childarea}")]
    [Route("/settings/config/{institutionId:int}/{module}/{area}/{id:int}/{subarea}/{subid:int}")]
    [Route("/settings/config/{institutionId:int}/{module}/{area}/{id:int}")]
    [Route("/settings/config/{institutionId:int}/{module}/{area}/{subarea}")]
    [Route("/settings/config/{institutionId:int}/{module}/{area}")]
    [Route("/settings/config/{institutionId:int}/{module}")]
    [Route("/settings/config")]
    public partial class ConfigurationNavigator : ComponentBase
    {
        #region Injections

        [Inject]
        private IUserProfileService userProfileService { get; set; } = null!;

        [Inject]
        private IMenuService menuService { get; set; } = null!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        [Inject]
        private IInstitutionsService _institutionService { get; set; } = null!;

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        #endregion Injections

        #region Blazor Parameters

        /// <summary>
        /// Current module
        /// </summary>
        [Parameter]
        public string module { get; set; } = string.Empty;

        /// <summary>
        /// Current functional area
        /// </summary>
        [Parameter]
        public string area { get; set; } = string.Empty;

        /// <summary>
        /// Identifier for the specified Detail item of the current area [-1: List Item, 0: Create New Item]
        /// </summary>
        [Parameter]
        public int? id { get; set; } = -1;

        /// <summary>
        /// Functional sub-area relative to the specified item Id
        /// </summary>
        [Parameter]
        public string subarea { get; set; } = string.Empty;

        [Parameter]
        public string childarea { get; set; } = string.Empty;

        /// <summary>
        /// Identifier for the sub-area item relative to the specified Detail item of the current area [-1: List Item, 0: Create New Item]
        /// </summary>
        [Parameter]
        public int? subid { get; set; } = -1;

        [Parameter]
        public int institutionId { get; set; }

        #endregion

        #region View Model

        /// <summary>
        /// A single row in a configuration menu. A row with no ItemName is a module header, and
        /// header rows always pass the search filter.
        /// </summary>
        private class ConfigMenuItem
        {
            public string? ModuleName { get; set; }
            public string? ItemName { get; set; }
            public string? Href { get; set; }
            public string? ListType { get; set; }
            public string? DetailType { get; set; }
            public Dictionary<string, object> ListTypeParameters { get; set; } = new();
            public bool SupportsSubArea { get; set; }
        }

        #endregion View Model

        #region State

        Dictionary<int, List<ConfigMenuItem>> _instConfigItems = new();
        List<ConfigMenuItem> _orgConfigItems = new();
        private string menuFilterText { get; set; } = "";
        /// <summary>
        /// Set to null when no menu item matches the current path.
        /// </summary>
        private ConfigMenuItem _selectedMenuItem { get; set; } = new();
        private Dictionary<string, object> _selectedItemParameters { get; set; } = new();

        /// <summary>
        /// Component type rendered for the selected menu item
        /// </summary>
        private Type _selectedItemType = null!;


        #endregion State

        #region "Organization" State Container

        /// <summary>
        /// The organization card starts collapsed. OnAfterRenderAsync or OnParametersSetAsync opens
        /// it.
        /// </summary>
        private bool _orgHidden { get; set; } = true;
        private string _orgIcon { get; set; } = "arrow-chevron-down";
        private TelerikAnimationContainer _orgAnimationContainerRef = null!;
        private string _orgDisplayName { get; set; } = null!;


        #endregion Organization State Container

        #region "Institution" State Container

        /// <summary>
        /// Active Institution(s)
        /// </summary>
        List<InstitutionModel> _institutionList = new();

        /// <summary>
        /// This throws for an id that was never entered in _instHidden, so every institution needs
        /// an entry before it is rendered.
        /// </summary>
        private string _instExpandIcon(int id) => _instHidden[id] ? "arrow-chevron-down" : "arrow-chevron-up";

        Dictionary<int, bool> _instHidden = new();

        Dictionary<int, TelerikAnimationContainer> _instAnimationContainerRef = new();

        private int _selectedInstitutionId { get; set; }

        #endregion Institution State Container

        /// <summary>
        /// State flag used to expand most-recently selected configuration menu on first render event
        /// </summary>
        private bool _firstExpanded { get; set; } = true;


        /// <summary>
        /// 0 means the organization card is expanded, -1 means no card is expanded, and any other
        /// value is the id of the expanded institution.
        /// </summary>
        private int _expandedId { get; set; } = 0;
        async Task ToggleOrgAsync(bool forceHide = false)
        {
            // forceHide always collapses the card. Otherwise the card state flips.
            _orgHidden = forceHide || !_orgHidden;
            if (_orgHidden)
            {
                await _orgAnimationContainerRef.HideAsync();
                _orgIcon = "arrow-chevron-down";
                // A forced hide keeps _expandedId, so the panel that caused the collapse stays
                // marked as selected.
                if (!forceHide)
                    _expandedId = -1;
            }
            else
            {
                _expandedId = 0;
                await _orgAnimationContainerRef.ShowAsync();
                _orgIcon = "arrow-chevron-up";
                // Institution id 0 stands for the organization throughout this component.
                _selectedInstitutionId = 0;
            }
            // Opening the organization force-hides every institution card.
            if (!_orgHidden && !forceHide)
            {
                foreach (var inst in _institutionList)
                    await ToggleInstAsync(inst.Id, true);
                StateHasChanged();
            }
        }

        async Task ToggleInstAsync(int id, bool forceHide = false)
        {
            // Hiding is forced when forceHide is set, otherwise the card state flips. Indexing
            // throws for an id that has no entry in _instHidden.
            _instHidden[id] = forceHide || !_instHidden[id];
            if (_instHidden[id])
            {
                await _instAnimationContainerRef[id].HideAsync();
                if (_orgHidden)
                    _expandedId = -1;
            }
            else
            {
                // Only one card stays open. Every other institution is force-hidden while the
                // requested one is shown, and _expandedId ends as id.
                foreach (var inst in _institutionList)
                {
                    if (inst.Id == id)
                    {
                        await _instAnimationContainerRef[id].ShowAsync();
                        _selectedInstitutionId = id;
                        StateHasChanged();
                    }
                    else
                    {
                        await ToggleInstAsync(inst.Id, true);
                    }
                    _expandedId = id;
                }

                StateHasChanged();
            }

            // The organization card is closed only when the user opened an institution. Forced
            // hides skip this step, which keeps the two toggles from calling each other without
            // end.
            if (!_instHidden[id] && !forceHide)
                await ToggleOrgAsync(true);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // Attempt to identify selected Organization or Institution using
            // Details contained within the last matched Menu option, else
            // use the last selected Institution member when applicable.

            if (!firstRender && _firstExpanded)
            {
                _firstExpanded = false;

                // An institution chosen from the route is expanded if its card is still hidden.
                if (_selectedInstitutionId > 0 && _instHidden[_selectedInstitutionId])
                {
                    await ToggleInstAsync(_selectedInstitutionId, false);
                }
                else if (module == null)
                {
                    // The stored "Institution" preference must parse as an int. Convert.ToInt32
                    // throws on any other text.
                    var pref = await userProfileService.GetPreferenceAsync(
                        "Institution", "");

                    if (!string.IsNullOrEmpty(pref?.Value))
                    {
                        institutionId = Convert.ToInt32(pref.Value);
                        await ToggleInstAsync(institutionId, false);
                    }
                }
                else if (_selectedInstitutionId == 0)
                {
                    // It seems like the only reason _selectedInstitionId would get to be 0 is because
                    // it had never been set after the orig RouteAndState() runs so that should be the
                    // best time to set the org

                    await ToggleOrgAsync(false);
                }
            }
        }

        protected override async Task OnInitializedAsync()
        {
            Console.WriteLine("<<InitializedAsync>>");
            
            _institutionList = await _institutionService.GetListAsync();

            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            // Get Organization name from the System Configuration API,
            // per multi-tenancy support.
            var org = await client.GetFromJsonAsync<OrganizationModel>("Organization");
            // The code assumes the API returns an organization body and dereferences it without a
            // null check.
            _orgDisplayName = org!.Name;

            // Passing the Menu Type to the method below, because
            // doing otherwise would mean duplicating most of the
            // method for an easy change. Organization/Institution
            // menus are similar to the Navigation menu in terms
            // of data structure.
            var authorizedMenuItems = await menuService.GetAuthorizedMenuItems(
                MenuType.ConfigurationNavigator);

            // Setting up and populating the dictionary containing the data
            // used to populate the menu for each Institution.
            foreach (var institutionId in _institutionList.Select(s => s.Id))
            {
                // Add throws if two institutions share an Id.
                _instConfigItems.Add(institutionId, new());
                _instHidden[institutionId] = true;

                var configItems = _instConfigItems[institutionId];

                foreach (var item in authorizedMenuItems)
                {
                    // Menu paths that contain the "{instid}" token form the per-institution menus,
                    // with the token replaced by each institution's id. All other paths form the
                    // organization menu below.
                    if (item.NavigatePath.Contains("{instid}"))
                    {
                        // ModuleName here holds text that is already localized, while the child
                        // rows and the organization rows keep the raw key. The markup passes
                        // ModuleName through the localizer again.
                        configItems.Add(new ConfigMenuItem
                        {
                            ModuleName = _loc[item.Text],
                            Href = item.NavigatePath.Replace("{instid}", institutionId.ToString()),
                            ListType = item.ListType,
                            DetailType = item.DetailType,
                            ListTypeParameters = item.ListTypeParameters!,
                            SupportsSubArea = item.SupportsSubArea
                        });

                        // Child rows use their own ListTypeParameters, like the
                        // organization children below.
                        foreach (var childItem in item.Children)
                        {
                            configItems.Add(new ConfigMenuItem
                            {
                                ModuleName = item.Text,
                                Href = childItem.NavigatePath.Replace("{instid}", institutionId.ToString()),
                                ItemName = childItem.Text,
                                ListType = childItem.ListType,
                                DetailType = childItem.DetailType,
                                ListTypeParameters = childItem.ListTypeParameters!,
                                SupportsSubArea = childItem.SupportsSubArea
                            });
                        }
                    }
                }
            }

            // An 'Organization' isn't tied to an Institution, so it doesn't
            // have an Id from the Institution table.
            foreach (var item in authorizedMenuItems)
            {
                // Entries without the token are added once, not once for each institution.
                if (!item.NavigatePath.Contains("{instid}"))
                {
                    _orgConfigItems.Add(new ConfigMenuItem
                    {
                        ModuleName = item.Text,
                        Href = item.NavigatePath,
                        ListType = item.ListType,
                        DetailType = item.DetailType,
                        ListTypeParameters = item.ListTypeParameters!,
                        SupportsSubArea = item.SupportsSubArea
                    });

                    foreach (var childItem in item.Children)
                    {
                        _orgConfigItems.Add(new ConfigMenuItem
                        {
                            ModuleName = item.Text,
                            Href = childItem.NavigatePath,
                            ItemName = childItem.Text,
                            ListType = childItem.ListType,
                            DetailType = childItem.DetailType,
                            ListTypeParameters = childItem.ListTypeParameters!,
                            SupportsSubArea = childItem.SupportsSubArea
                        });
                    }
                }
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            Console.WriteLine("<<ParametersSet>>");

            // Retrieve/format the URI data used to identify menu selection state data
            var itemPath = "/" + _navigationManager.Uri.Replace(_navigationManager.BaseUri, "") + "/";

            Console.WriteLine("ConfigurationNavigator: " + itemPath);

            _selectedInstitutionId = institutionId;

            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("saveUserSessionSetting", "selected-institution",
                _selectedInstitutionId.ToString());

            if (_selectedInstitutionId > 0)
            {
                // Indexing throws KeyNotFoundException when the route carries an institution id
                // that is not in the loaded institution list.
                var configItems = _instConfigItems[_selectedInstitutionId];

                // The last item whose Href prefixes the current path wins, so module headers
                // listed before their children lose to a more specific child link. Example: path
                // "/settings/config/3/a/b/" matches both "/settings/config/3/a" and
                // "/settings/config/3/a/b", and the later child is chosen. The Contains check adds
                // nothing once StartsWith holds.
                _selectedMenuItem = configItems
                    .LastOrDefault(w => (itemPath.StartsWith(w.Href!) && itemPath.Contains(w.Href!)))!;
            }
            else
            {
                _selectedMenuItem = _orgConfigItems
                    .LastOrDefault(w => (itemPath.StartsWith(w.Href!) && itemPath.Contains(w.Href!)))!;
            }

            if (_selectedMenuItem is not null)
            {
                // Set the _selectedItemType member to a different value, so that
                // calling StateHasChanged further below can cause Blazor to
                // display the Configuration Placeholder component. All of this
                // is being done just to refresh the underlying data contained
                // at the specified route.
                _selectedItemType = null!;
                // Clearing the type, pausing and re-rendering removes the current
                // DynamicComponent, so a route change that keeps the same component type still
                // builds a fresh instance and reloads its data.
                await Task.Delay(100);
                StateHasChanged();

                if (!string.IsNullOrEmpty(_selectedMenuItem.ListType))
                {
                    // The parameters are copied into a new dictionary, so adding "id", "subarea"
                    // and the other keys below never changes the menu item's own
                    // ListTypeParameters.
                    _selectedItemParameters = new(_selectedMenuItem.ListTypeParameters);
                    _selectedItemType = Type.GetType(_selectedMenuItem.ListType)!;

                    // An id of -1 or an absent id means the list view. Any other value, including
                    // 0, switches to the detail component type, where the entry names one.
                    if (id.GetValueOrDefault(-1) != -1 && !string.IsNullOrEmpty(_selectedMenuItem.DetailType))
                    {
                        _selectedItemType = Type.GetType(_selectedMenuItem.DetailType!)!;

                        // Add throws if ListTypeParameters already holds an "id" key. The same
                        // applies to the other keys added below.
                        _selectedItemParameters.Add("id", id!.Value);

                        if (_selectedMenuItem.SupportsSubArea)
                        {
                            _selectedItemParameters.Add("subarea", subarea);
                            _selectedItemParameters.Add("subid", subid!);
                        }
                    }
                    // Exception render I-9 GLC integration PLACEHOLDER below.
                    else if (!subid.HasValue && subarea != null && module == "integration" && childarea == null)
                    {
                        _selectedItemParameters.Add("institutionId", institutionId);
                        _selectedItemParameters.Add("area", area);
                        _selectedItemParameters.Add("code", subarea);
                        _selectedItemType = Type.GetType("WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.IntegrationPreferenceFields, WelreVio.Sis.SystemConfiguration.Components")!;
                    }
                    // Exception render Schedule Syncronize Systems PLACEHOLDER below.
                    else if (childarea == "syncronizesystems")
                    {
                        _selectedItemType = Type.GetType("WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences.IntegrationSyncronizeSystems, WelreVio.Sis.SystemConfiguration.Components")!;
                    }
                }
                // This opens the organization card when an organization item matched and that card
                // is still collapsed.
                if (_selectedInstitutionId == 0 && _orgHidden)
                {
                    await ToggleOrgAsync();
                    StateHasChanged();
                }
            }
            else
            {
                Console.WriteLine("ConfigurationNavigator: couldn't locate menu item.");
            }
        }
    }
}
