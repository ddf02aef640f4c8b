/*
 * Shows the clearing house enrollment reports as a Telerik grid inside a card. The page is built
 * in C# with RenderTreeBuilder rather than Razor markup. OnInitializedAsync loads the rows through
 * the injected service, and RefreshList reloads them from the toolbar button and after every
 * delete attempt. Clicking a report name or Add New navigates to a detail route made from the
 * current path plus an Id segment. The cascading isReadonly flag hides Add New and disables the
 * Delete buttons, while the grid itself pages, sorts, filters, searches and exports the loaded
 * list.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/clearinghouse")]
    public class ClearingHouseReportList : ComponentBase
    {
        /// <summary>
        /// When an ancestor cascades true, the toolbar omits Add New and every row's Delete button
        /// renders disabled; with no cascaded value the property keeps the bool default of false.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// Used only by the delete handler to report success or the server's error text.
        /// </summary>
        [CascadingParameter]
        public Web.Shared.Framework.NotificationComponent notifier { get; set; }
        [Inject]
        private IJSRuntime jsRuntime { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IClearingHouseReportsService _service { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Stays null until the first RefreshList finishes, so the grid can render once with no
        /// data before the service call completes.
        /// </summary>
        private List<ClearingHouseReportModel> _items { get; set; }
        /// <summary>
        /// Supplies the confirmation prompt that the delete handler awaits before calling the
        /// service.
        /// </summary>
        [CascadingParameter] private DialogFactory Dialogs { get; set; }
        /// <summary>
        /// Kept on the component so a size picked in the pager survives re-renders; PageSizeChanged
        /// writes it back.
        /// </summary>
        private int _pageSize { get; set; } = 15;
        /// <summary>
        /// Builds a new list on every read, giving the pager dropdown its four size choices.
        /// </summary>
        private List<int?> _gridPageSizes { get { return new List<int?> { 15, 30, 50, 100 }; } }

        /// <summary>
        /// Each sequence number is a fixed constant for its call site, which Blazor's diffing
        /// relies on; the numbers only need to be stable, not contiguous, so they continue across
        /// BuildGrid, BuildToolBar and BuildColumns.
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
                    header.AddContent(8, (string)_loc["CLEARING_HOUSE_ENROLLMENT_REPORTING"]);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(10);
                // The method group is turned into a RenderFragment, so the grid is rebuilt
                // whenever the card body renders.
                card.AddAttribute(11, "ChildContent", (RenderFragment)BuildGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "style", "width: 100%; height: calc(100vh - 15rem);");
            builder.OpenComponent<TelerikGrid<ClearingHouseReportModel>>(14);
            // Passes the current list reference; because RefreshList assigns a new list, the grid
            // gets fresh data on the re-render that follows each event callback.
            builder.AddComponentParameter(15, "Data", _items);
            builder.AddComponentParameter(16, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(17, "Pageable", true);
            builder.AddComponentParameter(18, "Sortable", true);
            builder.AddComponentParameter(19, "Resizable", true);
            builder.AddComponentParameter(20, "Reorderable", true);
            builder.AddComponentParameter(21, "Height", "100%");
            builder.AddComponentParameter(22, "Width", "100%");
            builder.AddComponentParameter(23, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(24, "Navigable", true);
            // Fires when a row's Delete command button in the command column is clicked; the row
            // arrives in GridCommandEventArgs.Item.
            builder.AddComponentParameter(25, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteClearingHouseReport));
            builder.AddComponentParameter(26, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(27, "PageSize", _pageSize);
            // Stores the chosen size back into _pageSize, so the next render passes the same value
            // through PageSize.
            builder.AddComponentParameter(28, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
            builder.AddComponentParameter(29, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(30);
                export.AddComponentParameter(31, "FileName", "studentfirst-clearinghouse-report-export");
                // Exports every row of the data, not just the page on screen.
                export.AddComponentParameter(32, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(33, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(34);
                settings.AddComponentParameter(35, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(36, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            builder.AddComponentParameter(37, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            // The jump from 37 to 57 leaves room for the sequence numbers used inside
            // BuildToolBar.
            builder.AddComponentParameter(57, "GridColumns", (RenderFragment)BuildColumns);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildToolBar(RenderTreeBuilder toolbar)
        {
            // In read-only mode no add button is emitted at all, unlike Delete, which stays
            // visible but disabled.
            if (!isReadonly)
            {
                toolbar.OpenComponent<GridCommandButton>(38);
                toolbar.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
                toolbar.AddComponentParameter(40, "Icon", (object)FontIcon.Plus);
                toolbar.AddAttribute(41, "ChildContent", (RenderFragment)(content => content.AddContent(42, (string)_loc["ADD_NEW"])));
                toolbar.CloseComponent();
            }
            // The spacer pushes the export, search and refresh controls to the far side of the
            // toolbar.
            toolbar.AddMarkupContent(43, "<span class=\"k-toolbar-spacer\"></span>");

            toolbar.OpenComponent<GridCommandButton>(44);
            // The built-in ExcelExport command runs the GridExcelExport configured in BuildGrid,
            // using its file name and all-pages setting.
            toolbar.AddComponentParameter(45, "Command", "ExcelExport");
            toolbar.AddAttribute(46, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(47, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridSearchBox>(49);
            // Waits 200 ms after the last keystroke before the grid applies the search.
            toolbar.AddComponentParameter(50, "DebounceDelay", 200);
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridCommandButton>(52);
            toolbar.AddComponentParameter(53, "Title", (string)_loc["REFRESH"]);
            // RefreshList is reused as the click handler; the EventCallback re-renders the
            // component once the reload task completes.
            toolbar.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
            toolbar.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(56, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(58);
            columns.AddComponentParameter(59, "Width", "150px");
            columns.AddComponentParameter(60, "Field", "Name");
            columns.AddComponentParameter(61, "Title", (string)_loc["NAME"]);
            // The template receives the row as object; the pattern match leaves the cell empty for
            // anything that is not a report model. When Name is null, the localized NAME text is
            // shown so the link is still clickable.
            columns.AddAttribute(62, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is ClearingHouseReportModel item)
                {
                    cell.OpenElement(63, "button");
                    cell.AddAttribute(64, "class", "btn-link");
                    cell.AddAttribute(65, "style", "white-space: nowrap;");
                    // The lambda captures this row's item, so each button navigates to its own
                    // report's Id.
                    cell.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    cell.AddContent(67, item.Name ?? (string)_loc["NAME"]);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(69);
            columns.AddComponentParameter(70, "Width", "150px");
            columns.AddComponentParameter(71, "Field", "AcademicTermDH");
            columns.AddComponentParameter(72, "Title", (string)_loc["ACADEMIC_TERM"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(74);
            columns.AddComponentParameter(75, "Width", "100px");
            columns.AddComponentParameter(76, "Field", "CertificationDateFH");
            columns.AddComponentParameter(77, "Title", (string)_loc["CERTIFICATION_DATE"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(79);
            columns.AddComponentParameter(80, "Width", "100px");
            columns.AddComponentParameter(81, "Field", "DateAdded");
            columns.AddComponentParameter(82, "Title", (string)_loc["DATE_ADDED"]);
            // DateAdded is converted to local time and shown as a DateTime. For example, an offset
            // value of 14:00 +00:00 shows as 09:00 on a host at UTC-5.
            columns.AddAttribute(83, "Template", (RenderFragment<object>)(context => cell =>
            {
                var model = context as ClearingHouseReportModel;
                cell.OpenElement(84, "span");
                cell.AddContent(85, model.DateAdded.ToLocalTime().LocalDateTime);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(87);
            columns.AddComponentParameter(88, "Width", "80px");
            columns.AddComponentParameter(89, "Field", "ReportingLevelGH");
            columns.AddComponentParameter(90, "Title", (string)_loc["REPORTING_LEVEL"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(92);
            columns.AddComponentParameter(93, "Width", "80px");
            columns.AddComponentParameter(94, "Field", "StandardReportFlagEH");
            columns.AddComponentParameter(95, "Title", (string)_loc["STANDARD_REPORT"]);
            columns.AddAttribute(96, "Template", (RenderFragment<object>)(context => cell =>
            {
                var model = context as ClearingHouseReportModel;
                cell.OpenElement(97, "span");
                // Only the exact string "Y" shows the localized Yes; "y", "N", an empty string or
                // null all show No.
                cell.AddContent(98, model.StandardReportFlagEH == "Y" ? (string)_loc["Yes"] : (string)_loc["No"]);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridCommandColumn>(100);
            columns.AddComponentParameter(101, "Title", (string)_loc["DELETE"]);
            columns.AddAttribute(102, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(103);
                // The button is always rendered, but read-only mode turns off its Enabled flag.
                cell.AddComponentParameter(104, "Enabled", !isReadonly);
                // The built-in Delete command raises the grid's OnDelete, which is wired to
                // HandleDeleteClearingHouseReport.
                cell.AddComponentParameter(105, "Command", "Delete");
                cell.AddComponentParameter(106, "Icon", (object)FontIcon.Trash);
                cell.AddAttribute(107, "ChildContent", (RenderFragment)(content => content.AddContent(108, (string)_loc["DELETE"])));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// Loads the list once when the page is created, so the first render may run before this
        /// await finishes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            // Replaces the whole list with the service result rather than merging, so rows removed
            // on the server disappear here too.
            _items = await _service.GetAsync();
        }

        private void AddNewHandler()
        {
            _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{0}", forceLoad: false, replace: false);
        }

        private void HandleDetailItemEditClick(ClearingHouseReportModel model)
        {
            // Builds the same route as AddNewHandler, but with the clicked report's Id in place of
            // 0.
            _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{model.Id}", forceLoad: false, replace: false);
        }
        private async Task HandleDeleteClearingHouseReport(GridCommandEventArgs args)
        {
            // If the user cancels, the handler returns before any service call, and no reload or
            // notification follows.
            if (!await Dialogs.ConfirmAsync((string)_loc["ARE_YOU_SURE_?"]))
            {
                return;
            }

            // The grid supplies the row as object; it is cast back to read its Id.
            var model = (ClearingHouseReportModel)args.Item;
            var result = await _service.DeleteAsync(model.Id);

            if (result.IsSuccessStatusCode)
            {
                notifier.ShowSuccess((string)_loc["SUCCESSFULLY_DELETED"]);
            }
            else
            {
                // On a failed status, the response body is read as text and shown as the error's
                // detail under the localized failure title.
                string content = await result.Content.ReadAsStringAsync();
                notifier.ShowError((string)_loc["FAILED_TO_DELETE"], content);
            }
            // Reloads after both outcomes so the grid matches the server whether or not the delete
            // succeeded.
            await RefreshList();
        } 
    }
}
