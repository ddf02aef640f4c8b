/*
 * Shows a routable data-management settings page as a two-pane splitter. The left pane holds a
 * menu of links built from a fixed list of ConfigMenuItem entries. The right pane holds a
 * component created by type name from the entry that matches the current URL. OnInitialized fills
 * the list once. On every parameter change, OnParametersSetAsync finds the matching entry and sets
 * _selectedItemType and _selectedItemParameters, which RenderContentPane reads on the next render.
 * Entries without an ItemName act as module headings, and entries with a ListType choose the
 * component to show.
 */
using System.Diagnostics.Metrics;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;


namespace WelreVio.Sis.WebApp.SPA.Shared
{
    /// <summary>
    /// module, area and subarea bind to the string parameters below. id and subid must be integers
    /// for their routes to match.
    /// </summary>
    [Route("/settings/config/0/system/data")]
    [Route("/settings/config/0/system/data/{module}")]
    [Route("/settings/config/0/system/data/{module}/{area}")]
    [Route("/settings/config/0/system/data/{module}/{area}/{id:int}")]
    [Route("/settings/config/0/system/data/{module}/{area}/{id:int}/{subarea}/{subid:int}")]
    public class DataNavigator : ComponentBase
    {
        [Parameter]
        public string module { get; set; } = string.Empty;

        [Parameter]
        public string area { get; set; } = string.Empty;

        /// <summary>
        /// -1 marks "no id". OnParametersSetAsync reads null and -1 alike through
        /// GetValueOrDefault(-1) and shows the list component in both cases.
        /// </summary>
        [Parameter]
        public int? id { get; set; } = -1;

        [Parameter]
        public string subarea { get; set; } = string.Empty;

        [Parameter]
        public int? subid { get; set; } = -1;


        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IInstitutionsService _institutionService { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Describes one menu row. ListType and DetailType hold assembly-qualified type names that
        /// are resolved with Type.GetType. ListTypeParameters is the starting parameter set for the
        /// shown component. SupportsSubArea adds subarea and subid when an id is present.
        /// </summary>
        class ConfigMenuItem
        {
            public string ModuleName { get; set; }
            public string ItemName { get; set; }
            public string Href { get; set; }
            public string ListType { get; set; }
            public string DetailType { get; set; }
            public bool SupportsSubArea { get; set; }
            public Dictionary<string, object> ListTypeParameters { get; set; } = new Dictionary<string, object>();
        }

        /// <summary>
        /// Order matters here. Items follow their heading so the menu renders in groups, and the
        /// URL lookup uses LastOrDefault, so among several matching Hrefs the later entry wins.
        /// </summary>
        List<ConfigMenuItem> _orgConfigItems = new List<ConfigMenuItem>();

        /// <summary>
        /// Becomes null when no entry matches the current URL.
        /// </summary>
        private ConfigMenuItem _selectedMenuItem { get; set; } = new ConfigMenuItem();
        private Dictionary<string, object> _selectedItemParameters { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// When null, the content pane renders nothing.
        /// </summary>
        private Type? _selectedItemType { get; set; }

        /// <summary>
        /// Inline style markup added after the splitter. It sets the look of tab strips, active nav
        /// links at module and item level, and the cards.
        /// </summary>
        private const string PageStyles = "<style>\n\n    .k-tabstrip-content,\n    .k-tabstrip > .k-content {\n        border-color: #dee2e6;\n        color: #212529;\n        background-color: transparent;\n    }\n\n    .k-tabstrip-items-wrapper .k-item:active, .k-tabstrip-items-wrapper .k-item.k-state-active, .k-tabstrip-items-wrapper .k-item.k-state-selected {\n        border-color: #dee2e6;\n        color: #212529;\n        background-color: #dddddd;\n    }\n\n    .nav-link {\n        color: black;\n    }\n\n        .nav-link.module-level.active {\n            font-weight: bolder;\n        }\n\n        .nav-link.item-level.active {\n            font-weight: bolder;\n            background-color: #dddddd;\n            border-right: solid 4px #0000ff;\n        }\n\n    .student-course {\n        border-top: 1px solid black;\n    }\n\n\n    .course-card-actions {\n        padding-top: 0px;\n    }\n\n    .course-data-element {\n        color: #3f51b5;\n    }\n\n    .course-card {\n        margin-top: 4px;\n        margin-bottom: 1.3rem;\n    }\n\n    .course-card-header {\n        background-color: #2f3d54;\n        color: white;\n        height: 3rem;\n        font-size: 12pt;\n        padding-top: 0.0rem;\n        justify-content: space-between;\n    }\n\n    .k-card-header.course-card-header.selected {\n        background-color: #4b5f80;\n    }\n\n    .course-card-header .selected {\n        background-color: #4b5f80;\n    }\n\n    .course-info-card {\n        border: 1px solid #4a4a4a;\n        border-radius: 3px;\n        color: black;\n        text-align: center;\n        padding-top: 8px;\n    }\n\n</style>";


        /// <summary>
        /// Runs once per component instance, so the labels are localized with the culture in effect
        /// when the page is created.
        /// </summary>
        protected override void OnInitialized()
        {
            Console.WriteLine("<<Initialized>>");

            // A heading entry has no ItemName and no ListType. Selecting it finds a match but
            // leaves the content pane empty.
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["GETTING_STARTED"],
                Href = "/settings/config/0/system/data/start",
            });
            // Each item entry here has an empty DetailType. A URL carrying an id therefore
            // resolves an empty type name in OnParametersSetAsync.
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["GETTING_STARTED"],
                ItemName = _loc["DATA_IMPORT"],
                Href = "/settings/config/0/system/data/start/import",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.GettingStarted, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["GETTING_STARTED"],
                ItemName = _loc["DATA_ANALYSIS"],
                Href = "/settings/config/0/system/data/start/analysis",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.GettingStartedAnalysis, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            // This heading links under .../admissions, while its items live under .../upload.
            // Prefix matching pairs an item URL with the item entry, not with this heading.
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["FILE_UPLOAD"],
                Href = "/settings/config/0/system/data/admissions",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["FILE_UPLOAD"],
                ItemName = _loc["UPLOAD_FILES"],
                Href = "/settings/config/0/system/data/upload/import",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.FileUpload, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["FILE_UPLOAD"],
                ItemName = _loc["PROPERTY_MAPPING"],
                Href = "/settings/config/0/system/data/upload/mapping",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.PropertyMap, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["FILE_UPLOAD"],
                ItemName = _loc["APPLY_IMPORT"],
                Href = "/settings/config/0/system/data/upload/apply",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.ApplyData, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["UTILITIES"],
                Href = "/settings/config/0/system/data/academics",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["UTILITIES"],
                ItemName = _loc["IMPORT_HISTORY"],
                Href = "/settings/config/0/system/data/utilities/history",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.InProcess, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["UTILITIES"],
                ItemName = _loc["API_INTEGRATION"],
                Href = "/settings/config/0/system/data/utilities/apikeys",
                ListType = "WelreVio.Sis.DataManagement.Components.Integration.ApiKeys, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["SIS_MIGRATION"],
                Href = "/settings/data/0/migration",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["SIS_MIGRATION"],
                ItemName = _loc["SOURCE_IMPORT"],
                Href = "/settings/config/0/system/data/migration/sourceimport",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.SourceImport, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
            _orgConfigItems.Add(new ConfigMenuItem
            {
                ModuleName = _loc["SIS_MIGRATION"],
                ItemName = _loc["SOURCE_MAPPING"],
                Href = "/settings/config/0/system/data/sourceimport/mapping",
                ListType = "WelreVio.Sis.DataManagement.Components.Organization.SourceMapping, WelreVio.Sis.DataManagement.Components",
                DetailType = "",
            });
        }

