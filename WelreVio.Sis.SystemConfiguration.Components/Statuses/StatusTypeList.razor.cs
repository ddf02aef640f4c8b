/*
 * Lists all status types in a grid with paging, sorting, filtering, search, resizable and
 * reorderable columns, and Excel export of all pages. OnInitializedAsync and the toolbar's refresh
 * button both go through RefreshStatusTypes, which replaces the grid's data list with a new result
 * from the statuses service. Each name cell is a link-styled button that navigates to the details
 * route for that row's id. The customized column shows a localized yes or no.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.SystemConfiguration.Components.Statuses
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;

    public class StatusTypeList : ComponentBase
    {
        [Inject] private IStatusesService _service { get; set; } = default!;

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        [Inject] private NavigationManager _navigationManager { get; set; } = default!;

        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;

        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Grid data source; RefreshStatusTypes replaces the whole list, so the grid receives a new
        /// reference after each reload.
        /// </summary>
        private List<StatusTypeModel> _statusTypes { get; set; } = new List<StatusTypeModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenElement(2, "div");

            builder.OpenComponent<TelerikCard>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(5);
                card.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(7, "span");
                    header.AddAttribute(8, "class", "h6");
                    header.AddContent(9, _loc["STATUS_TYPES"]);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(11);
                card.AddAttribute(12, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(13, "div");
                    // Gives the grid a container whose height follows the viewport minus 19rem,
                    // which the grid's 100% height then fills.
                    body.AddAttribute(14, "style", "height: calc(100vh - 19rem);");
                    RenderGrid(body);
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<StatusTypeModel>>(15);
            builder.AddAttribute(16, "Data", _statusTypes);
            builder.AddAttribute(17, "Pageable", true);
            builder.AddAttribute(18, "Sortable", true);
            builder.AddAttribute(19, "Resizable", true);
            builder.AddAttribute(20, "Reorderable", true);
            builder.AddAttribute(21, "Height", "100%");
            builder.AddAttribute(22, "Width", "100%");
            // One row can be selected at a time, and Navigable turns on keyboard navigation
            // between cells.
            builder.AddAttribute(23, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(24, "Navigable", true);
            builder.AddAttribute(25, "FilterMode", GridFilterMode.FilterMenu);

            builder.AddAttribute(26, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(27);
                export.AddAttribute(28, "FileName", "status-types");
                // AllPages exports every row, not only the current page, into a file named
                // status-types.
                export.AddAttribute(29, "AllPages", true);
                export.CloseComponent();
            }));

            builder.AddAttribute(30, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                // The spacer pushes the toolbar items after it to the right end.
                toolbar.AddMarkupContent(31, "<span class=\"k-toolbar-spacer\"></span>");

                toolbar.OpenComponent<GridCommandButton>(32);
                // The built-in ExcelExport command runs the export set up in GridExport.
                toolbar.AddAttribute(33, "Command", "ExcelExport");
                toolbar.AddAttribute(34, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenElement(35, "i");
                    button.AddAttribute(36, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                    button.AddAttribute(37, "style", "color: green;");
                    button.AddAttribute(38, "class", "far fa-file-excel");
                    button.CloseElement();
                }));
                toolbar.CloseComponent();

                toolbar.OpenComponent<GridSearchBox>(40);
                // The search box waits 200 ms after the last keystroke before it filters the rows.
                toolbar.AddAttribute(41, "DebounceDelay", 200);
                toolbar.CloseComponent();

                toolbar.OpenComponent<GridCommandButton>(43);
                toolbar.AddAttribute(44, "Title", (string)_loc["REFRESH"]);
                toolbar.AddAttribute(45, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                toolbar.AddAttribute(46, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(47, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                toolbar.CloseComponent();
            }));

            builder.AddAttribute(48, "GridColumns", (RenderFragment)(columns =>
            {
                // Column templates receive the row as object, so it is cast back to
                // StatusTypeModel. The click lambda captures this row's item, so each button
                // navigates to its own id.
                RenderFragment<object> nameTemplate = context => cell =>
                {
                    var item = context as StatusTypeModel;
                    cell.OpenElement(54, "span");
                    cell.OpenElement(55, "button");
                    cell.AddAttribute(56, "class", "btn-link");
                    cell.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleItemClick(item)));
                    cell.AddContent(58, item.Name);
                    cell.CloseElement();
                    cell.CloseElement();
                };

                RenderFragment<object> customizedTemplate = context => cell =>
                {
                    var item = context as StatusTypeModel;
                    cell.OpenElement(66, "span");
                    // The localizer key is picked from the flag, so the cell shows translated text
                    // instead of true or false.
                    cell.AddContent(67, _loc[item.IsCustomized ? "YES" : "NO"]);
                    cell.CloseElement();
                };

                columns.OpenComponent<GridColumn>(49);
                columns.AddAttribute(50, "Width", "80px");
                columns.AddAttribute(51, "Field", "Name");
                columns.AddAttribute(52, "Title", (string)_loc["STATUS_TYPE_NAME"]);
                columns.AddAttribute(53, "Template", nameTemplate);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(60);
                columns.AddAttribute(61, "Width", "60px");
                // The boolean column is filtered through a checkbox list instead of the default
                // filter menu.
                columns.AddAttribute(62, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.AddAttribute(63, "Field", "IsCustomized");
                columns.AddAttribute(64, "Title", (string)_loc["IS_CUSTOMIZED"]);
                columns.AddAttribute(65, "Template", customizedTemplate);
                columns.CloseComponent();
            }));

            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await RefreshStatusTypes();
        }

        private async Task RefreshStatusTypes()
        {
            // The same service call with true as in the details component, so both views draw on
            // one list source.
            _statusTypes = await _service.GetStatusTypeListAsync(true);
        }

        private void HandleItemClick(StatusTypeModel item)
        {
            // Example: a row with Id 7 navigates to
            // /settings/config/0/general/studentstatusTypes/7.
            _navigationManager.NavigateTo($"/settings/config/0/general/studentstatusTypes/{item.Id}");
        }

        private async Task HandleRefreshClick()
        {
            // The grid's EventCallback re-renders the component after this await, so the reloaded
            // list is shown without an explicit StateHasChanged.
            await RefreshStatusTypes();
        }
    }
}
