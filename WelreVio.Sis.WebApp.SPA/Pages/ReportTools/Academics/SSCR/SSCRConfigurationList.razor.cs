/*
 * A Blazor component lists SSCR configurations in a Telerik grid inside a card, building its
 * markup by hand through RenderTreeBuilder calls rather than Razor markup. The list is loaded from
 * the service when the component initializes and again whenever the toolbar's refresh button is
 * pressed. BuildRenderTree lays out the card and hands the body to BuildGrid, which attaches
 * BuildToolBar and BuildColumns as grid fragments. Clicking a name, or the add button, navigates
 * to a detail page whose address is the current path plus the item's id, with 0 for a new
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    /// <summary>
    /// The route ends in a slash; the add and edit links append "/{id}" to the current URI path
    /// with any trailing slash and query string removed.
    /// </summary>
    [Route("/settings/config/0/sscr/")]
    public class SSCRConfigurationList : ComponentBase
    {
        /// <summary>
        /// Cascaded from an ancestor; when true only the add button is left out of the toolbar,
        /// while the name links in the grid still open the detail page.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private ISSCRProcessesService _service { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }


        /// <summary>
        /// Stays null until the first GetConfigurationListAsync call returns, so a render before
        /// that hands the grid null as its Data.
        /// </summary>
        List<SSCRConfigurationModel> _items;

        /// <summary>
        /// Starts at 15, the first entry of _gridPageSizes, and is overwritten by the grid's
        /// PageSizeChanged callback so the chosen size is passed back on the next render.
        /// </summary>
        private int _pageSize { get; set; } = 15;

        /// <summary>
        /// Builds a new list on every read; the entries are nullable because that is the element
        /// type handed to the pager's PageSizes.
        /// </summary>
        private List<int?> _gridPageSizes { get { return new List<int?> { 15, 30, 50, 100 }; } }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so the renderer can match frames between
            // renders; each nested fragment writes to its own builder and numbers only need to be
            // unique there.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", new RenderFragment(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, _loc["SSCR_CONFIGURATIONS"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(9);
                card.AddAttribute(10, "ChildContent", new RenderFragment(BuildGrid));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<SSCRConfigurationModel>>(0);
            // Bound to the field itself, so replacing _items in RefreshList and re-rendering is
            // what shows the new rows.
            builder.AddAttribute(1, "Data", _items);
            builder.AddAttribute(2, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(3, "Pageable", true);
            builder.AddAttribute(4, "Sortable", true);
            builder.AddAttribute(5, "Resizable", true);
            builder.AddAttribute(6, "Reorderable", true);
            builder.AddAttribute(7, "Height", "100%");
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(10, "Navigable", true);
            builder.AddAttribute(11, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(12, "PageSize", _pageSize);
            // PageSize plus this callback form a hand-written two-way binding; without storing the
            // value, the next render would push the old size back to the grid.
            builder.AddAttribute(13, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { _pageSize = value; }));
            builder.AddAttribute(14, "GridExport", new RenderFragment(export =>
            {
                export.OpenComponent<GridExcelExport>(15);
                export.AddAttribute(16, "FileName", "studentfirst-sscr-export");
                // Exports every row of the data, not only the page on screen.
                export.AddAttribute(17, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddAttribute(18, "GridSettings", new RenderFragment(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(19);
                settings.AddAttribute(20, "InputType", PagerInputType.Input);
                settings.AddAttribute(21, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            builder.AddAttribute(22, "GridToolBarTemplate", new RenderFragment(BuildToolBar));
            builder.AddAttribute(23, "GridColumns", new RenderFragment(BuildColumns));
            builder.CloseComponent();
        }

        private void BuildToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
                builder.AddAttribute(2, "Icon", FontIcon.Plus);
                builder.AddAttribute(3, "ChildContent", new RenderFragment(content =>
                {
                    content.AddContent(4, _loc["ADD_NEW"].Value);
                }));
                builder.CloseComponent();
            }
            // Everything added after this spacer is pushed to the far side of the toolbar.
            builder.AddMarkupContent(5, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(6);
            // Runs the grid's built-in Excel export, configured above in GridExport.
            builder.AddAttribute(7, "Command", "ExcelExport");
            builder.AddAttribute(8, "ChildContent", new RenderFragment(content =>
            {
                content.AddMarkupContent(9, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(10);
            // Waits 200 ms after typing stops before the grid filters on the search text.
            builder.AddAttribute(11, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(12);
            builder.AddAttribute(13, "Title", _loc["REFRESH"].Value);
            // The handler takes no arguments and returns a Task; once it completes the component
            // re-renders with the reloaded list.
            builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
            builder.AddAttribute(15, "ChildContent", new RenderFragment(content =>
            {
                content.AddMarkupContent(16, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Name");
            builder.AddAttribute(2, "Title", _loc["NAME"].Value);
            builder.AddAttribute(3, "Template", new RenderFragment<object>(context => cell =>
            {
                // Rows that are not SSCRConfigurationModel get an empty cell instead of a button.
                if (context is SSCRConfigurationModel item)
                {
                    cell.OpenElement(4, "button");
                    cell.AddAttribute(5, "class", "btn-link");
                    cell.AddAttribute(6, "style", "white-space: nowrap;");
                    cell.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    // Falls back to the localized column title when Name is null, so the button
                    // still has text to click.
                    cell.AddContent(8, item.Name ?? _loc["NAME"].Value);
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(9);
            builder.AddAttribute(10, "Field", "IsActive");
            builder.AddAttribute(11, "Title", _loc["ENABLED"].Value);
            builder.AddAttribute(12, "Template", new RenderFragment<object>(context => cell =>
            {
                var model = context as SSCRConfigurationModel;
                cell.OpenElement(13, "span");
                // Shows localized yes or no text rather than the raw boolean.
                cell.AddContent(14, model.IsActive ? _loc["YES"].Value : _loc["NO"].Value);
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Awaited so the list is filled before initialization finishes; a render may still
            // occur while the call is pending.
            await RefreshList();
        }

        private async Task RefreshList()
        {
            // Replaces the whole list instead of merging, so rows removed on the server disappear
            // from the grid.
            _items = await _service.GetConfigurationListAsync(false);
        }

        void AddNewHandler()
        {
            // Id 0 stands for a new configuration; the detail page is reached by appending it to
            // the current URI path, without any trailing slash or query string.
            _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/0");
        }

        void HandleDetailItemEditClick(SSCRConfigurationModel model)
        {
            // For a current path ending in /settings/config/0/sscr/ with a query string and
            // model.Id 42, GetLeftPart drops the query, TrimEnd drops the slash, and the target
            // ends in /sscr/42.
            _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{model.Id}");
        }
    }
}
