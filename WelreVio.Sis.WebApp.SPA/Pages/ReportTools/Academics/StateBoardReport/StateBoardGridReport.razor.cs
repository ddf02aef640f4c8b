/*
 * Shows the list of state board documents as a Telerik grid inside a card, with the render tree
 * built in C# rather than markup. On initialization the month list is read first and then the
 * documents are fetched from the service, so the month column can resolve names on the first
 * render. Toolbar and cell actions either navigate to the per-document route or call back into
 * this component. Deleting and refreshing both end by reloading the grid's list from the service
 * and re-rendering.
 */
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.StateBoardReport
{
    /// <summary>
    /// The page renders inside ReportLayout and answers the base stateboard route, while the
    /// per-document pages use the same path plus an id segment.
    /// </summary>
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/stateboard")]

    public class StateBoardGridReport : ComponentBase
    {
        #region Injects
        /// <summary>
        /// Supplies the month options that map each document's ProcessMonth to a display name.
        /// </summary>
        [Inject]
        private ISystemConfigurationConstantLists _lists { get; set; }
        /// <summary>
        /// Cascaded from an ancestor; when true it disables the Excel export button in the toolbar.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Cascaded notification component used to show the success or error text after a delete.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [Inject]
        private IStateBoardDocumentsService _service { get; set; } 
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        #endregion

        /// <summary>
        /// Starts as an empty list so the grid has data to bind before the first fetch from the
        /// service completes.
        /// </summary>
        private List<StateBoardDocumentModel> _data { get; set; } = new List<StateBoardDocumentModel>();
        /// <summary>
        /// Filled by the reference capture in RenderGrid once the grid has rendered.
        /// </summary>
        private TelerikGrid<StateBoardDocumentModel> _gridRef { get; set; }
        private List<SelectOptionModel> _monthsOfTheYear { get; set; }

        /// <summary>
        /// Sequence numbers are literal constants so Blazor's diff can match frames between
        /// renders; each nested RenderFragment has its own numbering.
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
                    // The heading text is looked up by resource key through the shared localizer
                    // on every render.
                    header.AddContent(6, _loc["STATE_BOARD_ATTENDANCE_REPORT"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(7);
                // The grid is supplied as a method group, so it is rebuilt whenever the card body
                // re-renders.
                card.AddAttribute(8, "ChildContent", (RenderFragment)RenderGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<StateBoardDocumentModel>>(0);
            // Binds the current list instance; RefreshList replaces the list, and the next render
            // passes the new one.
            builder.AddAttribute(1, "Data", _data);
            builder.AddAttribute(2, "Pageable", true);
            builder.AddAttribute(3, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(4, "Sortable", true);
            builder.AddAttribute(5, "ScrollMode", GridScrollMode.Scrollable);
            // Fired by the Delete command buttons in the last column.
            builder.AddAttribute(6, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteReport));
            builder.AddAttribute(7, "GridExport", (RenderFragment)RenderExport);
            builder.AddAttribute(8, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddAttribute(9, "GridColumns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(10, component => _gridRef = (TelerikGrid<StateBoardDocumentModel>)component);
            builder.CloseComponent();
        }

        private void RenderExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "FileName", "quasalix-stateboardreports-export");
            // Exports every record in the grid, not just the page currently shown.
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // The spacer pushes the following toolbar items to the right edge.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<TelerikButton>(1);
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewReport));
            builder.AddAttribute(3, "Title", _loc["ADD_NEW_STATE_BOARD_ATTENDANCE_REPORT"].Value);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(5, _loc["ADD_NEW_STATE_BOARD_ATTENDANCE_REPORT"].Value);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(6);
            // Search filtering runs only after typing has paused for 1000 milliseconds.
            builder.AddAttribute(7, "DebounceDelay", 1000);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(8);
            builder.AddAttribute(9, "Enabled", !isReadonly);
            builder.AddAttribute(10, "Command", "ExcelExport");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(12, "i");
                content.AddAttribute(13, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(14, "style", "color: green;");
                content.AddAttribute(15, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(16);
            builder.AddAttribute(17, "Title", _loc["REFRESH"].Value);
            // Bound to the parameterless RefreshList, so the command arguments are ignored and the
            // whole list is fetched again.
            builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(20, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Width", "150px");
            builder.AddAttribute(2, "Field", "Name");
            builder.AddAttribute(3, "Title", _loc["NAME"].Value);
            // The cell renders the name as a link-styled button; clicking it opens that document's
            // page by Id.
            builder.AddAttribute(4, "Template", (RenderFragment<object>)(stateBoardReportContext => cell =>
            {
                var item = stateBoardReportContext as StateBoardDocumentModel;

                cell.OpenElement(5, "button");
                cell.AddAttribute(6, "style", "white-space: nowrap;");
                cell.AddAttribute(7, "class", "btn-link");
                cell.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameGridClick(item.Id)));
                cell.AddContent(9, item.Name);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddAttribute(11, "Width", "150px");
            builder.AddAttribute(12, "Field", "ProcessYear");
            builder.AddAttribute(13, "Title", _loc["YEAR"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(14);
            builder.AddAttribute(15, "Width", "150px");
            builder.AddAttribute(16, "Field", "Name");
            builder.AddAttribute(17, "Title", _loc["MONTH"].Value);
            builder.AddAttribute(18, "Template", (RenderFragment<object>)(stateBoardReportContext => cell =>
            {
                var item = stateBoardReportContext as StateBoardDocumentModel;

                cell.OpenElement(19, "span");
                // Resolves the month name by matching ProcessMonth against the option Ids loaded
                // at initialization; if no option matches, the fixed fallback text is shown
                // instead.
                cell.AddContent(20, _monthsOfTheYear.FirstOrDefault(x => x.Id == item.ProcessMonth)?.Name ?? "a");
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(21);
            builder.AddAttribute(22, "Width", "150px");
            builder.AddAttribute(23, "Field", "DateRequested");
            builder.AddAttribute(24, "Title", _loc["DATE_REQUESTED"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandColumn>(25);
            builder.AddAttribute(26, "Width", "100px");
            builder.AddAttribute(27, "Title", _loc["DELETE"].Value);
            // Each row gets a trash-icon button whose Delete command raises the grid's OnDelete,
            // handled by HandleDeleteReport.
            builder.AddAttribute(28, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(29);
                cell.AddAttribute(30, "Class", "delete-button");
                cell.AddAttribute(31, "Command", "Delete");
                cell.AddAttribute(32, "Icon", (object)FontIcon.Trash);
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Set before the first await, so it is already populated when Blazor renders while the
            // fetch is still pending.
            _monthsOfTheYear = _lists.GetMonthsOfTheYear();

            await RefreshList();
        }

        /// <summary>
        /// Replaces the whole list with a fresh fetch; StateHasChanged is needed because calls from
        /// event callbacks or initialization do not otherwise show the new data.
        /// </summary>
        private async Task RefreshList()
        {
            _data = await _service.GetListAsync();

            StateHasChanged();
        }

        public void HandleNameGridClick(int id)
        {
            // For example, a row with Id 12 navigates to /reportingtools/stateboard/12.
            _navigationManager.NavigateTo($"/reportingtools/stateboard/{id}");
        }

        public void HandleAddNewReport()
        {
            // Uses the same route as an existing document, but with 0 where an existing document
            // would pass its Id.
            _navigationManager.NavigateTo("/reportingtools/stateboard/0");
        }

        /// <summary>
        /// The grid passes the row's bound object in args.Item, which is cast back to the document
        /// model to obtain the Id sent to the service.
        /// </summary>
        public async Task HandleDeleteReport(GridCommandEventArgs args)
        {
            var item = args.Item as StateBoardDocumentModel;

            var response = await _service.DeleteStateBoardDocumentAsync(item.Id);

            StateHasChanged();

            // Reads the JSON body as a command response so its Message, when present, can serve as
            // the notification text.
            var content = response != null ? await response.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>() : null;

            if (response.IsSuccessStatusCode)
            {
                // The message is used as a localizer key; when the server gave none, the default
                // English sentence is used as the key.
                notifier.ShowSuccess(_loc[content?.Message ?? "Report Deleted Successfully"]);

                // Reloads from the service rather than removing the row locally, so the grid shows
                // what the server now holds.
                await RefreshList();

                return;
            }
            
            await response.Content.ReadAsStringAsync();

            // Like the success path, shows the server message as a localizer key, or a default
            // failure sentence, and leaves the list unchanged.
            notifier.ShowError(_loc[content?.Message ?? "Failed to delete the report"]);
        }
    }
}
