/*
 * Loads the error-correction rows of one SSCR process by Id from the injected service and shows
 * them in a sortable, filterable, pageable Telerik grid whose markup is built in code rather than
 * in a Razor template. Each row expands into a nested grid of its error codes. The pencil button
 * stores the clicked row in _selectedItem and shows a side drawer hosting
 * SSCRErrorCorrectionDetails. When that component reports an update through its callback, the row
 * is flagged as updated, the drawer is reset and the grid rebinds. _data, _selectedItem,
 * showStudentData and the captured _gridRef are shared by these paths, and _gridRef exists only
 * after the first render.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    /// <summary>
    /// All markup comes from BuildRenderTree and its Render helpers, so layout changes belong in
    /// those methods rather than in a template.
    /// </summary>
    public class SSCRErrorCorrectionGrid : ComponentBase
    {
        /// <summary>
        /// Styles for the drawer: fixed to the right edge at half the page width, full height,
        /// scrolling on its own, and stacked above other content with z-index 100.
        /// </summary>
        private const string DrawerStyles = "<style>\n    .drawer-pane-student {\n        background-color: #fff;\n        transition: transform 0.3s;\n        box-shadow: -5px 0 5px rgba(0, 0, 0, 0.2);\n        overflow: hidden;\n        position: fixed;\n        top: 0px;\n        z-index: 100;\n        overflow-y: auto;\n        right: 0;\n        min-height: 100%; /* Ensure at least 100% height */\n        height: 100%; /* Allow the height to adjust based on content */\n        padding-top: 50px;\n        padding-bottom: 10px;\n        width: 50%;\n    }\n\n    .drawer-header-student {\n        font-size: 30px;\n        font-weight: bold;\n        padding: 10px;\n        background: linear-gradient(to right, #3A3B70, #6A5ACD);\n        color: white;\n        border-bottom: 2px solid #0073e6;\n        margin-bottom: 20px;\n        width: 100%;\n        height: 100px;\n    }\n\n    .display-centered {\n        display: flex;\n        justify-content: center;\n        align-content: center;\n    }\n\n</style>";

        /// <summary>
        /// Process identifier used both for the service query in RefreshData and as the id passed
        /// to the details component in the drawer.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        [Inject]
        private ISSCRProcessesService _service { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Stays null until the first RefreshData completes. The grid binds to this list, and
        /// ExpandAll reuses the same list as the set of expanded rows.
        /// </summary>
        public List<SSCRErrorCorrectionModel> _data { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Starts at 15, the first entry of _gridPageSizes. PageSizeChanged writes the user's
        /// choice back here so later re-renders keep it instead of resetting the pager.
        /// </summary>
        private int _pageSize { get; set; } = 15;

        /// <summary>
        /// Builds a new list on every read; these four values are the sizes the pager offers in
        /// RenderGridSettings.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>
                {
                    15,
                    30,
                    50,
                    100
                };

            }
        }
        /// <summary>
        /// This stays null until the reference capture assigns the rendered grid, so the first
        /// RefreshData, which runs from OnInitializedAsync before that, skips the Rebind call.
        /// </summary>
        private TelerikGrid<SSCRErrorCorrectionModel> _gridRef { get; set; }

        /// <summary>
        /// Starts as an empty model rather than null because RenderStudentDrawer reads RecordType
        /// and NewDataModel on every render, even while no row has been chosen.
        /// </summary>
        public SSCRErrorCorrectionModel _selectedItem { get; set; } = new SSCRErrorCorrectionModel();
        /// <summary>
        /// Controls only the drawer's CSS display value; the drawer markup is always rendered, so
        /// the details component stays in the tree between openings.
        /// </summary>
        public bool showStudentData { get; set; }

        /// <summary>
        /// Renders a full-width grid container sized to the viewport minus 15rem, then the drawer
        /// as a sibling, then the style block. Every grid section is supplied as a RenderFragment
        /// delegate that points to one of the helper methods below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width: 100%; height: calc(100vh - 15rem);");
            builder.OpenComponent<TelerikGrid<SSCRErrorCorrectionModel>>(2);
            builder.AddAttribute(3, "Data", _data);
            builder.AddAttribute(4, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(5, "Pageable", true);
            builder.AddAttribute(6, "Sortable", true);
            builder.AddAttribute(7, "Resizable", true);
            builder.AddAttribute(8, "Reorderable", true);
            builder.AddAttribute(9, "Height", "100%");
            builder.AddAttribute(10, "Width", "100%");
            builder.AddAttribute(11, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(12, "Navigable", true);
            builder.AddAttribute(13, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(14, "PageSize", _pageSize);
            // Pairs with the PageSize attribute as a manual two-way binding; without the callback
            // the grid would go back to _pageSize on the next render.
            builder.AddAttribute(15, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => { _pageSize = value; }));
            builder.AddAttribute(16, "GridExport", new RenderFragment(RenderGridExport));
            builder.AddAttribute(17, "GridSettings", new RenderFragment(RenderGridSettings));
            builder.AddAttribute(18, "GridToolBarTemplate", new RenderFragment(RenderToolBar));
            builder.AddAttribute(19, "GridColumns", new RenderFragment(RenderColumns));
            // For each expanded row the grid calls this fragment with that row's model, and
            // RenderErrorCodes builds a nested grid of its errors.
            builder.AddAttribute(20, "DetailTemplate", new RenderFragment<SSCRErrorCorrectionModel>(item => detailBuilder => RenderErrorCodes(detailBuilder, item)));
            // Stores the grid instance after it renders; Rebind, GetState and SetStateAsync are
            // all called on this reference.
            builder.AddComponentReferenceCapture(21, reference => _gridRef = (TelerikGrid<SSCRErrorCorrectionModel>)reference);
            builder.CloseComponent();
            builder.CloseElement();

            // The drawer is rendered outside the grid's div, so its fixed positioning does not
            // depend on the grid container.
            RenderStudentDrawer(builder);

            builder.AddMarkupContent(100, DrawerStyles);
        }

        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            // AllPages makes the Excel export include every row of _data, not only the page
            // currently shown.
            builder.AddAttribute(1, "FileName", "studentfirst-SSCR-error-correction-report-export");
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddAttribute(1, "InputType", PagerInputType.Input);
            builder.AddAttribute(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // The spacer pushes the buttons, search box and refresh command that follow to the far
            // end of the toolbar.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<TelerikButton>(1);
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CollapseAll));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["COLLAPSE_ALL"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(4);
            builder.AddAttribute(5, "ThemeColor", "primary");
            builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExpandAll));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["EXPAND_ALL"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(8);
            // The search box filters only after typing has paused for 200 milliseconds, so each
            // keystroke does not trigger its own filter pass.
            builder.AddAttribute(9, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(10);
            builder.AddAttribute(11, "Title", _loc["REFRESH"].Value);
            // Reloads the rows with the same RefreshData used at startup; by now _gridRef is set,
            // so the grid rebinds to the new list.
            builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshData));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCommandColumn>(0);
            builder.AddAttribute(1, "Width", "50px");
            builder.AddAttribute(2, "Title", _loc["EDIT"].Value);
            // Each row gets a pencil button that passes the row to HandleEditItemGrid through
            // GridCommandEventArgs.Item.
            builder.AddAttribute(3, "ChildContent", new RenderFragment<object>(context => commandBuilder =>
            {
                commandBuilder.OpenComponent<GridCommandButton>(0);
                commandBuilder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleEditItemGrid));
                commandBuilder.AddAttribute(2, "Icon", (object)FontIcon.Pencil);
                commandBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            builder.AddAttribute(5, "Width", "50px");
            builder.AddAttribute(6, "Field", "IsDataUpdated");
            builder.AddAttribute(7, "Title", _loc["HAS_DATA_BEEN_UPDATED"].Value);
            // The template receives the row as object and casts it to the model, so
            // RenderUpdatedIcon can choose the icon from IsDataUpdated.
            builder.AddAttribute(8, "Template", new RenderFragment<object>(errorCorrection => iconBuilder => RenderUpdatedIcon(iconBuilder, errorCorrection as SSCRErrorCorrectionModel)));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(9);
            builder.AddAttribute(10, "Width", "100px");
            builder.AddAttribute(11, "Field", "RecordType");
            builder.AddAttribute(12, "Title", _loc["RECORD_TYPE"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(13);
            builder.AddAttribute(14, "Width", "250px");
            builder.AddAttribute(15, "Field", "StudentCurrentSSN");
            builder.AddAttribute(16, "Title", _loc["SSN"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(17);
            builder.AddAttribute(18, "Width", "50px");
            builder.AddAttribute(19, "Field", "BundleRejectedFlag");
            builder.AddAttribute(20, "Title", _loc["BUNDLE_REJECT_FLAG"].Value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws a green check titled with the localized TRUE text when the row has been updated,
        /// and a red cross titled FALSE otherwise. The two branches use separate sequence numbers
        /// so the diff can tell the two elements apart.
        /// </summary>
        private void RenderUpdatedIcon(RenderTreeBuilder builder, SSCRErrorCorrectionModel errorCorrection)
        {
            if (errorCorrection.IsDataUpdated)
            {
                builder.OpenElement(0, "i");
                builder.AddAttribute(1, "style", "color: darkgreen;");
                builder.AddAttribute(2, "title", _loc["TRUE"].Value);
                builder.AddAttribute(3, "class", "fas fa-2x fa-check-circle");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(4, "i");
                builder.AddAttribute(5, "style", "color: red;");
                builder.AddAttribute(6, "title", _loc["FALSE"].Value);
                builder.AddAttribute(7, "class", "fas fa-2x fa-times-circle");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Builds the detail grid for one row from its ListOfErrorsModel, showing each error's
        /// code, field name and message. Paging is turned off for this nested grid.
        /// </summary>
        private void RenderErrorCodes(RenderTreeBuilder builder, SSCRErrorCorrectionModel item)
        {
            builder.OpenComponent<TelerikGrid<SSCRErrorCodeModel>>(0);
            builder.AddAttribute(1, "Data", item.ListOfErrorsModel);
            builder.AddAttribute(2, "Pageable", false);
            builder.AddAttribute(3, "PageSize", 5);
            builder.AddAttribute(4, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(0);
                columns.AddAttribute(1, "Width", "20px");
                columns.AddAttribute(2, "Field", "Code");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(3);
                columns.AddAttribute(4, "Width", "100px");
                columns.AddAttribute(5, "Field", "FieldName");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(6);
                columns.AddAttribute(7, "Width", "200px");
                columns.AddAttribute(8, "Field", "ErrorMessage");
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the drawer: a header with the selected row's localized record type and SSN plus a
        /// close button, the details component bound to _selectedItem, and a second close button at
        /// the bottom.
        /// </summary>
        private void RenderStudentDrawer(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "drawer-pane-student");
            // Only the display style changes between open and closed, so the elements below are
            // rebuilt on each render with whatever _selectedItem holds.
            builder.AddAttribute(2, "style", "display: " + (showStudentData ? "block" : "none"));

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "drawer-header-student");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "display-centered mt-2");
            builder.OpenElement(7, "h2");
            builder.AddContent(8, _loc[_selectedItem.RecordType ?? ""].Value);
            builder.CloseElement();
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "style", "margin-left:10px;");
            builder.AddAttribute(11, "class", "btn btn-light btn-sm float-right");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSelectedItem));
            builder.AddContent(13, "X");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "display-centered");
            builder.OpenElement(16, "h2");
            builder.AddContent(17, _loc["SSN"].Value);
            builder.AddContent(18, " : ");
            builder.AddContent(19, _loc[_selectedItem.NewDataModel?.StudentCurrentSSN ?? ""].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "p-2 mt-2");
            // The details component receives the process Id and the selected row, and reports
            // saved changes back through UpdateSSCRErrorCorrectionGrid.
            builder.OpenComponent<SSCRErrorCorrectionDetails>(22);
            builder.AddAttribute(23, "id", Id);
            builder.AddAttribute(24, "_entity", _selectedItem);
            builder.AddAttribute(25, "UpdateSSCRErrorCorrectionGrid", EventCallback.Factory.Create<SSCRErrorCorrectionModel>(this, HandleUpdateDataFromGrid));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "style", "margin-left:10px");
            builder.AddAttribute(28, "class", "mb-2");
            builder.OpenComponent<TelerikButton>(29);
            builder.AddAttribute(30, "Class", "btn btn-light btn-sm float-left");
            builder.AddAttribute(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSelectedItem));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLOSE"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Runs the first load before the grid is rendered, so _gridRef is still null and
        /// RefreshData skips Rebind.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshData();
        }

        /// <summary>
        /// Replaces _data with the service result, asks an existing grid to rebind to the new list,
        /// then requests a re-render so the Data parameter is passed again.
        /// </summary>
        public async Task RefreshData()
        {
            _data = await _service.GetErrorCorrectionsByProcessIdAsync(Id);
            _gridRef?.Rebind();
            this.StateHasChanged();
        }
        /// <summary>
        /// Opens the drawer for the clicked row: the row becomes _selectedItem and the re-render
        /// shows the drawer and passes the row to the details component.
        /// </summary>
        private void HandleEditItemGrid(GridCommandEventArgs args)
        {
            _selectedItem = args.Item as SSCRErrorCorrectionModel;
            showStudentData = true;
            StateHasChanged();
        }

        /// <summary>
        /// Closes the drawer and replaces _selectedItem with a fresh empty model, keeping the
        /// drawer header's property reads valid for later renders.
        /// </summary>
        private void CloseSelectedItem()
        {
            _selectedItem = new SSCRErrorCorrectionModel();
            showStudentData = false;
            StateHasChanged();
        }

        /// <summary>
        /// Callback from the details component after an update: it flags the passed model as
        /// updated, closes the drawer, re-renders and rebinds the grid so the updated-icon column
        /// reads the flag again.
        /// </summary>
        public void HandleUpdateDataFromGrid(SSCRErrorCorrectionModel newData)
        {
            _data.FirstOrDefault(x => x.Id == newData.Id);
            newData.IsDataUpdated = true;
            CloseSelectedItem();
            StateHasChanged();
            _gridRef.Rebind();
        }

        /// <summary>
        /// Expands every row by putting all of _data into the grid state's ExpandedItems. Rows on
        /// other pages are included, so they show expanded when the user pages to them.
        /// </summary>
        private async Task ExpandAll()
        {
            if (_gridRef != null)
            {
                var state = _gridRef.GetState();
                state.ExpandedItems = _data;
                await _gridRef.SetStateAsync(state);
            }
        }
        /// <summary>
        /// Empties the expanded-row list in the current grid state and applies it, which collapses
        /// every detail row. Nothing happens before the grid has rendered and _gridRef is set.
        /// </summary>
        private async Task CollapseAll()
        {
            if (_gridRef != null)
            {
                var state = _gridRef.GetState();
                state.ExpandedItems.Clear();
                await _gridRef.SetStateAsync(state);
            }
        }
    }
}
