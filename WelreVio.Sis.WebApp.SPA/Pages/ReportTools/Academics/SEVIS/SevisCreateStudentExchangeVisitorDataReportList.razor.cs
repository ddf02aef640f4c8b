/*
 * Shows SEVIS I-20 initial report records in a paged, sortable, filterable Telerik grid inside a
 * card, building the whole tree in code through BuildRenderTree instead of Razor markup. The list
 * is loaded into _items through the SEVIS service when the component initializes, and again after
 * the toolbar refresh button or any delete attempt. Clicking a row's name, or the add button,
 * navigates to a child route made of the current path plus the record id, with 0 for a new record.
 * Deleting asks for confirmation through the cascaded dialog factory, calls the service, reports
 * the outcome through the cascaded notifier and then reloads the list. The cascaded read-only flag
 * hides the add button and disables every delete button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS
{
    [Route("/reportingtools/sevis")]
    [Layout(typeof(ReportLayout))]
    public class SevisCreateStudentExchangeVisitorDataReportList : ComponentBase
    {
        /// <summary>
        /// Used only to build the add and detail URLs from the current address and to navigate to
        /// them.
        /// </summary>
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private ISevisService _service { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }        
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// When no cascading value is supplied this stays false, so the add button is shown and
        /// delete buttons are enabled.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        private DialogFactory Dialogs { get; set; }

        /// <summary>
        /// Null until the first load finishes, so the first render can hand the grid a null list;
        /// each refresh replaces the whole list with the one returned by the service.
        /// </summary>
        private List<SevisI20InitialReportModel> _items { get; set; }
        /// <summary>
        /// Being expression-bodied, this builds a new list on every access, so each render passes a
        /// fresh instance to the pager.
        /// </summary>
        private List<int?> _gridPageSizes => new()
        {
            15, 30, 50, 100
        };
        /// <summary>
        /// Starts at 15, the first of the page-size choices, and is overwritten by PageSizeChanged
        /// so the user's choice is passed back to the grid on the next render.
        /// </summary>
        private int _pageSize { get; set; } = 15;

        /// <summary>
        /// Sequence numbers are fixed literals, distinct from those in RenderGrid and its helpers,
        /// so Blazor's diff can match nodes across renders; the body div is sized to the viewport
        /// minus 15rem and the grid's 100% height fills it.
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
                    header.AddContent(6, _loc["SEVIS_CREATE_STUDENT_AND_EXCHANGE_VISITOR_REPORT"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(7);
                card.AddAttribute(8, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(9, "div");
                    body.AddAttribute(10, "style", "width: 100%; height: calc(100vh - 15rem);");
                    RenderGrid(body);
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<SevisI20InitialReportModel>>(20);
            builder.AddComponentParameter(21, "Data", _items);
            builder.AddComponentParameter(22, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(23, "Pageable", true);
            builder.AddComponentParameter(24, "Sortable", true);
            builder.AddComponentParameter(25, "Resizable", true);
            builder.AddComponentParameter(26, "Reorderable", true);
            builder.AddComponentParameter(27, "Height", "100%");
            builder.AddComponentParameter(28, "Width", "100%");
            builder.AddComponentParameter(29, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(30, "ShowColumnMenu", true);
            // The grid raises this when a row's Delete command button is clicked, which hands the
            // row to HandleDeleteReport.
            builder.AddComponentParameter(31, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteReport));
            builder.AddComponentParameter(32, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(33, "PageSize", _pageSize);
            // Without writing the value back, the next render would pass the old _pageSize and
            // undo the user's page-size choice.
            builder.AddComponentParameter(34, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => { _pageSize = value; }));
            // Exports every page, not only the visible one, under a fixed file name; the export is
            // started by the toolbar's ExcelExport command button.
            builder.AddComponentParameter(35, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(36);
                export.AddComponentParameter(37, "FileName", "studentfirst-sevis-report-export");
                export.AddComponentParameter(38, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(39, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(40);
                settings.AddComponentParameter(41, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(42, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            builder.AddComponentParameter(43, "GridToolBarTemplate", (RenderFragment)RenderToolbar);
            builder.AddComponentParameter(44, "GridColumns", (RenderFragment)RenderColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// The spacer pushes the export, search and refresh controls to the right of the optional
        /// add button; the search box waits 200 ms after typing before searching.
        /// </summary>
        private void RenderToolbar(RenderTreeBuilder toolbar)
        {
            if (!isReadonly)
            {
                toolbar.OpenComponent<GridCommandButton>(50);
                toolbar.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
                toolbar.AddComponentParameter(52, "Icon", FontIcon.Plus);
                toolbar.AddAttribute(53, "ChildContent", (RenderFragment)(content => content.AddContent(54, _loc["ADD_NEW"].Value)));
                toolbar.CloseComponent();
            }
            toolbar.AddMarkupContent(55, "<span class=\"k-toolbar-spacer\"></span>");

            toolbar.OpenComponent<GridCommandButton>(56);
            toolbar.AddComponentParameter(57, "Command", "ExcelExport");
            toolbar.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(59, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridSearchBox>(60);
            toolbar.AddComponentParameter(61, "DebounceDelay", 200);
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridCommandButton>(62);
            toolbar.AddComponentParameter(63, "Title", _loc["REFRESH"].Value);
            // Because the callback is created with this component as receiver, the component
            // re-renders after RefreshList completes and the grid receives the new list.
            toolbar.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
            toolbar.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(66, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }

        /// <summary>
        /// Each Field string must match a model property name for the grid's sorting, filtering and
        /// search to apply to that column.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(70);
            columns.AddComponentParameter(71, "Width", "150px");
            columns.AddComponentParameter(72, "Field", "Name");
            columns.AddComponentParameter(73, "Title", _loc["NAME"].Value);
            // The cell stays empty when the row is not the report model; when Name is null the
            // button shows the localized NAME label so there is still something to click.
            columns.AddAttribute(74, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is SevisI20InitialReportModel item)
                {
                    cell.OpenElement(75, "button");
                    cell.AddAttribute(76, "class", "btn-link");
                    cell.AddAttribute(77, "style", "white-space: nowrap;");
                    cell.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    cell.AddContent(79, item.Name ?? _loc["NAME"].Value);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(80);
            columns.AddComponentParameter(81, "Width", "150px");
            columns.AddComponentParameter(82, "Field", "SevisReportType");
            columns.AddComponentParameter(83, "Title", _loc["REPORT_TYPE"].Value);
            columns.AddAttribute(84, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is SevisI20InitialReportModel report)
                {
                    cell.OpenElement(85, "button");
                    cell.AddAttribute(86, "class", "btn-link");
                    cell.AddAttribute(87, "style", "white-space: nowrap;");
                    // Any type other than Student is labelled as exchange visitor.
                    cell.AddContent(88, report.SevisReportType == USInternationalType.Student ? _loc["STUDENT"].Value : _loc["EXCHANGE_VISITOR"].Value);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(90);
            columns.AddComponentParameter(91, "Width", "100px");
            columns.AddComponentParameter(92, "Field", "SevisUserIdSubmittingBatch");
            columns.AddComponentParameter(93, "Title", _loc["SEVIS_ID_OF_USER_SUBMITTING_BATCH"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(94);
            columns.AddComponentParameter(95, "Width", "100px");
            columns.AddComponentParameter(96, "Field", "SevisUserIdForEachStudentRecord");
            columns.AddComponentParameter(97, "Title", _loc["SEVIS_ID_OF_USER_IN_STUDENT_RECORD"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(100);
            columns.AddComponentParameter(101, "Width", "100px");
            columns.AddComponentParameter(102, "Field", "DateAdded");
            columns.AddComponentParameter(103, "Title", _loc["DATE_ADDED"].Value);
            columns.AddAttribute(104, "Template", (RenderFragment<object>)(context => cell =>
            {
                var report = context as SevisI20InitialReportModel;
                cell.OpenElement(105, "span");
                // DateAdded is a DateTimeOffset; it is shifted to the local zone of the running
                // process and only its DateTime part is shown, without the offset.
                cell.AddContent(106, report.DateAdded.ToLocalTime().LocalDateTime);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(110);
            columns.AddComponentParameter(111, "Width", "100px");
            columns.AddComponentParameter(112, "Field", "DateGenerated");
            columns.AddComponentParameter(113, "Title", _loc["DATE_GENERATED"].Value);
            // No template here, so the grid applies its default formatting to DateGenerated.
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(120);
            columns.AddComponentParameter(121, "Width", "80px");
            columns.AddComponentParameter(122, "Field", "PrintForm");
            columns.AddComponentParameter(123, "Title", _loc["PRINT_FORM"].Value);
            columns.AddAttribute(124, "Template", (RenderFragment<object>)(context => cell =>
            {
                var report = context as SevisI20InitialReportModel;
                cell.OpenElement(125, "span");
                // The boolean is shown as a localized Yes or No instead of true or false.
                cell.AddContent(126, report.PrintForm ? _loc["YES"].Value : _loc["NO"].Value);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            // Delete buttons are rendered on every row even when read-only, only disabled; the
            // Delete command raises the grid's OnDelete.
            columns.OpenComponent<GridCommandColumn>(130);
            columns.AddComponentParameter(131, "Title", _loc["DELETE"].Value);
            columns.AddAttribute(132, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(133);
                cell.AddComponentParameter(134, "Enabled", !isReadonly);
                cell.AddComponentParameter(135, "Command", "Delete");
                cell.AddComponentParameter(136, "Icon", FontIcon.Trash);
                cell.AddAttribute(137, "ChildContent", (RenderFragment)(content => content.AddContent(138, _loc["DELETE"].Value)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The first render happens before this await completes, so the grid can appear empty
            // until the list arrives.
            await RefreshList();
        }
        /// <summary>
        /// Does not call StateHasChanged itself; it relies on the lifecycle or the event callback
        /// that invoked it to re-render.
        /// </summary>
        private async Task RefreshList()
        {
            _items = await _service.GetSevisI20InitialReportListAsync();
        }
        private void AddNewHandler()
        {
            // Example: at /reportingtools/sevis?x=1 the query is dropped by GetLeftPart, a
            // trailing slash is trimmed, and the result is /reportingtools/sevis/0; passing false
            // for forceLoad keeps the navigation inside the client-side router.
            _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/0", false);
        }
        private void HandleDetailItemEditClick(SevisI20InitialReportModel model)
        {            
            // Same URL building as AddNewHandler with the record id instead of 0, so a report with
            // Id 42 opens /reportingtools/sevis/42.
            _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{model.Id}", false);
        }
        private async Task HandleDeleteReport(GridCommandEventArgs args)
        {
            // Cancelling returns before the service is called, so nothing is deleted and the list
            // is not reloaded.
            bool isConfirmed = await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"]);
            if (!isConfirmed)
            {
                return;
            }            
            // Only the report model is bound to this grid, so the clicked row is cast straight to
            // it.
            var model = (SevisI20InitialReportModel)args.Item;

            var response = await _service.DeleteSevisI20InitialReportAsync(model.Id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["SUCCESSFULLY_DELETED"]);
            }
            else
            {
                // On failure the response body text is shown as the detail of the error
                // notification.
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_DELETE"], message);
            }
            // Reloads after success and after failure alike, so the grid shows what the server
            // holds either way.
            await RefreshList();
        }
    }
}
