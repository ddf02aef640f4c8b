/*
 * A Blazor page at /reportingtools/sscr lists SSCR processes in a Telerik grid inside a card, with
 * every element built by hand through RenderTreeBuilder. On initialization it loads two lookup
 * lists from the constant-lists service and then fetches the process rows. The column templates
 * use those lookup lists to turn each row's process type and status into display names. Each row
 * name links to a detail route by its id, and the toolbar offers Add New (route id 0), Excel
 * export, search and refresh. Deleting a row asks for confirmation, calls the service, reports the
 * outcome through the cascaded notifier and reloads the list.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using Microsoft.JSInterop;
    using System.Collections.Generic;
	using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

    [Route("/reportingtools/sscr")]
    [Layout(typeof(ReportLayout))]
    public class SSCRProcessList : ComponentBase
    {
        #region Parameters
        /// <summary>
        /// Cascaded from an ancestor and false when none supplies it. When true, the toolbar leaves
        /// out Add New and the row delete buttons render disabled.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Used only by HandleDeleteReport to show the success or failure message.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Inject]
        private IAcademicsConstantLists _lists { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        /// <summary>
        /// Supplies the confirmation dialog that HandleDeleteReport must pass before anything is
        /// deleted.
        /// </summary>
        [CascadingParameter]
        private DialogFactory Dialogs { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private ISSCRProcessesService _service { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Stays null until the first RefreshList finishes, and each refresh replaces it with a new
        /// list. The grid is handed whichever list is current at render time.
        /// </summary>
        private List<SSCRProcessModel> _items { get; set; }

        /// <summary>
        /// Both lookup lists are filled once in OnInitializedAsync. The templates match an option's
        /// Id against the integer value of the row's enum.
        /// </summary>
        private List<SelectOptionModel> _batchStatus { get; set; }
        private List<SelectOptionModel> _processType { get; set; }

        /// <summary>
        /// Starts at 15, the first pager option. PageSizeChanged writes it back so that a later
        /// render does not reset the grid to the old size.
        /// </summary>
        private int _pageSize { get; set; } = 15;

        /// <summary>
        /// A new list is built on every read and offered as the choices in the pager's size
        /// dropdown.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>() { 15, 30, 50, 100 };
            }
        }
        #endregion

        /// <summary>
        /// Renders a padded div that wraps a card, and RenderCard fills the card's content. Each
        /// RenderFragment gets its own builder, so sequence numbers restart at 0 inside each one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCard);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h5");
                header.AddContent(2, _loc["SSCR_PROCESSES"].Value);
                header.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CardBody>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderGrid);
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            // The grid is given the whole list through Data, single-row selection, paging,
            // sorting, resizing, reordering and menu filtering. Its named slots are filled by the
            // Render* methods below.
            builder.OpenComponent<TelerikGrid<SSCRProcessModel>>(0);
            builder.AddAttribute(1, "Data", _items);
            builder.AddAttribute(2, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(3, "Pageable", true);
            builder.AddAttribute(4, "Sortable", true);
            builder.AddAttribute(5, "Resizable", true);
            builder.AddAttribute(6, "Reorderable", true);
            builder.AddAttribute(7, "Height", "100%");
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(10, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteReport));
            builder.AddAttribute(11, "Navigable", true);
            builder.AddAttribute(12, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(13, "PageSize", _pageSize);
            // Completes two-way binding of PageSize. Without storing the value, the next render
            // would pass the old _pageSize back to the grid.
            builder.AddAttribute(14, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => { _pageSize = value; }));
            builder.AddAttribute(15, "GridExport", (RenderFragment)RenderExport);
            builder.AddAttribute(16, "GridSettings", (RenderFragment)RenderSettings);
            builder.AddAttribute(17, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddAttribute(18, "GridColumns", (RenderFragment)RenderColumns);
            builder.CloseComponent();
        }

        private void RenderExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "FileName", "studentfirst-sscr-export");
            // Exports every row of the data instead of only the visible page.
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddAttribute(1, "InputType", PagerInputType.Input);
            builder.AddAttribute(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // The Add New button is rendered only when editing is allowed. Its sequence numbers
            // stay fixed, so the diff stays stable whether or not the block runs.
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
                builder.AddAttribute(2, "Icon", (object)FontIcon.Plus);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_NEW"].Value)));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(4, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(5);
            // The built-in ExcelExport command uses the file name and all-pages setting declared
            // in RenderExport.
            builder.AddAttribute(6, "Command", "ExcelExport");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(8);
            // Waits 200 ms after typing stops before applying the search.
            builder.AddAttribute(9, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(10);
            builder.AddAttribute(11, "Title", _loc["REFRESH"].Value);
            // Wrapping RefreshList as Func<Task> picks the callback overload that ignores the
            // event args. The component re-renders with the new list once the task completes.
            builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new System.Func<Task>(RefreshList)));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Name");
            builder.AddAttribute(2, "Title", _loc["NAME"].Value);
            // The template receives the row as object, and the pattern match skips anything that
            // is not a process model. When Name is null, the localized NAME label is shown so the
            // link still has text.
            builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => content =>
            {
                if (context is SSCRProcessModel item)
                {
                    content.OpenElement(0, "button");
                    content.AddAttribute(1, "class", "btn-link");
                    content.AddAttribute(2, "style", "white-space: nowrap;");
                    // Clicking the name opens that row's detail route through
                    // HandleDetailItemEditClick.
                    content.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    content.AddContent(4, item.Name ?? _loc["NAME"].Value);
                    content.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            builder.AddAttribute(5, "Field", "ProcessType");
            builder.AddAttribute(6, "Title", _loc["FILE_TYPE"].Value);
            builder.AddAttribute(7, "Template", (RenderFragment<object>)(context => content =>
            {
                // Converts the enum to int and shows the first option with that Id. For example, a
                // type with value 2 shows the Name of option 2, and an empty string when no option
                // matches.
                var item = context as SSCRProcessModel;
                content.OpenElement(0, "span");
                content.AddContent(1, _processType.FirstOrDefault(x => x.Id == (int)item.ProcessType)?.Name ?? "");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(8);
            builder.AddAttribute(9, "Field", "BatchProcessStatus");
            builder.AddAttribute(10, "Title", _loc["STATUS"].Value);
            builder.AddAttribute(11, "Template", (RenderFragment<object>)(context => content =>
            {
                // Resolves the status label the same way as the process type column, using the
                // batch status options.
                var item = context as SSCRProcessModel;
                content.OpenElement(0, "span");
                content.AddContent(1, _batchStatus.FirstOrDefault(x => x.Id == (int)item.BatchProcessStatus)?.Name ?? "");
                content.CloseElement();
            }));
            builder.CloseComponent();

            // This column has no template, so the grid shows the date with its default formatting.
            builder.OpenComponent<GridColumn>(12);
            builder.AddAttribute(13, "Field", "DateOfCertification");
            builder.AddAttribute(14, "Title", _loc["DATE_OF_CERTIFICATION"].Value);
            builder.CloseComponent();

            // Clicking the Delete command raises the grid's OnDelete, which goes to
            // HandleDeleteReport with the row in args.Item.
            builder.OpenComponent<GridCommandColumn>(15);
            builder.AddAttribute(16, "Title", _loc["DELETE"].Value);
            builder.AddAttribute(17, "ChildContent", (RenderFragment<object>)(context => content =>
            {
                content.OpenComponent<GridCommandButton>(0);
                // The button is still rendered in read-only mode but cannot be clicked.
                content.AddAttribute(1, "Enabled", !isReadonly);
                content.AddAttribute(2, "Command", "Delete");
                content.AddAttribute(3, "Icon", (object)FontIcon.Trash);
                content.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, _loc["DELETE"].Value)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The lookups are assigned synchronously before the await, so any render during the fetch
        /// can already resolve labels. The grid gets null Data until RefreshList returns.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _batchStatus = _lists.GetSSCRBatchStatusList();
            _processType = _lists.GetSSCRFileTypeList();

            await RefreshList();
        }

        /// <summary>
        /// Only replaces _items. The re-render comes from the lifecycle or event callback that
        /// called this method.
        /// </summary>
        private async Task RefreshList()
        {
            _items = await _service.GetListAsync();
        }

        private void AddNewHandler()
        {
            _navigationManager.NavigateTo(new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/') + "/0", false, false);
        }

        private void HandleDetailItemEditClick(SSCRProcessModel model)
        {
            _navigationManager.NavigateTo($"{new Uri(_navigationManager.Uri).GetLeftPart(UriPartial.Path).TrimEnd('/')}/{model.Id}", false, false);
        }

        private async Task HandleDeleteReport(GridCommandEventArgs args)
        {
            // If the user declines, the method returns before any service call is made.
            var confirmed = await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"]);
            if (!confirmed)
            {
                return;
            }
            var item = (SSCRProcessModel)args.Item;
            // DeleteAsync returns an HTTP response, and its status code decides which message is
            // shown.
            var result = await _service.DeleteAsync(item.Id);
            if (result.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["SUCCESSFULLY_DELETED"]);
            }
            else
            {
                // The response body is read as text and shown as the error detail next to the
                // localized failure title.
                string error = await result.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_DELETE"], error);
            }
            // Reloads after either outcome, so the grid matches the server's current state.
            await RefreshList();
        }
    }
}

#pragma warning restore 1591
