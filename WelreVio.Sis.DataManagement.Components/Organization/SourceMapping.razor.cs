/*
 * Lists source import records in a Telerik grid loaded from an HTTP API, and swaps the whole view
 * for a details component when a row name or the add button is clicked. Both views are driven by
 * two pieces of state: `_showDetails` picks which one renders, and `_selectedId` tells the details
 * view which record to open. The list is fetched on first initialization and again on each refresh
 * click. The details view calls back through `OnFormClosing` to return to the grid.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.DataManagement.Components.Organization
{
    public class SourceMapping : ComponentBase
    {
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        private IHttpClientFactory httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Stays null until the first fetch finishes, so the grid can render once with no data
        /// while `OnInitializedAsync` is still awaiting.
        /// </summary>
        private List<SourceImportModel> sourceImportList { get; set; }

        /// <summary>
        /// When true, the render output is only the details component and the grid is not built at
        /// all.
        /// </summary>
        private bool _showDetails { get; set; }

        /// <summary>
        /// Holds the clicked row's Id, or 0 when the add button opened the details view.
        /// </summary>
        private int _selectedId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning early drops the grid from the render tree, so the grid's paging, sorting
            // and filter state is recreated when the list view comes back.
            if (_showDetails)
            {
                builder.OpenComponent<SourceMappingDetails>(54);
                builder.AddComponentParameter(55, "id", _selectedId);
                // Creating the callback with `this` as receiver makes the component re-render
                // after `OnDetailsClosing`, which is what brings the grid back.
                builder.AddComponentParameter(56, "OnFormClosing", EventCallback.Factory.Create(this, OnDetailsClosing));
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.AddMarkupContent(2, "<h4>Source Import - Mapping</h4>\n        ");
            builder.OpenComponent<TelerikGrid<SourceImportModel>>(3);
            builder.AddComponentParameter(4, "Data", sourceImportList);
            builder.AddComponentParameter(5, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(6, "PageSize", 5);
            builder.AddComponentParameter(7, "Pageable", true);
            builder.AddComponentParameter(8, "Sortable", true);
            builder.AddComponentParameter(9, "Resizable", true);
            builder.AddComponentParameter(10, "Reorderable", true);
            builder.AddComponentParameter(11, "FilterMode", GridFilterMode.FilterMenu);
            // The three fragments below use sequence ranges 13–15, 17–33 and 35–53, so their
            // numbers do not collide with the ones used here.
            builder.AddComponentParameter(12, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddComponentParameter(16, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddComponentParameter(34, "GridColumns", (RenderFragment)RenderColumns);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(13);
            builder.AddComponentParameter(14, "FileName", "file-import-logs-export");
            // Exports every row, not just the current page of 5.
            builder.AddComponentParameter(15, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(17);
            // Bound to this component, so the state change in the handler triggers a re-render
            // that shows the details view.
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSourceImportButtonClick));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(20, (string)_loc["ADD_NEW"])));
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\n                ");

            builder.OpenComponent<TelerikButton>(22);
            builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRefreshButtonClick));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, (string)_loc["REFRESH"])));
            builder.CloseComponent();
            builder.AddMarkupContent(26, "\n                <span class=\"k-toolbar-spacer\"></span>\n                ");

            builder.OpenComponent<GridCommandButton>(27);
            // This command runs the `GridExcelExport` set up in `RenderGridExport`.
            builder.AddComponentParameter(28, "Command", "ExcelExport");
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(30, "i");
                content.AddAttribute(31, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                content.AddAttribute(32, "style", "color: green;");
                content.AddAttribute(33, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(35);
            builder.AddComponentParameter(36, "Field", "Name");
            builder.AddComponentParameter(37, "Title", (string)_loc["NAME"]);
            // The grid hands each row to the template as object, so it is cast back before use.
            // The lambda captures that row's Id, so each button opens its own record.
            builder.AddAttribute(38, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as SourceImportModel;
                cell.OpenElement(39, "button");
                cell.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleItemClick(item.Id)));
                cell.AddAttribute(41, "class", "btn btn-link");
                cell.AddContent(42, item.Name);
                cell.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(43, "\n                ");

            builder.OpenComponent<GridColumn>(44);
            builder.AddComponentParameter(45, "Field", "SystemModule");
            builder.AddComponentParameter(46, "Title", (string)_loc["SYSTEM_MODULE"]);
            builder.CloseComponent();
            builder.AddMarkupContent(47, "\n                ");

            builder.OpenComponent<GridColumn>(48);
            builder.AddComponentParameter(49, "Field", "DateAdded");
            builder.AddComponentParameter(50, "Title", (string)_loc["DATE_ADDED"]);
            builder.AddAttribute(51, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as SourceImportModel;
                cell.OpenElement(52, "span");
                // Only the displayed text is formatted here. Because `Field` is set, sorting and
                // filtering still work on the raw `DateAdded` value.
                cell.AddContent(53, item.DateAdded.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected async override Task OnInitializedAsync()
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            // `GetFromJsonAsync` throws on a non-success status code, so a failed refresh leaves
            // the previous list in place.
            var response = await httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<SourceImportModel>>("DataManagement/SourceImports");
            // Sorted oldest first, for example 1 March before 5 March. The grid's own sorting can
            // still reorder the rows on screen.
            sourceImportList = response.OrderBy(o => o.DateAdded).ToList();
        }

        private void HandleItemClick(int id)
        {
            // Both values are set before the callback's re-render, so the details component is
            // created with the correct id.
            _selectedId = id;
            _showDetails = true;
        }

        private async Task HandleRefreshButtonClick()
        {
            await RefreshList();
        }

        private void AddSourceImportButtonClick()
        {
            // Opens the same details view as a row click, but passes 0 instead of a row's Id.
            _selectedId = 0;
            _showDetails = true;
        }

        private void OnDetailsClosing()
        {
            // Only hides the details view. The list is not fetched again, so the grid shows the
            // data from the last load until Refresh is clicked.
            _showDetails = false;
        }
    }
}
