/*
 * A Blazor component at /settings/config/0/institutions that shows either a Telerik grid of
 * institutions or, when _showDetailForm is set, an InstitutionDetails form in its place. The list
 * comes from IInstitutionsService when the component initializes, on refresh, after a copy and
 * after the detail form closes, and is always sorted by Name. Clicking a name or the add button
 * sets _selectedId and raises the flag, and the form's OnFormClosing callback lowers it and
 * reloads. A row click enables the copy button, which copies the selected row through the service
 * and reports a failed copy through the cascaded notifier.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using Telerik.DataSource;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    [Route("/settings/config/0/institutions")]
    public class InstitutionList : ComponentBase
    {
        #region Injections
        [Inject]
        NavigationManager _navigationManager { get; set; }
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        IInstitutionsService _service { get; set; }
        #endregion
        /// <summary>
        /// Supplied by an ancestor component; HandleCopyClick uses it to report a copy whose
        /// response is neither OK nor Created.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// When true, the toolbar leaves out the add and copy buttons, while export, search and
        /// refresh stay available.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Filled by the reference capture at the end of BuildRenderTree, so it is only set once
        /// the grid has rendered; HandleCopyClick reads its SelectedItems.
        /// </summary>
        private TelerikGrid<InstitutionModel>? _institutionGridRef { get; set; }
        private List<InstitutionModel> _data { get; set; } = new List<InstitutionModel>();
        private bool _showDetailForm { get; set; } = false;
        /// <summary>
        /// Id handed to InstitutionDetails; HandleAddNewClick sets it to 0, while a name click or a
        /// copy sets it to that row's Id.
        /// </summary>
        private int _selectedId { get; set; }
        /// <summary>
        /// Read when the toolbar renders; it becomes true only after the first row click.
        /// </summary>
        private bool _copyBtnEnabled = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The early return swaps the whole grid for the form, and the distinct sequence
            // numbers keep the two branches apart when Blazor diffs renders.
            if (_showDetailForm)
            {
                builder.OpenComponent<InstitutionDetails>(0);
                builder.AddAttribute(1, "OnFormClosing", EventCallback.Factory.Create(this, HandleDetailFormClosing));
                builder.AddAttribute(2, "id", _selectedId);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<TelerikGrid<InstitutionModel>>(3);
            builder.AddAttribute(4, "Data", _data);
            builder.AddAttribute(5, "Pageable", true);
            builder.AddAttribute(6, "Sortable", true);
            builder.AddAttribute(7, "Resizable", true);
            builder.AddAttribute(8, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(9, "OnRowClick", EventCallback.Factory.Create<GridRowClickEventArgs>(this, HandleRowClick));
            builder.AddAttribute(10, "FilterMode", GridFilterMode.FilterMenu);
            // Exports every page, not just the visible one, when the ExcelExport command button
            // below is clicked.
            builder.AddAttribute(11, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(12);
                exportBuilder.AddAttribute(13, "FileName", "studentfirst-institutions-export");
                exportBuilder.AddAttribute(14, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddAttribute(15, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                if (!isReadonly)
                {
                    toolbarBuilder.OpenComponent<GridCommandButton>(16);
                    toolbarBuilder.AddAttribute(17, "Icon", FontIcon.Plus);
                    toolbarBuilder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                    toolbarBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(b => b.AddContent(20, _loc["ADD_NEW"])));
                    toolbarBuilder.CloseComponent();

                    toolbarBuilder.OpenComponent<GridCommandButton>(22);
                    toolbarBuilder.AddAttribute(23, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleCopyClick));
                    // Because the row click goes through an EventCallback, the component
                    // re-renders afterwards and this picks up the new flag value.
                    toolbarBuilder.AddAttribute(24, "Enabled", _copyBtnEnabled);
                    toolbarBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(b => b.AddContent(26, _loc["COPY"])));
                    toolbarBuilder.CloseComponent();
                }
                toolbarBuilder.AddMarkupContent(27, "<span class=\"k-toolbar-spacer\"></span>");

                toolbarBuilder.OpenComponent<GridCommandButton>(28);
                toolbarBuilder.AddAttribute(29, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(31, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                toolbarBuilder.CloseComponent();

                toolbarBuilder.OpenComponent<GridSearchBox>(33);
                // Search input waits 200 ms after the last keystroke before filtering the grid.
                toolbarBuilder.AddAttribute(34, "DebounceDelay", 200);
                toolbarBuilder.CloseComponent();

                toolbarBuilder.OpenComponent<GridCommandButton>(36);
                toolbarBuilder.AddAttribute(37, "Title", (string)_loc["REFRESH"]);
                toolbarBuilder.AddAttribute(38, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                toolbarBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(b => b.AddMarkupContent(40, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                toolbarBuilder.CloseComponent();
            }));
            builder.AddAttribute(41, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(42);
                columnsBuilder.AddAttribute(43, "Width", "300px");
                columnsBuilder.AddAttribute(44, "Field", "Name");
                columnsBuilder.AddAttribute(45, "Title", (string)_loc["NAME"]);
                // Each Name cell is a link-styled button, and the lambda captures that row's item
                // so a click opens the form for that institution.
                columnsBuilder.AddAttribute(46, "Template", (RenderFragment<object>)(instContext => cellBuilder =>
                {
                    var item = instContext as InstitutionModel;
                    cellBuilder.OpenElement(47, "button");
                    cellBuilder.AddAttribute(48, "style", "white-space: nowrap;");
                    cellBuilder.AddAttribute(49, "class", "btn-link");
                    cellBuilder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
                    cellBuilder.AddContent(51, item.Name);
                    cellBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(53);
                columnsBuilder.AddAttribute(54, "Field", "Code");
                columnsBuilder.AddAttribute(55, "Title", (string)_loc["CODE"]);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(57);
                columnsBuilder.AddAttribute(58, "Field", "UsersDomain");
                columnsBuilder.AddAttribute(59, "Title", (string)_loc["USERS_DOMAIN"]);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(61);
                columnsBuilder.AddAttribute(62, "Field", "StudentsDomain");
                columnsBuilder.AddAttribute(63, "Title", (string)_loc["STUDENTS_DOMAIN"]);
                columnsBuilder.CloseComponent();
            }));
            // Stores the rendered grid instance so its current selection can be read later.
            builder.AddComponentReferenceCapture(64, grid => _institutionGridRef = (TelerikGrid<InstitutionModel>)grid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Awaiting the load here fills _data before the grid first renders with data; Blazor
        /// re-renders when this task completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        /// <summary>
        /// Opens the form for the given id and calls StateHasChanged so the swap is rendered at
        /// once.
        /// </summary>
        void HandleEditItemCallback(int id)
        {
            _selectedId = id;
            _showDetailForm = true;

            this.StateHasChanged();
        }

        /// <summary>
        /// Invoked by InstitutionDetails through OnFormClosing; the reload means edits made in the
        /// form appear when the grid returns.
        /// </summary>
        async Task HandleDetailFormClosing()
        {
            _showDetailForm = false;
            await RefreshList();
        }

        /// <summary>
        /// A 0 id is what the form receives for a new institution; the re-render comes from the
        /// EventCallback that called this.
        /// </summary>
        void HandleAddNewClick()
        {
            _selectedId = 0;
            _showDetailForm = true;
        }

        async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        /// <summary>
        /// Replaces _data with a new list rather than changing it in place, so the grid sees a new
        /// Data value. For example, names "Beta", "Alpha" come back as "Alpha", "Beta".
        /// </summary>
        async Task RefreshList()
        {
            var list = await _service.GetListAsync();
            this._data = list.OrderBy(o => o.Name).ToList();
        }

        void HandleTileViewClick()
        {
        }



        async Task HandleCopyClick()
        {

            // Selection mode is Single, so at most one item is selected; with none selected the
            // click does nothing.
            if (_institutionGridRef.SelectedItems.Count() > 0) {
                var item = _institutionGridRef.SelectedItems.First();

              
                _selectedId = item.Id;
             
                
                // Status 200 or 201 counts as success and triggers a reload so the copy shows in
                // the grid; any other status reads the response body as the error message.
                var result = await _service.Copy(_selectedId);
                if (result.StatusCode == System.Net.HttpStatusCode.OK || result.StatusCode == System.Net.HttpStatusCode.Created)
                {
                    await RefreshList();

                }
                else
                {
                    var msg = await result.Content.ReadAsStringAsync();
                    notifier.ShowError("Snapshot creation Failed", $"{msg}");


                }
            
            }


        }

        /// <summary>
        /// Any row click enables copy; the grid keeps track of which row is selected.
        /// </summary>
        void HandleRowClick()
        {
            _copyBtnEnabled = true;

        }
        /// <summary>
        /// Opens the detail form for the clicked row's institution without changing the grid
        /// selection.
        /// </summary>
        void HandleNameClick(InstitutionModel item)
        {

          
            _selectedId = item.Id;

            _showDetailForm = true;
          
           
        }


    }
}