        /// <summary>
        /// Runs after route parameters are set, including when only the URL segments change on the
        /// same page. It matches the full current path against each entry's Href.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            Console.WriteLine("<<ParametersSet>>");

            var itemPath = "/" + _navigationManager.Uri.Replace(_navigationManager.BaseUri, "") + "/";

            Console.WriteLine("DataNavigator: " + itemPath);

            // Using the example path, both the heading ".../start" and the item ".../start/import"
            // are prefixes of it. LastOrDefault picks the item because it was added later.
            _selectedMenuItem = _orgConfigItems.LastOrDefault(w => itemPath.StartsWith(w.Href) && itemPath.Contains(w.Href));
            if (_selectedMenuItem != null)
            {
                // Clearing the type and rendering after a short delay first removes the shown
                // component. When the method finishes, Blazor renders a new instance instead of
                // passing new parameters to the old one, even when the type is unchanged.
                _selectedItemType = null;
                await Task.Delay(100);
                StateHasChanged();

                if (!string.IsNullOrEmpty(_selectedMenuItem.ListType))
                {
                    // Copies the entry's dictionary so that adding id, subarea and subid does not
                    // change the shared ListTypeParameters of the menu entry.
                    _selectedItemParameters = new Dictionary<string, object>(_selectedMenuItem.ListTypeParameters);
                    // Type.GetType returns null for a name it cannot resolve, and the content pane
                    // then stays empty.
                    _selectedItemType = Type.GetType(_selectedMenuItem.ListType);
                    // If an id is present and not -1, the list component is replaced by the detail
                    // component, and the id is passed to it as the "id" parameter.
                    if (id.GetValueOrDefault(-1) != -1)
                    {
                        _selectedItemType = Type.GetType(_selectedMenuItem.DetailType);
                        _selectedItemParameters.Add("id", id.Value);
                        // No entry in the list sets SupportsSubArea, so this branch runs only for
                        // entries added with that flag.
                        if (_selectedMenuItem.SupportsSubArea)
                        {
                            _selectedItemParameters.Add("subarea", subarea);
                            _selectedItemParameters.Add("subid", subid);
                        }
                    }
                }
            }
            else
            {
                // On no match, _selectedItemType and _selectedItemParameters keep their previous
                // values, so the content pane keeps showing the last component.
                Console.WriteLine("DataNavigator: couldn't locate menu item.");
            }
        }

