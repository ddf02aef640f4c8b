/*
 * A Blazor component, written as C# render-tree code, for browsing, adding, editing and deleting
 * the counties of a chosen country and state, along with each county's municipality links. The
 * country and state combo boxes set the filter Ids passed to ICountriesService; clicking a county
 * name opens a TelerikForm bound to that same row object, and a nested in-cell grid edits its
 * municipality rows. There are two save paths: the toolbar Save sends only the rows flagged
 * IsDelete, while the form's submit adds or updates the one open county. Deleted rows are flagged
 * rather than removed so they are still there to send, and new municipality rows get negative Ids
 * from a counter shared across the page. The cascading isReadonly flag hides the toolbar add,
 * save, cancel and delete controls and disables the combo boxes and the form fieldset.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public class CountiesList : ComponentBase
    {
        /// <summary>
        /// Supplies the labels, titles and messages; keys are looked up on each render, so the text
        /// follows the culture in effect when the component renders.
        /// </summary>
        [Inject]
        private IStringLocalizer<WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Provides the countries, states, counties and municipalities, and receives county adds
        /// and updates; every load and save in this component awaits it.
        /// </summary>
        [Inject]
        private ICountriesService _countriesService { get; set; }

        /// <summary>
        /// Cascaded from an ancestor; both save paths call ShowSuccess or ShowError on it, so a
        /// NotificationComponent must cascade from above.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Matched by type, as it has no name. When true, the add, save, cancel and delete controls
        /// are not rendered, the combo boxes are disabled and the form fieldset is disabled. If no
        /// ancestor cascades a bool, it stays false.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        private bool _activeOnly { get; set; } = true;

        private object _inactiveButtonIcon { get; set; } = (FontIcon)88;

        /// <summary>
        /// Toggles the county form. The name button and Add New set it; form submit and OnClear
        /// clear it.
        /// </summary>
        private bool _showCountyDetails { get; set; }

        /// <summary>
        /// Page-level filter of which only Id is used. The country combo and OnCountryChangeHandler
        /// write it, and it is passed as the country to every county load and save.
        /// </summary>
        private CountryModel _selectedCountry { get; set; } = new CountryModel();
        /// <summary>
        /// Page-level state filter. It is reset to 0 whenever the page country changes and is
        /// passed with the country Id to county loads and saves.
        /// </summary>
        private StateModel _selectedState { get; set; } = new StateModel();

        /// <summary>
        /// Counter for the temporary negative Ids of unsaved municipality rows. It is only
        /// incremented, never reset, so Ids keep counting up when another county is opened;
        /// RemoveRange treats any negative Id as a row that was never saved.
        /// </summary>
        private int _nextCountyId { get; set; } = -100;

        /// <summary>
        /// Starts at 15, the first choice in _gridPageSizes. Both grids read and write it, so a
        /// page size chosen in one grid applies to the other.
        /// </summary>
        private int _pageSize { get; set; } = 15;
        /// <summary>
        /// Set only in RefreshList, from the county count measured against the page size at that
        /// moment; the municipality grid reuses the same flag.
        /// </summary>
        private bool _pageable { get; set; }

        private string _inactiveButtonText { get; set; }
        private string _saveItem { get; set; } = string.Empty;
        /// <summary>
        /// The rows the county grid shows, including those flagged IsDelete, which the grid filters
        /// out and SaveHandler reads. Each reload replaces the whole list.
        /// </summary>
        private List<CountyModel> _items { get; set; } = new();

        /// <summary>
        /// Loaded once at initialization and shared by the page and form country combos.
        /// </summary>
        private List<CountryModel> _countriesList = new();
        /// <summary>
        /// States of the page country. It feeds the page state combo and is where
        /// OnStateChangeHandler resolves a pick.
        /// </summary>
        private List<StateModel> _statesList = new();
        /// <summary>
        /// Grows with the states of every country picked in the form, and is reset to a copy of
        /// _statesList whenever the page country changes.
        /// </summary>
        private List<StateModel> _statesEditList = new();
        private List<CountyModel> _countiesList = new();
        private List<CountyModel> _countiesEditList = new();
        /// <summary>
        /// The municipality column's choices, and the lookup that turns a MunicipalityId into a
        /// name; whichever country changed last, in the page or in the form, decides what it holds.
        /// </summary>
        private List<MunicipalityModel> _municipalitiesOptions = new();

        /// <summary>
        /// The county the form edits. When opened from the grid it is the row object itself, so
        /// form edits show in the grid as they are typed; AddNewHandler and OnClear assign a fresh
        /// object instead.
        /// </summary>
        private CountyModel _selectedCounty { get; set; } = new CountyModel();

        /// <summary>
        /// Expression-bodied, so each read builds a new list; its element type matches the pager
        /// settings' PageSizes parameter.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?>
    {
        15,
        30,
        50,
        100
    };

        /// <summary>
        /// Renders, in order: the country and state filter row, the county grid, the county form
        /// while _showCountyDetails is set, and a style block for the btn-link class that the name
        /// buttons use. Sequence numbers are fixed literals because Blazor's diff pairs frames
        /// across renders by them; gaps such as 52 to 56 are the numbers used inside the fragment
        /// methods.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-4");
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "class", "k-label k-form-label");
            builder.AddAttribute(6, "for", "countryId");
            builder.AddContent(7, _loc["COUNTRY"]);
            builder.CloseElement();
            builder.AddMarkupContent(8, "<br>\n        ");
            builder.OpenComponent<TelerikComboBox<CountryModel, int>>(9);
            builder.AddAttribute(10, "Id", "countryId");
            builder.AddAttribute(11, "Data", _countriesList);
            builder.AddAttribute(12, "ValueField", "Id");
            builder.AddAttribute(13, "TextField", "Name");
            builder.AddAttribute(14, "Enabled", !isReadonly);
            builder.AddAttribute(15, "Width", "100%");
            // OnChange loads the states and municipalities once a pick is committed. ValueChanged
            // on the next attribute writes the Id on every change, so both paths assign
            // _selectedCountry.Id.
            builder.AddAttribute(16, "OnChange", EventCallback.Factory.Create<object>(this, OnCountryChangeHandler));
            builder.AddAttribute(17, "Value", _selectedCountry.Id);
            builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedCountry.Id = value));
            builder.AddAttribute(19, "ValueExpression", (Expression<Func<int>>)(() => _selectedCountry.Id));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(20, "\n    ");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "col-4");
            builder.OpenElement(23, "label");
            builder.AddAttribute(24, "class", "k-label k-form-label");
            builder.AddAttribute(25, "for", "stateId");
            builder.AddContent(26, _loc["STATE"]);
            builder.CloseElement();
            builder.AddMarkupContent(27, "<br>\n        ");
            builder.OpenComponent<TelerikComboBox<StateModel, int>>(28);
            builder.AddAttribute(29, "Id", "stateId");
            builder.AddAttribute(30, "Data", _statesList);
            builder.AddAttribute(31, "ValueField", "Id");
            builder.AddAttribute(32, "TextField", "Name");
            builder.AddAttribute(33, "Enabled", !isReadonly);
            builder.AddAttribute(34, "Width", "100%");
            // Only the state pick reloads counties. A country change resets the state and loads
            // its states, but the grid keeps its rows until a state is picked or the list is
            // refreshed.
            builder.AddAttribute(35, "OnChange", EventCallback.Factory.Create<object>(this, OnStateChangeHandler));
            builder.AddAttribute(36, "Value", _selectedState.Id);
            builder.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedState.Id = value));
            builder.AddAttribute(38, "ValueExpression", (Expression<Func<int>>)(() => _selectedState.Id));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(39, "\n\n<br>\n");

            builder.OpenComponent<TelerikGrid<CountyModel>>(40);
            // Rows flagged IsDelete stay in _items for SaveHandler but are filtered out here. The
            // Where runs again on each render, so a flag set by RemoveRange hides the row at the
            // next render.
            builder.AddAttribute(41, "Data", _items.Where(x => !x.IsDelete));
            builder.AddAttribute(42, "SelectionMode", GridSelectionMode.Single);
            // Comes from the last RefreshList: with 15 per page, 15 counties leave paging off and
            // 16 turn it on.
            builder.AddAttribute(43, "Pageable", _pageable);
            builder.AddAttribute(44, "Sortable", true);
            builder.AddAttribute(45, "Resizable", true);
            builder.AddAttribute(46, "Reorderable", true);
            builder.AddAttribute(47, "Width", "100%");
            builder.AddAttribute(48, "Navigable", true);
            builder.AddAttribute(49, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(50, "PageSize", _pageSize);
            builder.AddAttribute(51, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
            builder.AddAttribute(52, "GridExport", new RenderFragment(RenderCountiesExport));
            builder.AddAttribute(56, "GridSettings", new RenderFragment(RenderCountiesPagerSettings));
            builder.AddAttribute(60, "GridToolBarTemplate", new RenderFragment(RenderCountiesToolBar));
            builder.AddAttribute(91, "GridColumns", new RenderFragment(RenderCountiesColumns));
            builder.CloseComponent();

            // The form appears after a name click or Add New and closes on submit or cancel.
            if (_showCountyDetails)
            {
                builder.AddMarkupContent(117, "<br>\n    ");
                builder.OpenComponent<TelerikForm>(118);
                builder.AddAttribute(119, "Model", _selectedCounty);
                // SaveCounty runs only after the form's validation passes.
                builder.AddAttribute(120, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveCounty));
                builder.AddAttribute(121, "FormItems", new RenderFragment(RenderCountyFormItems));
                builder.AddAttribute(247, "FormButtons", new RenderFragment(RenderCountyFormButtons));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(251, "<style>\n    .btn-link {\n        cursor: pointer;\n        color: #0366d6;\n        text-align: left;\n        white-space: nowrap;\n        overflow-x: hidden;\n    }\n</style>");
        }

        private void RenderCountiesExport(RenderTreeBuilder builder)
        {
            // AllPages exports every row the grid holds, not just the current page; flagged rows
            // never reach the grid, so they are not exported.
            builder.OpenComponent<GridExcelExport>(53);
            builder.AddAttribute(54, "FileName", "studentfirst-counties-export");
            builder.AddAttribute(55, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderCountiesPagerSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(57);
            builder.AddAttribute(58, "InputType", PagerInputType.Input);
            builder.AddAttribute(59, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void RenderCountiesToolBar(RenderTreeBuilder builder)
        {
            // The add button and the save and cancel pair are rendered only when editing is
            // allowed; export, search and refresh stay available in read-only mode.
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(61);
                builder.AddAttribute(62, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
                builder.AddAttribute(63, "Icon", (FontIcon)539);
                builder.AddAttribute(64, "ChildContent", (RenderFragment)(content => content.AddContent(65, _loc["ADD_NEW"])));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(66, "<span class=\"k-toolbar-spacer\"></span>");

            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(67);
                builder.AddAttribute(68, "ThemeColor", "primary");
                builder.AddAttribute(69, "Icon", (FontIcon)120);
                // Save sends only the rows flagged for deletion; added or edited counties are
                // saved through the form instead.
                builder.AddAttribute(70, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, SaveHandler));
                builder.AddAttribute(71, "ChildContent", (RenderFragment)(content => content.AddContent(72, _loc["SAVE"])));
                builder.CloseComponent();
                builder.AddMarkupContent(73, "\n            ");
                builder.OpenComponent<GridCommandButton>(74);
                // Cancel reloads the list from the service, which replaces _items and so drops
                // every unsaved delete flag.
                builder.AddAttribute(75, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ClearHandler));
                builder.AddAttribute(76, "ChildContent", (RenderFragment)(content => content.AddContent(77, _loc["CANCEL"])));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridCommandButton>(78);
            builder.AddAttribute(79, "Command", "ExcelExport");
            builder.AddAttribute(80, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(81, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
            builder.AddMarkupContent(82, "\n        ");
            builder.OpenComponent<GridSearchBox>(83);
            // The search box waits 200 ms after the last keystroke before it filters.
            builder.AddAttribute(84, "DebounceDelay", 200);
            builder.CloseComponent();
            builder.AddMarkupContent(85, "\n        ");
            builder.OpenComponent<GridCommandButton>(86);
            builder.AddAttribute(87, "Title", _loc["REFRESH"]);
            builder.AddAttribute(88, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(89, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(90, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderCountiesColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(92);
            builder.AddAttribute(93, "Editable", !isReadonly);
            builder.AddAttribute(94, "Field", "Name");
            builder.AddAttribute(95, "Title", _loc["NAME"]);
            builder.AddAttribute(96, "Template", (RenderFragment<object>)(context => content =>
            {
                if (context is CountyModel item)
                {
                    content.OpenElement(97, "button");
                    content.AddAttribute(98, "style", "white-space: nowrap;");
                    content.AddAttribute(99, "class", "btn-link");
                    // The button opens the form; HandleEditCounty receives the row the grid
                    // rendered and binds the form to it.
                    content.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleEditCounty(item)));
                    // An empty or null name shows the localized NAME text in angle brackets, so
                    // the row still has something to click. AddContent encodes text, so the
                    // brackets appear as typed.
                    content.AddContent(101, !string.IsNullOrEmpty(item.Name) ? item.Name : $"<{_loc["NAME"]}>");
                    content.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(102, "\n        ");
            builder.OpenComponent<GridColumn>(103);
            builder.AddAttribute(104, "Editable", !isReadonly);
            builder.AddAttribute(105, "Field", "Code");
            builder.AddAttribute(106, "Title", _loc["CODE"]);
            builder.AddAttribute(107, "Template", (RenderFragment<object>)(context => content =>
            {
                if (context is CountyModel item)
                {
                    content.OpenElement(108, "span");
                    // Same fallback as the name column: an empty code shows the localized CODE
                    // text in angle brackets.
                    content.AddContent(109, !string.IsNullOrEmpty(item.Code) ? item.Code : $"<{_loc["CODE"]}>");
                    content.CloseElement();
                }
            }));
            builder.CloseComponent();

            // The delete column exists only when editing is allowed.
            if (!isReadonly)
            {
                builder.OpenComponent<GridColumn>(110);
                builder.AddAttribute(111, "Width", "50px");
                builder.AddAttribute(112, "Template", (RenderFragment<object>)(context => content =>
                {
                    if (context is CountyModel item)
                    {
                        content.OpenElement(113, "span");
                        content.AddAttribute(114, "style", "cursor: pointer;");
                        // Resolves to the CountyModel overload of RemoveRange. It only removes or
                        // flags the row in memory; nothing is sent until the toolbar Save.
                        content.AddAttribute(115, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                        content.AddMarkupContent(116, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                        content.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }
        }

        private void RenderCountyFormItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(122, "fieldset");
            // When false, Blazor leaves the disabled attribute out entirely, so the fieldset is
            // enabled.
            builder.AddAttribute(123, "disabled", isReadonly);
            builder.OpenComponent<FormGroup>(124);
            builder.AddAttribute(125, "Columns", 2);
            builder.AddAttribute(126, "ColumnSpacing", "20px");
            // An Id above 0 marks a saved county; new counties carry Id 0 from AddNewHandler and
            // so get the New County label. For example, Id 7 named Lake gives "Editing Lake".
            builder.AddAttribute(127, "LabelText", _selectedCounty.Id > 0 ? "Editing " + _selectedCounty.Name : "New County");
            builder.AddAttribute(128, "ChildContent", new RenderFragment(RenderCountyFields));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(173, "\n            ");
            // The municipality grid sits outside the fieldset, so the fieldset's disabled state
            // does not reach it; in read-only mode its add and delete controls are hidden instead.
            builder.OpenComponent<FormItem>(174);
            builder.AddAttribute(175, "Template", new RenderFragment(RenderCountyMunicipalities));
            builder.CloseComponent();
        }

        private void RenderCountyFields(RenderTreeBuilder builder)
        {
            // The Field names bind these items to the matching properties of _selectedCounty, the
            // form's Model, so Name and Code get the form's default editors.
            builder.OpenComponent<FormItem>(129);
            builder.AddAttribute(130, "Field", "Name");
            builder.CloseComponent();
            builder.AddMarkupContent(131, "\n                    ");
            builder.OpenComponent<FormItem>(132);
            builder.AddAttribute(133, "Field", "Code");
            builder.CloseComponent();
            builder.AddMarkupContent(134, "\n                    ");

            builder.OpenComponent<FormItem>(135);
            builder.AddAttribute(136, "Field", "CountryId");
            builder.AddAttribute(137, "Template", (RenderFragment)(content =>
            {
                content.OpenElement(138, "label");
                content.AddAttribute(139, "class", "k-label k-form-label");
                content.AddAttribute(140, "for", "countryId");
                content.AddContent(141, _loc["COUNTRY"]);
                content.CloseElement();
                content.AddMarkupContent(142, "<br>\n                            ");
                content.OpenComponent<TelerikComboBox<CountryModel, int>>(143);
                content.AddAttribute(144, "Id", "countryId");
                content.AddAttribute(145, "Data", _countriesList);
                content.AddAttribute(146, "ValueField", "Id");
                content.AddAttribute(147, "TextField", "Name");
                content.AddAttribute(148, "Enabled", !isReadonly);
                content.AddAttribute(149, "Width", "100%");
                // A pick here loads that country's states into the edit list when they are missing
                // and replaces the municipality options; it leaves the page filter alone.
                content.AddAttribute(150, "OnChange", EventCallback.Factory.Create<object>(this, OnEditCountryChangeHandler));
                content.AddAttribute(151, "Value", _selectedCounty.CountryId);
                content.AddAttribute(152, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedCounty.CountryId = value));
                content.AddAttribute(153, "ValueExpression", (Expression<Func<int>>)(() => _selectedCounty.CountryId));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(154, "\n                    ");

            builder.OpenComponent<FormItem>(155);
            builder.AddAttribute(156, "Field", "StateId");
            builder.AddAttribute(157, "Template", (RenderFragment)(content =>
            {
                content.OpenElement(158, "label");
                content.AddAttribute(159, "class", "k-label k-form-label");
                content.AddAttribute(160, "for", "stateId");
                content.AddContent(161, _loc["STATE"]);
                content.CloseElement();
                content.AddMarkupContent(162, "<br>\n                            ");
                content.OpenComponent<TelerikComboBox<StateModel, int>>(163);
                content.AddAttribute(164, "Id", "stateId");
                // The edit state list may hold states of several countries, so it is narrowed to
                // the county's chosen country.
                content.AddAttribute(165, "Data", _statesEditList.Where(x => x.CountryId == _selectedCounty.CountryId));
                content.AddAttribute(166, "ValueField", "Id");
                content.AddAttribute(167, "TextField", "Name");
                content.AddAttribute(168, "Enabled", !isReadonly);
                content.AddAttribute(169, "Width", "100%");
                content.AddAttribute(170, "Value", _selectedCounty.StateId);
                content.AddAttribute(171, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedCounty.StateId = value));
                content.AddAttribute(172, "ValueExpression", (Expression<Func<int>>)(() => _selectedCounty.StateId));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderCountyMunicipalities(RenderTreeBuilder builder)
        {
            builder.OpenElement(176, "h6");
            // The heading reads the current Name, so it follows edits to the name field.
            builder.AddContent(177, $"{_loc["MUNICIPALITIES_OF"]} {_selectedCounty.Name}");
            builder.CloseElement();
            builder.AddMarkupContent(178, "\n                    ");

            builder.OpenComponent<TelerikGrid<CountyMunicipalityModel>>(179);
            // Flagged rows are hidden but stay in Municipalities, which is part of the county
            // object that SaveCounty passes to the service.
            builder.AddAttribute(180, "Data", _selectedCounty.Municipalities.Where(x => !x.IsDelete));
            builder.AddAttribute(181, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(182, "Pageable", _pageable);
            builder.AddAttribute(183, "Sortable", true);
            builder.AddAttribute(184, "Resizable", true);
            builder.AddAttribute(185, "Reorderable", true);
            builder.AddAttribute(186, "Width", "100%");
            builder.AddAttribute(187, "Navigable", true);
            // With in-cell editing, clicking a cell opens the EditorTemplate below; leaving the
            // cell raises OnUpdate, which UpdateMunicipalityItem handles.
            builder.AddAttribute(188, "EditMode", GridEditMode.Incell);
            builder.AddAttribute(189, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateMunicipalityItem));
            builder.AddAttribute(190, "FilterMode", GridFilterMode.FilterMenu);
            // Shares _pageSize with the county grid, so a page size chosen here changes both
            // grids.
            builder.AddAttribute(191, "PageSize", _pageSize);
            builder.AddAttribute(192, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
            builder.AddAttribute(193, "GridExport", (RenderFragment)(content =>
            {
                content.OpenComponent<GridExcelExport>(194);
                content.AddAttribute(195, "FileName", "studentfirst-municipalitiescounties-export");
                content.AddAttribute(196, "AllPages", true);
                content.CloseComponent();
            }));
            builder.AddAttribute(197, "GridSettings", (RenderFragment)(content =>
            {
                content.OpenComponent<GridPagerSettings>(198);
                content.AddAttribute(199, "InputType", PagerInputType.Input);
                content.AddAttribute(200, "PageSizes", _gridPageSizes);
                content.CloseComponent();
            }));
            builder.AddAttribute(201, "GridToolBarTemplate", new RenderFragment(RenderMunicipalitiesToolBar));
            builder.AddAttribute(221, "GridColumns", new RenderFragment(RenderMunicipalitiesColumns));
            builder.CloseComponent();
        }

        private void RenderMunicipalitiesToolBar(RenderTreeBuilder builder)
        {
            // Adding municipality rows is offered only when editing is allowed.
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(202);
                builder.AddAttribute(203, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewMunicipalityHandler));
                builder.AddAttribute(204, "Icon", (FontIcon)539);
                builder.AddAttribute(205, "ChildContent", (RenderFragment)(content => content.AddContent(206, _loc["ADD_NEW_MUNICIPALITY"])));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(207, "<span class=\"k-toolbar-spacer\"></span>\n                            ");
            builder.OpenComponent<GridCommandButton>(208);
            builder.AddAttribute(209, "Command", "ExcelExport");
            builder.AddAttribute(210, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(211, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
            builder.AddMarkupContent(212, "\n                            ");
            builder.OpenComponent<GridSearchBox>(213);
            builder.AddAttribute(214, "DebounceDelay", 200);
            builder.CloseComponent();
            builder.AddMarkupContent(215, "\n                            ");
            builder.OpenComponent<GridCommandButton>(216);
            builder.AddAttribute(217, "Title", _loc["REFRESH"]);
            // Runs the same handler as the county toolbar, so it reloads the county list; the open
            // county's municipality rows are not fetched again.
            builder.AddAttribute(218, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(219, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(220, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderMunicipalitiesColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(222);
            builder.AddAttribute(223, "Field", "MunicipalityId");
            builder.AddAttribute(224, "Title", _loc["MUNICIPALITY"]);
            builder.AddAttribute(225, "Template", (RenderFragment<object>)(context => content =>
            {
                var item = context as CountyMunicipalityModel;
                // Unsaved rows hold MunicipalityId 0 from AddNewMunicipalityHandler, which
                // matches no option, so the placeholder text is shown.
                var municipality = _municipalitiesOptions.FirstOrDefault(x => x.Id == item.MunicipalityId);
                if (municipality != null)
                {
                    content.OpenElement(226, "span");
                    content.AddContent(227, municipality.Name);
                    content.CloseElement();
                }
                else
                {
                    content.OpenElement(228, "span");
                    content.AddContent(229, _loc["SELECT_A_MUNICIPALITY"]);
                    content.CloseElement();
                }
            }));
            // The combo writes the pick straight into the row's MunicipalityId through
            // ValueChanged; UpdateMunicipalityItem then copies that value onto the row in
            // Municipalities that has the same Id.
            builder.AddAttribute(230, "EditorTemplate", (RenderFragment<object>)(context => content =>
            {
                var item = context as CountyMunicipalityModel;
                content.OpenComponent<TelerikComboBox<MunicipalityModel, int>>(231);
                content.AddAttribute(232, "Data", _municipalitiesOptions);
                content.AddAttribute(233, "Placeholder", _loc["SELECT_A_MUNICIPALITY"]);
                content.AddAttribute(234, "Width", "100%");
                content.AddAttribute(235, "TextField", "Name");
                content.AddAttribute(236, "ValueField", "Id");
                content.AddAttribute(237, "Value", item.MunicipalityId);
                content.AddAttribute(238, "ValueChanged", EventCallback.Factory.Create<int>(this, value => item.MunicipalityId = value));
                content.AddAttribute(239, "ValueExpression", (Expression<Func<int>>)(() => item.MunicipalityId));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            if (!isReadonly)
            {
                builder.OpenComponent<GridColumn>(240);
                builder.AddAttribute(241, "Width", "50px");
                builder.AddAttribute(242, "Template", (RenderFragment<object>)(context => content =>
                {
                    if (context is CountyMunicipalityModel item)
                    {
                        content.OpenElement(243, "span");
                        content.AddAttribute(244, "style", "cursor: pointer;");
                        // Resolves to the CountyMunicipalityModel overload of RemoveRange, which
                        // drops unsaved rows and flags saved ones.
                        content.AddAttribute(245, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                        content.AddMarkupContent(246, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                        content.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }
        }

        private void RenderCountyFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(248);
            // The buttons receive the read-only flag; their cancel event runs OnClear.
            builder.AddAttribute(249, "isReadonly", isReadonly);
            builder.AddAttribute(250, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs before OnInitializedAsync, so the text is set before the first render.
        /// </summary>
        protected override void OnInitialized()
        {
            // Stored once, so it keeps the culture in effect at initialization.
            _inactiveButtonText = _loc["INCLUDE_INACTIVE"];
        }

        /// <summary>
        /// Countries load first, then RefreshList fetches counties using the initial filter Ids.
        /// The first render can occur while these awaits are pending; the lists start out as empty
        /// new lists, so that render sees no nulls.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _countriesList = await _countriesService.GetCountriesListAsync();
            await RefreshList();
        }

        /// <summary>
        /// Reloads the counties for the current country and state and recomputes paging: with page
        /// size 30, 31 rows turn paging on and 30 leave it off. Replacing _items drops any delete
        /// flags not yet saved.
        /// </summary>
        private async Task RefreshList()
        {
            _items = await _countriesService.GetCountiesListAsync(_selectedCountry.Id, _selectedState.Id);
            _pageable = _items.Count > _pageSize;
        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        /// <summary>
        /// Shows the form first, then loads the county's municipality links and stores them on that
        /// same row object. Blazor renders at the await and again once the handler ends, so the
        /// nested grid fills in after the load.
        /// </summary>
        private async Task HandleEditCounty(CountyModel model)
        {
            _showCountyDetails = true;

            _selectedCounty = model;
            _selectedCounty.Municipalities = await _countriesService.GetMunicipalitiesByCountyAsync(_selectedCounty.Id);
        }

        /// <summary>
        /// Starts a blank county preset with the page filter's country and state; Id 0 makes
        /// SaveCounty add rather than update. Any county already open in the form is replaced
        /// without being saved.
        /// </summary>
        private void AddNewHandler()
        {
            _showCountyDetails = true;
            _selectedCounty = new CountyModel()
            {
                Id = 0,
                Municipalities = new List<CountyMunicipalityModel>(),
                CountryId = _selectedCountry.Id,
                StateId = _selectedState.Id
            };
        }

        /// <summary>
        /// Adds an empty municipality row to the county being edited. The counter starts at -100
        /// and counts up, so the first new row gets Id -100 and the next -99, as the municipality
        /// and zipcode pages number their new rows. Its MunicipalityId of 0 matches no option, so
        /// the cell shows the "select a municipality" placeholder until the user picks one.
        /// </summary>
        private void AddNewMunicipalityHandler()
        {
            var newId = _nextCountyId++;
            var countyMunicipality = new CountyMunicipalityModel { Id = newId };
            _selectedCounty.Municipalities.Add(countyMunicipality);

            _selectedCounty.Municipalities = _selectedCounty.Municipalities.ToArray().ToList();
        }

        /// <summary>
        /// Soft-delete for municipality rows: rows with a negative Id are taken out of the list
        /// outright, while all others only get IsDelete set, so they stay in the model sent on
        /// save. FirstOrDefault returns null when no row matches item.Id, and the Id check right
        /// after would then throw.
        /// </summary>
        private void RemoveRange(CountyMunicipalityModel item)
        {
            var eItem = _selectedCounty.Municipalities.FirstOrDefault(x => x.Id == item.Id);
            // For example, row -99 is removed at once, while row 42 only gets its flag set and is
            // sent with the county.
            if (eItem.Id < 0)
            {
                _selectedCounty.Municipalities.Remove(eItem);
                // Swaps in a new list instance that holds the same row objects.
                _selectedCounty.Municipalities = _selectedCounty.Municipalities.ToArray().ToList();
            }
            else
            {
                eItem.IsDelete = true;
            }
        }

        /// <summary>
        /// Same rule for county rows: a negative Id is removed from _items, and any other row is
        /// flagged IsDelete so SaveHandler sends it. For example, county 12 disappears from the
        /// grid and is sent on the next Save.
        /// </summary>
        private void RemoveRange(CountyModel item)
        {
            var eItem = _items.FirstOrDefault(x => x.Id == item.Id);
            if (eItem.Id < 0)
            {
                _items.Remove(eItem);
                _items = _items.ToArray().ToList();
            }
            else
            {
                eItem.IsDelete = true;
            }
        }


        /// <summary>
        /// Resets the state filter and reloads the states and municipality options for the new
        /// country; the county grid keeps its rows until a state is picked or the list is
        /// refreshed. A null value changes nothing.
        /// </summary>
        private async Task OnCountryChangeHandler(object value)
        {
            if (value is not null)
            {
                // FirstOrDefault yields null when the value matches no country, and reading its Id
                // then throws. Assigns into the page's own object, as the state handler does, so the
                // combo's ValueChanged binding never writes an Id into a country of the shared list.
                _selectedCountry.Id = _countriesList.FirstOrDefault(x => x.Id == Convert.ToInt32(value)).Id;
                // State 0 is the reset value, so the state combo shows no choice, and a
                // RefreshList before a state is picked asks for counties with state 0.
                _selectedState.Id = 0;

                _statesList = await _countriesService.GetStatesListAsync(_selectedCountry.Id);
                // The edit list is a copy, so the states OnEditCountryChangeHandler adds for another
                // country stay out of the page state selector.
                _statesEditList = _statesList.ToList();

                // Replaces the options the municipality column uses to show names, so names
                // already shown follow the new country.
                _municipalitiesOptions = await _countriesService.GetMunicipalitiesListAsync(_selectedCountry.Id);
            }
        }

        /// <summary>
        /// A country chosen inside the form loads its states only once. After that, the form's
        /// state box filters the edit list by CountryId.
        /// </summary>
        private async Task OnEditCountryChangeHandler(object value)
        {
            if (value is not null)
            {
                int country = Convert.ToInt32(value);
                // For example, if the edit list already holds states of country 1, picking country
                // 2 fetches and appends its states, while picking 1 again fetches nothing.
                if (!_statesEditList.Any(x => x.CountryId == country))
                {
                    var countryList = await _countriesService.GetStatesListAsync(country);
                    _statesEditList.AddRange(countryList);
                }
                
                // Also replaces the options shared with the page-level country choice, so the
                // municipality column now resolves names against the form's country.
                _municipalitiesOptions = await _countriesService.GetMunicipalitiesListAsync(_selectedCounty.CountryId);
            }
        }

        /// <summary>
        /// Resolves the pick in _statesList and reloads the counties for the country and the new
        /// state. Unlike RefreshList, it does not recompute _pageable, so paging keeps the setting
        /// from the last refresh.
        /// </summary>
        private async Task OnStateChangeHandler(object value)
        {
            if (value is not null)
            {
                _selectedState.Id = _statesList.FirstOrDefault(x => x.Id == Convert.ToInt32(value)).Id;

                _items = await _countriesService.GetCountiesListAsync(_selectedCountry.Id, _selectedState.Id);
            }
        }

        /// <summary>
        /// Finds the row in Municipalities that has the edited item's Id and copies MunicipalityId
        /// onto it; when no row matches, the edit is not stored. Unsaved negative Ids match the
        /// same way.
        /// </summary>
        private void UpdateMunicipalityItem(GridCommandEventArgs args)
        {
            var item = args.Item as CountyMunicipalityModel;
            var sItem = _selectedCounty.Municipalities.FirstOrDefault(w => w.Id == item.Id);
            if (sItem != null)
            {
                sItem.Id = item.Id;
                sItem.MunicipalityId = item.MunicipalityId;
            }
        }
        /// <summary>
        /// Sends only the rows flagged IsDelete, together with the page country and state. When
        /// none are flagged, no request is made; a new HttpResponseMessage has status 200, so the
        /// success message and refresh still run. On failure the response body is shown as the
        /// error detail and _items is kept, flags included.
        /// </summary>
        private async Task SaveHandler()
        {
            HttpResponseMessage response = new HttpResponseMessage();

            if (_items.Any(x => x.IsDelete))
            {
                response = await _countriesService.UpdateCountiesAsync(_items.Where(x => x.IsDelete).ToList(), _selectedCountry.Id, _selectedState.Id);
            }

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COUNTIES_SAVED"]);
                await RefreshList();
            }

            else
            {
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_SAVING_COUNTIES"], content);
            }
        }

        /// <summary>
        /// Hides the form before the call, then updates when Id is above 0 and adds otherwise,
        /// sending the single county with the page filter's country and state. For example, a
        /// county from Add New has Id 0 and goes to AddCountiesAsync. On success the list reloads;
        /// on failure the form stays closed and the error shows the response body.
        /// </summary>
        private async Task SaveCounty()
        {
            HttpResponseMessage response = new HttpResponseMessage();
            _showCountyDetails = false;

            if (_selectedCounty.Id > 0)
            {
                response = await _countriesService.UpdateCountiesAsync(new List<CountyModel> { _selectedCounty }, _selectedCountry.Id, _selectedState.Id);
            }
            else
            {
                response = await _countriesService.AddCountiesAsync(new List<CountyModel> { _selectedCounty }, _selectedCountry.Id, _selectedState.Id);
            }

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COUNTIES_SAVED"]);
                await RefreshList();
            }

            else
            {
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_SAVING_COUNTIES"], content);
            }
        }

        /// <summary>
        /// Drops the reference to the open county and hides the form. Changes typed into a row
        /// opened from the grid stay on that row in _items until the next reload.
        /// </summary>
        private void OnClear()
        {
            _selectedCounty = new CountyModel();
            _showCountyDetails = false;
        }

        /// <summary>
        /// Discards every unsaved delete flag by reloading _items from the service; the open form,
        /// if any, is left as it is.
        /// </summary>
        private async Task ClearHandler()
        {
            await RefreshList();
        }

    }
}
