/*
 * Routed page that loads report card processes from the "SystemConfigurationAPI" client and shows
 * them in a Telerik grid inside a card, with a toolbar for adding a process, searching, Excel
 * export and refreshing. OnInitializedAsync fills _data through RefreshLists, and the grid reads
 * _data on each render, so the refresh button reloads the same way as the first load.
 * BuildRenderTree lays out the card, header and grid, and hands the toolbar and column fragments
 * to RenderToolBar and RenderColumns. Clicking a name or the add button leaves the page through
 * the NavigationManager for a detail or a new route.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ReportCards
{
    /// <summary>
    /// The page renders inside ReportLayout and answers the route below; the detail and new routes
    /// it navigates to sit under the same path.
    /// </summary>
    [Microsoft.AspNetCore.Components.Layout(typeof(ReportLayout))]
    [Microsoft.AspNetCore.Components.Route("/reportingtools/reportcards")]
    public class ReportCardGridReport : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Sequence numbers are what Blazor's diffing uses to match frames between renders, so keep
        /// each one a fixed literal and unique within its builder method or fragment when adding or
        /// moving elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(4, "span");
                    header.AddAttribute(5, "class", "h5");
                    header.AddContent(6, _loc["Report Card Process History"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(8);
                card.AddAttribute(9, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikGrid<ReportCardGridModel>>(10);
                    // Each render passes the current _data reference, so after RefreshLists
                    // replaces the list the grid shows the new rows on the next render.
                    body.AddAttribute(11, "Data", _data);
                    body.AddAttribute(12, "Pageable", true);
                    body.AddAttribute(13, "SelectionMode", GridSelectionMode.Single);
                    body.AddAttribute(14, "Sortable", true);
                    body.AddAttribute(15, "ScrollMode", GridScrollMode.Scrollable);
                    // With AllPages set, the Excel export writes every row in the data, not only
                    // the page on screen.
                    body.AddAttribute(16, "GridExport", (RenderFragment)(export =>
                    {
                        export.OpenComponent<GridExcelExport>(17);
                        export.AddAttribute(18, "FileName", "studentfirst-reportcardhistory-export");
                        export.AddAttribute(19, "AllPages", true);
                        export.CloseComponent();
                    }));
                    body.AddAttribute(20, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
                    body.AddAttribute(45, "GridColumns", (RenderFragment)RenderColumns);
                    // Once the grid has rendered, _gridRef holds that grid instance; before the
                    // first render it is null.
                    body.AddComponentReferenceCapture(115, grid => _gridRef = (TelerikGrid<ReportCardGridModel>)grid);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The toolbar fragment holds the add button, the search box, the Excel export command and
        /// the refresh button, in that order.
        /// </summary>
        private void RenderToolBar(RenderTreeBuilder toolbar)
        {
            // The Telerik toolbar spacer takes up the free width, pushing the items after it
            // toward the far edge.
            toolbar.AddMarkupContent(21, "<span class=\"k-toolbar-spacer\"></span>");

            toolbar.OpenComponent<TelerikButton>(22);
            // The button runs HandleAddNewProcess, which leaves this page for the new-process
            // route instead of adding a row in place.
            toolbar.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewProcess));
            toolbar.AddAttribute(24, "Title", _loc["ADD_NEW_REPORT_CARD_PROCESS"].Value);
            toolbar.AddAttribute(25, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(26, _loc["ADD_NEW_REPORT_CARD_PROCESS"].Value);
            }));
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridSearchBox>(28);
            // The search box waits 1000 ms after the last keystroke before filtering the grid, so
            // each character typed does not trigger a search.
            toolbar.AddAttribute(29, "DebounceDelay", 1000);
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridCommandButton>(31);
            // The export button is enabled only when the cascaded isReadonly value is false.
            toolbar.AddAttribute(32, "Enabled", !isReadonly);
            toolbar.AddAttribute(33, "Command", "ExcelExport");
            toolbar.AddAttribute(34, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenElement(35, "i");
                button.AddAttribute(36, "title", _loc["EXPORT_TO_EXCEL"].Value);
                button.AddAttribute(37, "style", "color: green;");
                button.AddAttribute(38, "class", "far fa-file-excel");
                button.CloseElement();
            }));
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridCommandButton>(40);
            toolbar.AddAttribute(41, "Title", _loc["REFRESH"].Value);
            // RefreshLists is wrapped as an EventCallback on this component, so once the fetch
            // completes the component re-renders and the grid picks up the new _data.
            toolbar.AddAttribute(42, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshLists));
            toolbar.AddAttribute(43, "ChildContent", (RenderFragment)(button =>
            {
                button.AddMarkupContent(44, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            toolbar.CloseComponent();
        }

        /// <summary>
        /// Each column binds a Field of ReportCardGridModel; where a Template is given it changes
        /// only how the cell is drawn, while sorting and searching still use the Field value.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(46);
            columns.AddAttribute(47, "Width", "150px");
            columns.AddAttribute(48, "Field", "Name");
            columns.AddAttribute(49, "Title", _loc["NAME"].Value);
            // The template context is the row object, cast here to ReportCardGridModel to read its
            // Id and Name.
            columns.AddAttribute(50, "Template", (RenderFragment<object>)(reportCardContext => cell =>
            {
                var item = reportCardContext as ReportCardGridModel;
                cell.OpenElement(51, "button");
                cell.AddAttribute(52, "style", "white-space: nowrap;");
                cell.AddAttribute(53, "class", "btn-link");
                // The lambda captures this row's Id, so a row with Id 42 navigates to
                // /reportingtools/reportcards/42.
                cell.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameGridClick(item.Id)));
                cell.AddContent(55, item.Name);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(57);
            columns.AddAttribute(58, "Width", "150px");
            columns.AddAttribute(59, "Field", "IsMidtermReportCard");
            columns.AddAttribute(60, "Title", _loc["REPORT_CARD_TYPE"].Value);
            columns.AddAttribute(61, "Template", (RenderFragment<object>)(reportCardContext => cell =>
            {
                // A true flag shows the localized midterm label and false the regular report card
                // label; sorting on this column orders by the boolean itself.
                if ((reportCardContext as ReportCardGridModel).IsMidtermReportCard)
                {
                    cell.OpenElement(62, "span");
                    cell.AddContent(63, _loc["MIDTERM_REPORT_CARD"].Value);
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(64, "span");
                    cell.AddContent(65, _loc["REPORT_CARD"].Value);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(67);
            columns.AddAttribute(68, "Width", "120px");
            columns.AddAttribute(69, "Field", "IsProcessing");
            columns.AddAttribute(70, "Title", _loc["IS_PROCESSING"].Value);
            columns.AddAttribute(71, "Template", (RenderFragment<object>)(reportCardContext => cell =>
            {
                if ((reportCardContext as ReportCardGridModel).IsProcessing)
                {
                    cell.OpenElement(72, "span");
                    cell.AddContent(73, _loc["YES"].Value);
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(74, "span");
                    cell.AddContent(75, _loc["NO"].Value);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(77);
            columns.AddAttribute(78, "Width", "120px");
            columns.AddAttribute(79, "Field", "IsSent");
            columns.AddAttribute(80, "Title", _loc["SENT_TO_STUDENT"].Value);
            columns.AddAttribute(81, "Template", (RenderFragment<object>)(reportCardContext => cell =>
            {
                // Sent rows show a green check icon and others a red cross, with the localized yes
                // or no as the hover title.
                if ((reportCardContext as ReportCardGridModel).IsSent)
                {
                    cell.OpenElement(82, "i");
                    cell.AddAttribute(83, "style", "color: darkgreen;");
                    cell.AddAttribute(84, "title", _loc["YES"].Value);
                    cell.AddAttribute(85, "class", "fas fa-2x fa-check-circle");
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(86, "i");
                    cell.AddAttribute(87, "style", "color: red;");
                    cell.AddAttribute(88, "title", _loc["NO"].Value);
                    cell.AddAttribute(89, "class", "fas fa-2x fa-times-circle");
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            // The date columns have no template, so the grid shows the values with its default
            // formatting.
            columns.OpenComponent<GridColumn>(91);
            columns.AddAttribute(92, "Width", "150px");
            columns.AddAttribute(93, "Field", "DateStarted");
            columns.AddAttribute(94, "Title", _loc["PROCESS_START_DATE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(96);
            columns.AddAttribute(97, "Width", "150px");
            columns.AddAttribute(98, "Field", "DateEnded");
            columns.AddAttribute(99, "Title", _loc["PROCESS_END_DATE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(101);
            columns.AddAttribute(102, "Width", "150px");
            columns.AddAttribute(103, "Field", "TermName");
            columns.AddAttribute(104, "Title", _loc["TERM"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(106);
            columns.AddAttribute(107, "Width", "150px");
            columns.AddAttribute(108, "Field", "AddressTypeName");
            columns.AddAttribute(109, "Title", _loc["ADDRESS_TYPE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(111);
            columns.AddAttribute(112, "Width", "150px");
            columns.AddAttribute(113, "Field", "LastModifiedByPersonName");
            columns.AddAttribute(114, "Title", _loc["LAST_MODIFIED_BY"].Value);
            columns.CloseComponent();
        }

        /// <summary>
        /// The value comes from an ancestor that cascades a bool; with none supplied it stays false
        /// and the export button is enabled.
        /// </summary>
        [Microsoft.AspNetCore.Components.CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree.
        /// </summary>
        private Telerik.Blazor.Components.TelerikGrid<WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ReportCardGridModel> _gridRef { get; set; }

        /// <summary>
        /// The first load happens here, so the grid shows the empty initial list until the request
        /// finishes.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            await RefreshLists();
        }

        /// <summary>
        /// Used both by the first load and by the toolbar refresh button.
        /// </summary>
        private async System.Threading.Tasks.Task RefreshLists()
        {
            // GetFromJsonAsync throws when the response status is not successful, and yields null
            // when the body is JSON null, which is why _data is nullable.
            _data = await _httpClientFactory.CreateClient("SystemConfigurationAPI").GetFromJsonAsync<System.Collections.Generic.List<WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ReportCardGridModel>>("BatchReport/ReportCards");
        }

        /// <summary>
        /// The click handler in the Name column passes the row's Id, which becomes the last segment
        /// of the detail route.
        /// </summary>
        public void HandleNameGridClick(int id)
        {
            _navigationManager.NavigateTo($"/reportingtools/reportcards/{id}");
        }

        /// <summary>
        /// Opens the page for a new process through the "new" route segment.
        /// </summary>
        public void HandleAddNewProcess()
        {
            _navigationManager.NavigateTo("/reportingtools/reportcards/new");
        }

        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.AspNetCore.Components.NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Values are looked up by key in SharedResourceStrings; when a key is missing, the default
        /// localizer returns the key text itself.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        [Microsoft.AspNetCore.Components.Inject]
        private System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Starts as an empty list so the grid has data to render before the first request returns.
        /// </summary>
        private System.Collections.Generic.List<WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ReportCardGridModel>? _data { get; set; } = new System.Collections.Generic.List<WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ReportCardGridModel>();
    }
}
