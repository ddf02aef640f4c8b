/*
 * Shows a settings page that loads clearing house configurations from a service and lists them in
 * a Telerik grid inside a card, with paging, sorting, filtering, search and Excel export. The
 * markup is built by hand: BuildRenderTree lays out the card and hands BuildGrid to its body, and
 * BuildGrid passes BuildToolBar and BuildColumns to the grid as fragments. The list is loaded in
 * OnInitializedAsync and again whenever the refresh button is clicked. The add button and each
 * name link navigate to a child of the current path: "/0" for a new entry, or the item's Id for an
 * existing one.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse;

[Microsoft.AspNetCore.Components.Route("/settings/config/0/clearinghouseconfig/")]
public class ClearingHouseConfigurationList
    : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// Cascaded from an ancestor component. When true, the toolbar leaves out the add button, but
    /// the name links in the grid stay clickable.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    #region Inject services
    [Inject]
    private IJSRuntime jsRuntime { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }   
    [Inject]
    private IClearingHouseReportsService _service { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    #endregion
    #region Class variables
    /// <summary>
    /// Stays null until the first service call returns, so the grid may get null on the render that
    /// happens before that await completes.
    /// </summary>
    private List<ClearingHouseConfigurationModel> _items { get; set; }

    private int _pageSize { get; set; } = 15;

    /// <summary>
    /// Returns a new list on every read. It includes 15 so that the pager's size selector has a
    /// choice matching the starting _pageSize.
    /// </summary>
    private List<int?> _gridPageSizes
    {
        get
        {
            return new List<int?>() { 15, 30, 50, 100 };
        }
    }
    #endregion
    #region Rendering
    /// <summary>
    /// Sequence numbers are fixed literals tied to each call site, so Blazor's diffing can match
    /// frames between renders. Reusing a number at a different call site, or computing numbers,
    /// would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-2");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "span");
                header.AddAttribute(7, "class", "h5");
                header.AddContent(8, _loc["CLEARING_HOUSE_CONFIGUTATIONS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.AddMarkupContent(9, "\n        ");
            card.OpenComponent<CardBody>(10);
            card.AddAttribute(11, "ChildContent", (RenderFragment)BuildGrid);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Numbering carries on across the toolbar and column fragments. That is why the columns start
    /// at 54: 35 to 53 belong to BuildToolBar.
    /// </summary>
    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<ClearingHouseConfigurationModel>>(12);
        builder.AddComponentParameter(13, "Data", _items);
        builder.AddComponentParameter(14, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(15, "Pageable", true);
        builder.AddComponentParameter(16, "Sortable", true);
        builder.AddComponentParameter(17, "Resizable", true);
        builder.AddComponentParameter(18, "Reorderable", true);
        builder.AddComponentParameter(19, "Height", "100%");
        builder.AddComponentParameter(20, "Width", "100%");
        builder.AddComponentParameter(21, "ScrollMode", GridScrollMode.Scrollable);
        builder.AddComponentParameter(22, "ShowColumnMenu", true);
        builder.AddComponentParameter(23, "FilterMode", GridFilterMode.FilterMenu);
        // PageSize is bound both ways. The callback stores the user's choice, and the next render
        // passes it back. Without it, each re-render would reset the grid to 15 rows.
        builder.AddComponentParameter(24, "PageSize", _pageSize);
        builder.AddComponentParameter(25, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
        builder.AddComponentParameter(26, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(27);
            export.AddComponentParameter(28, "FileName", "studentfirst-clearinghouseconfig-export");
            // Exports every row of the data set, not only the page on screen.
            export.AddComponentParameter(29, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddComponentParameter(30, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(31);
            settings.AddComponentParameter(32, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(33, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        builder.AddComponentParameter(34, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        builder.AddComponentParameter(54, "GridColumns", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    private void BuildToolBar(RenderTreeBuilder toolbar)
    {
        // The button keeps the same sequence numbers whether or not it is rendered, which keeps
        // the diff stable when isReadonly changes.
        if (!isReadonly)
        {
            toolbar.OpenComponent<GridCommandButton>(35);
            toolbar.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
            toolbar.AddComponentParameter(37, "Icon", FontIcon.Plus);
            toolbar.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(39, _loc["ADD_NEW"].Value);
            }));
            toolbar.CloseComponent();
        }
        toolbar.AddMarkupContent(40, "<span class=\"k-toolbar-spacer\"></span>\n\n                    ");
        toolbar.OpenComponent<GridCommandButton>(41);
        // Runs the grid's built-in export, which uses the GridExcelExport settings given to
        // BuildGrid.
        toolbar.AddComponentParameter(42, "Command", "ExcelExport");
        toolbar.AddAttribute(43, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(44, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
        }));
        toolbar.CloseComponent();
        toolbar.AddMarkupContent(45, "\n                    ");
        toolbar.OpenComponent<GridSearchBox>(46);
        // Searching starts 200 ms after the user stops typing.
        toolbar.AddComponentParameter(47, "DebounceDelay", 200);
        toolbar.CloseComponent();
        toolbar.AddMarkupContent(48, "\n                    ");
        toolbar.OpenComponent<GridCommandButton>(49);
        toolbar.AddComponentParameter(50, "Title", _loc["REFRESH"].Value);
        // Because the callback is created with this component as receiver, the component
        // re-renders once RefreshList finishes, and the grid then shows the reloaded list.
        toolbar.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
        toolbar.AddAttribute(52, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(53, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
        }));
        toolbar.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(55);
        columns.AddComponentParameter(56, "Field", "Name");
        columns.AddComponentParameter(57, "Title", _loc["NAME"].Value);
        columns.AddAttribute(58, "Template", (RenderFragment<object>)(context => cell =>
        {
            // Pattern matching guards the cast. A context of any other type renders an empty cell.
            if (context is ClearingHouseConfigurationModel item)
            {
                cell.OpenElement(59, "button");
                cell.AddAttribute(60, "class", "btn-link");
                cell.AddAttribute(61, "style", "white-space: nowrap;");
                cell.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                // Falls back to the localized column title when Name is null, so the link still
                // has visible text to click.
                cell.AddContent(63, item.Name ?? _loc["NAME"].Value);
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();
        columns.AddMarkupContent(64, "\n                    ");
        columns.OpenComponent<GridColumn>(65);
        columns.AddComponentParameter(66, "Field", "IsActive");
        columns.AddComponentParameter(67, "Title", _loc["ENABLED"].Value);
        columns.AddAttribute(68, "Template", (RenderFragment<object>)(context => cell =>
        {
            // Shows the localized Yes or No text in place of the raw boolean.
            var config = context as ClearingHouseConfigurationModel;
            cell.OpenElement(69, "span");
            cell.AddContent(70, (config.IsActive ? _loc["YES"] : _loc["NO"]).Value);
            cell.CloseElement();
        }));
        columns.CloseComponent();
    }
    #endregion
    #region Class overrides
    protected override async Task OnInitializedAsync()
    {
        // Blazor may render once while this await is pending, and renders again after it
        // completes.
        await RefreshList();
    }
    #endregion
    #region Private methods
    private async Task RefreshList()
    {
        _items = await _service.GetConfigurationListAsync();
    }
    #endregion
    #region Class methods
    private void AddNewHandler()
    {
        // GetLeftPart drops any query string and fragment, and TrimEnd removes a trailing slash.
        // For example, ".../clearinghouseconfig/?tab=1" becomes ".../clearinghouseconfig/0".
        // Passing false means the change stays inside the app and does not force a full page load.
        _navigationManager.NavigateTo(new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/') + "/0", false);
    }
    private void HandleDetailItemEditClick(ClearingHouseConfigurationModel model)
    {
        // Same path building as AddNewHandler, with the item's Id in place of 0. For example, Id
        // 42 gives ".../clearinghouseconfig/42", which opens that record.
        _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{model.Id}", false);
    }
    #endregion
}
