/*
 * Lists SEVIS configuration records in a Telerik grid on a routed Blazor page, building the render
 * tree by hand instead of from markup. OnInitializedAsync loads the list from the injected service
 * into _items. BuildRenderTree wraps a card around BuildGrid, which hands its toolbar and columns
 * to BuildToolBar and BuildColumns. The refresh button reloads the same list. The add button and
 * the name links navigate to a child path of the current page, ending in 0 for a new record or in
 * the record's Id.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.JSInterop;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS;

[Route("/settings/config/0/sevisconfig/")]
public class SevisConfigurationList : ComponentBase
{
    [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private ISevisService _service { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// Cascaded by type from an ancestor and false when none supplies it; when true, the toolbar
    /// leaves out the add button and nothing else changes.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Holds the grid's current page size, written back through PageSizeChanged so a re-render does
    /// not reset it to 15.
    /// </summary>
    private int _pageSize { get; set; } = 15;

    /// <summary>
    /// Stays unset until the first service call returns, so a render that happens while
    /// initialization is still awaiting hands the grid no data.
    /// </summary>
    private List<SevisConfigurationModel> _items { get; set; } = default!;
    /// <summary>
    /// Builds a new list on every read; the 15 entry matches the starting page size.
    /// </summary>
    private List<int?> _gridPageSizes { get { return new List<int?>() { 15, 30, 50, 100 }; } }

    /// <summary>
    /// Sequence numbers are fixed literals tied to each source position so the renderer can match
    /// frames between renders; keep them constant and unique, and never compute them.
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
                header.AddContent(8, _loc["SEVIS_CONFIGUTATIONS"].Value);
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

    private void BuildGrid(RenderTreeBuilder grid)
    {
        grid.OpenComponent<TelerikGrid<SevisConfigurationModel>>(12);
        grid.AddComponentParameter(13, "Data", _items);
        grid.AddComponentParameter(14, "SelectionMode", GridSelectionMode.Single);
        grid.AddComponentParameter(15, "Pageable", true);
        grid.AddComponentParameter(16, "Sortable", true);
        grid.AddComponentParameter(17, "Resizable", true);
        grid.AddComponentParameter(18, "Reorderable", true);
        grid.AddComponentParameter(19, "Height", "100%");
        grid.AddComponentParameter(20, "Width", "100%");
        grid.AddComponentParameter(21, "ScrollMode", GridScrollMode.Scrollable);
        grid.AddComponentParameter(22, "Navigable", true);
        grid.AddComponentParameter(23, "FilterMode", GridFilterMode.FilterMenu);
        grid.AddComponentParameter(24, "PageSize", _pageSize);
        // Because the callback is created with this component as receiver, the component
        // re-renders after the new size is stored.
        grid.AddComponentParameter(25, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
        // Exports every page of the filtered data, not only the visible page, under a fixed file
        // name.
        grid.AddComponentParameter(26, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(27);
            export.AddComponentParameter(28, "FileName", "studentfirst-sevisconfig-export");
            export.AddComponentParameter(29, "AllPages", true);
            export.CloseComponent();
        }));
        grid.AddComponentParameter(30, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(31);
            settings.AddComponentParameter(32, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(33, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        grid.AddComponentParameter(34, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        // Sequence 54 continues after the toolbar's 35 to 53, keeping numbers unique across the
        // nested fragments.
        grid.AddComponentParameter(54, "GridColumns", (RenderFragment)BuildColumns);
        grid.CloseComponent();
    }

    private void BuildToolBar(RenderTreeBuilder toolbar)
    {
        if (!isReadonly)
        {
            toolbar.OpenComponent<GridCommandButton>(35);
            toolbar.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
            toolbar.AddComponentParameter(37, "Icon", FontIcon.Plus);
            toolbar.AddAttribute(38, "ChildContent", (RenderFragment)(content => content.AddContent(39, _loc["ADD_NEW"].Value)));
            toolbar.CloseComponent();
        }
        toolbar.AddMarkupContent(40, "<span class=\"k-toolbar-spacer\"></span>\n\n                    ");
        toolbar.OpenComponent<GridCommandButton>(41);
        // Built-in grid command that runs the GridExcelExport set up in BuildGrid.
        toolbar.AddComponentParameter(42, "Command", "ExcelExport");
        toolbar.AddAttribute(43, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(44, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        toolbar.CloseComponent();
        toolbar.AddMarkupContent(45, "\n                    ");
        toolbar.OpenComponent<GridSearchBox>(46);
        // The search filter runs only after typing pauses for 200 milliseconds.
        toolbar.AddComponentParameter(47, "DebounceDelay", 200);
        toolbar.CloseComponent();
        toolbar.AddMarkupContent(48, "\n                    ");
        toolbar.OpenComponent<GridCommandButton>(49);
        toolbar.AddComponentParameter(50, "Title", _loc["REFRESH"].Value);
        // Binds to the parameterless RefreshList; once its task finishes, the component re-renders
        // with the reloaded list.
        toolbar.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
        toolbar.AddAttribute(52, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(53, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        toolbar.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(55);
        columns.AddComponentParameter(56, "Field", "Name");
        columns.AddComponentParameter(57, "Title", _loc["NAME"].Value);
        // The template receives the row as object; if the cast fails, the cell stays empty.
        columns.AddAttribute(58, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is SevisConfigurationModel item)
            {
                cell.OpenElement(59, "button");
                cell.AddAttribute(60, "class", "btn-link");
                cell.AddAttribute(61, "style", "white-space: nowrap;");
                cell.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                // When Name is null, the localized column title is shown instead, so the link
                // still has clickable text.
                cell.AddContent(63, item.Name ?? _loc["NAME"].Value);
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();
        columns.AddMarkupContent(64, "\n                    ");
        columns.OpenComponent<GridColumn>(65);
        columns.AddComponentParameter(66, "Field", "SchoolCode");
        columns.AddComponentParameter(67, "Title", _loc["SCHOOL_CODE"].Value);
        columns.CloseComponent();
        columns.AddMarkupContent(68, "\n                    ");
        columns.OpenComponent<GridColumn>(69);
        columns.AddComponentParameter(70, "Field", "IsActive");
        columns.AddComponentParameter(71, "Title", _loc["ENABLED"].Value);
        columns.AddAttribute(72, "Template", (RenderFragment<object>)(context => cell =>
        {
            var model = context as SevisConfigurationModel;
            cell.OpenElement(73, "span");
            // Shows the localized Yes or No text for the row's IsActive flag.
            cell.AddContent(74, (model.IsActive ? _loc["YES"] : _loc["NO"]).Value);
            cell.CloseElement();
        }));
        columns.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    private async Task RefreshList()
    {
        // Replaces the whole list; the grid picks up the new Data on the next render, while paging
        // and page size are kept in component state.
        _items = await _service.GetConfigurationListAsync();
    }

    private void AddNewHandler()
    {
        // Drops query and fragment, trims a trailing slash and appends 0; for example, a current
        // path of /settings/config/0/sevisconfig/?tab=2 becomes /settings/config/0/sevisconfig/0.
        // With forceLoad false, navigation stays inside the running app.
        _navigationManager.NavigateTo(new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/') + "/0", forceLoad: false);
    }

    private void HandleDetailItemEditClick(SevisConfigurationModel model)
    {
        // Same path building as AddNewHandler but ends in the row's Id, so a record with Id 42
        // opens /settings/config/0/sevisconfig/42.
        _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{model.Id}", forceLoad: false);
    }
}