        /// <summary>
        /// Builds the render tree by hand. Sequence numbers are fixed per code position so Blazor
        /// can match elements between renders. The left pane is 21% wide and holds the menu, the
        /// right pane holds the selected component, and the styles follow the splitter.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikSplitter>(0);
            builder.AddAttribute(1, "SplitterPanes", (RenderFragment)(panes =>
            {
                panes.OpenComponent<SplitterPane>(2);
                panes.AddComponentParameter(3, "Size", "21%");
                panes.AddAttribute(4, "ChildContent", (RenderFragment)RenderMenuPane);
                panes.CloseComponent();
                panes.AddMarkupContent(5, "\n        ");
                panes.OpenComponent<SplitterPane>(6);
                panes.AddAttribute(7, "ChildContent", (RenderFragment)RenderContentPane);
                panes.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n\n");
            builder.AddMarkupContent(9, PageStyles);
        }

        /// <summary>
        /// Builds a scrolling column, 93% of the viewport tall, that wraps a card holding the menu
        /// header and the menu links.
        /// </summary>
        private void RenderMenuPane(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.AddAttribute(2, "style", "background-color: whitesmoke; height: calc(93vh); overflow-y: auto;");
            builder.OpenElement(3, "div");
            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(6);
                card.AddComponentParameter(7, "Class", "course-card-header selected");
                card.AddAttribute(8, "ChildContent", (RenderFragment)RenderMenuHeader);
                card.CloseComponent();
                card.AddMarkupContent(9, "\n                            ");
                card.OpenComponent<CardBody>(10);
                card.AddAttribute(11, "ChildContent", (RenderFragment)RenderMenuItems);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the card header: the localized DATA_MANAGEMENT title next to a flat Telerik
        /// button.
        /// </summary>
        private void RenderMenuHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-hbox course-card-header selected");
            builder.AddAttribute(2, "style", "cursor: pointer;");
            builder.OpenElement(3, "div");
            builder.OpenComponent<CardTitle>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(6, "div");
                title.AddAttribute(7, "style", "font-weight: 400;");
                title.AddAttribute(8, "class", "pt-1");
                title.AddContent(9, _loc["DATA_MANAGEMENT"].Value);
                title.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\n                                ");
            builder.OpenElement(11, "div");
            builder.OpenComponent<TelerikButton>(12);
            builder.AddComponentParameter(13, "FillMode", "flat");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds one list item per entry, in list order. An empty ItemName marks a heading, shown
        /// with its ModuleName and module-level classes. Other entries show their ItemName with
        /// item-level classes and deeper indentation, which PageStyles styles differently when
        /// active.
        /// </summary>
        private void RenderMenuItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "ul");
            builder.AddAttribute(2, "class", "nav flex-column");
            foreach (var configItem in _orgConfigItems)
            {
                if (string.IsNullOrEmpty(configItem.ItemName))
                {
                    RenderMenuLink(builder, "nav-link module-level p-1 pl-2", configItem.Href, configItem.ModuleName);
                }
                else
                {
                    RenderMenuLink(builder, "nav-link item-level p-1 pl-4", configItem.Href, configItem.ItemName);
                }
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Called once per entry, reusing the same sequence numbers, which Blazor allows because
        /// they come from the same code position. NavLinkMatch.Prefix marks a link active when the
        /// current URL starts with its href, so on ".../start/import" both the heading ".../start"
        /// and that item are active.
        /// </summary>
        private static void RenderMenuLink(RenderTreeBuilder builder, string cssClass, string href, string text)
        {
            builder.OpenElement(3, "li");
            builder.OpenComponent<NavLink>(4);
            builder.AddComponentParameter(5, "class", cssClass);
            builder.AddComponentParameter(6, "Match", NavLinkMatch.Prefix);
            builder.AddComponentParameter(7, "href", href);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, text)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders only when a type was resolved. DynamicComponent creates _selectedItemType and
        /// passes each dictionary entry as a parameter, so every key must name a parameter that the
        /// target component accepts.
        /// </summary>
        private void RenderContentPane(RenderTreeBuilder builder)
        {
            if (_selectedItemType != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "my-1 p-1");
                builder.OpenComponent<DynamicComponent>(2);
                builder.AddComponentParameter(3, "Type", _selectedItemType);
                builder.AddComponentParameter(4, "Parameters", (IDictionary<string, object>)_selectedItemParameters);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
    }
}
