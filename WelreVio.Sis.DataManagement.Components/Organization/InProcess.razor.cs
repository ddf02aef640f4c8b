/*
 * Shows a paged, sortable, filterable grid of file import log entries, with Excel export. On
 * initialization the component fetches the log list from a named HTTP client, filtered by two
 * status values, and orders it by upload date. It stores the result in a list that the
 * hand-written render tree binds to the grid's Data parameter. File names render as link-styled
 * buttons that call a click handler with the row's id, and both date columns are formatted through
 * a local date-time extension.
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
    public class InProcess : ComponentBase
    {        
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        [Inject] private IHttpClientFactory httpClientFactory { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc {get;set;}

        /// <summary>
        /// Holds null until RefreshFileList finishes, so the first render, which Blazor runs while
        /// OnInitializedAsync is still awaiting, passes null as the grid's Data.
        /// </summary>
        List<FileImportLogModel> fileImportLogs {get;set;}

        /// <summary>
        /// Sequence numbers must stay fixed for each call site so Blazor's diffing can match frames
        /// between renders. They do not need to be contiguous, so gaps in the numbering are
        /// harmless.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "h4");
            builder.AddContent(3, _loc["FILES_IMPORT_HISTORY"].Value);
            builder.CloseElement();

            // Each grid page holds five rows. Single selection, paging, sorting, resizing,
            // reordering and filter menus all work on the in-memory list, not on the server.
            builder.OpenComponent<TelerikGrid<FileImportLogModel>>(5);
            builder.AddComponentParameter(6, "Data", fileImportLogs);
            builder.AddComponentParameter(7, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(8, "PageSize", 5);
            builder.AddComponentParameter(9, "Pageable", true);
            builder.AddComponentParameter(10, "Sortable", true);
            builder.AddComponentParameter(11, "Resizable", true);
            builder.AddComponentParameter(12, "Reorderable", true);
            builder.AddComponentParameter(13, "FilterMode", GridFilterMode.FilterMenu);
            // Setting AllPages to true makes the export write every row in the list, not just the
            // five rows on the current page.
            builder.AddComponentParameter(14, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(15);
                exportBuilder.AddComponentParameter(16, "FileName", "files-import-history-export");
                exportBuilder.AddComponentParameter(17, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            // The spacer pushes the button to the right edge of the toolbar. The "ExcelExport"
            // command makes the button run the export configured in the GridExport fragment.
            builder.AddComponentParameter(18, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.AddMarkupContent(19, "<span class=\"k-toolbar-spacer\"></span>");
                toolbarBuilder.OpenComponent<GridCommandButton>(20);
                toolbarBuilder.AddComponentParameter(21, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(iconBuilder =>
                {
                    iconBuilder.OpenElement(23, "i");
                    iconBuilder.AddAttribute(24, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    iconBuilder.AddAttribute(25, "style", "color: green;");
                    iconBuilder.AddAttribute(26, "class", "far fa-file-excel");
                    iconBuilder.CloseElement();
                }));
                toolbarBuilder.CloseComponent();
            }));
            // Each Field string must match a FileImportLogModel property name, because the grid
            // uses it for sorting, filtering and export.
            builder.AddComponentParameter(27, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(28);
                columnsBuilder.AddComponentParameter(29, "Field", "OriginalFileName");
                columnsBuilder.AddComponentParameter(30, "Title", _loc["FILE_NAME"].Value);
                // The grid passes the row as object, so the template casts it back to
                // FileImportLogModel before reading its members.
                columnsBuilder.AddAttribute(31, "Template", (RenderFragment<object>)(context => cellBuilder =>
                {
                    var item = context as FileImportLogModel;
                    cellBuilder.OpenElement(32, "button");
                    // Passing this as the receiver makes the component re-render after the handler
                    // runs. The lambda captures this row's item, so each button reports its own
                    // Id.
                    cellBuilder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleFileNameClick(item.Id)));
                    cellBuilder.AddAttribute(34, "class", "btn btn-link");
                    cellBuilder.AddContent(35, item.OriginalFileName);
                    cellBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(37);
                columnsBuilder.AddComponentParameter(38, "Field", "DateAdded");
                columnsBuilder.AddComponentParameter(39, "Title", _loc["DATE_UPLOADED"].Value);
                columnsBuilder.AddAttribute(40, "Template", (RenderFragment<object>)(context => cellBuilder =>
                {
                    var item = context as FileImportLogModel;
                    cellBuilder.OpenElement(41, "span");
                    // The template only changes how the date is shown. Sorting and filtering still
                    // use the raw DateAdded value named in Field.
                    cellBuilder.AddContent(42, item.DateAdded.ToLocalDateTimeString());
                    cellBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(44);
                columnsBuilder.AddComponentParameter(45, "Field", "DateApplied");
                columnsBuilder.AddComponentParameter(46, "Title", _loc["DATE_APPLIED"].Value);
                columnsBuilder.AddAttribute(47, "Template", (RenderFragment<object>)(context => cellBuilder =>
                {
                    var item = context as FileImportLogModel;
                    cellBuilder.OpenElement(48, "span");
                    cellBuilder.AddContent(49, item.DateApplied.ToLocalDateTimeString());
                    cellBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();

                // With no template, these columns display the property value exactly as it is.
                columnsBuilder.OpenComponent<GridColumn>(51);
                columnsBuilder.AddComponentParameter(52, "Field", "EntityType");
                columnsBuilder.AddComponentParameter(53, "Title", _loc["ENTITY_TYPE"].Value);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(55);
                columnsBuilder.AddComponentParameter(56, "Field", "StatusName");
                columnsBuilder.AddComponentParameter(57, "Title", _loc["STATUS"].Value);
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Blazor renders again on its own once this awaited fetch completes, which is when the
        /// grid receives the loaded rows.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshFileList();
        }

        private async Task RefreshFileList()
        {
            // The status key is repeated to send two values in one query. GetFromJsonAsync throws
            // on a non-success HTTP status code instead of returning an empty list.
            var all = await httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<List<FileImportLogModel>>("DataManagement/InProcess?status=C&status=Q");

            // Sorts oldest upload first. This is only the starting order, and grid sorting in the
            // UI can override it.
            fileImportLogs = all.OrderBy(o => o.DateAdded).ToList();
        }

        private void HandleFileNameClick(int id)
        {
        }

        private class UploadRequest
        {
            public int FileId { get; set; }
        }
    }
}
