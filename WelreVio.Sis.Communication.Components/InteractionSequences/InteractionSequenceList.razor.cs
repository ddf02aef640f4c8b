/*
 * Renders a Telerik grid of interaction sequences inside a card, building the markup by hand with
 * RenderTreeBuilder. On initialization it reads the selected institution from a JavaScript session
 * setting, then loads the list from the service into _data, which the grid binds to. Clicking a
 * row enables the Copy button. Copy sends the grid's selected item to the service and reloads the
 * list on success, or shows the response body through the cascaded notifier. Name links and Add
 * New navigate to an edit route built from the institution id, and read-only mode hides both Add
 * New and Copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Communication.Components.InteractionSequences
{
    public class InteractionSequenceList : ComponentBase
    {
        /// <summary>
        /// Supplied by an ancestor component; used only in HandleCopyClick to report a failed copy.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        #region Services and Injections

        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        IInteractionSequencesService _service { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Starts empty so the grid can render before loading finishes; RefreshList replaces the
        /// whole list rather than changing it in place.
        /// </summary>
        private List<InteractionSequenceListModel> _data { get; set; } = new List<InteractionSequenceListModel>();

        /// <summary>
        /// Set by the reference capture in BuildGrid, so it is only available after the first
        /// render; HandleCopyClick reads its SelectedItems.
        /// </summary>
        TelerikGrid<InteractionSequenceListModel> _sequencesGridRef { get; set; }

        /// <summary>
        /// Cascaded from an ancestor; when true, the toolbar omits the Add New and Copy buttons but
        /// keeps Excel export.
        /// </summary>
        [CascadingParameter] 
        bool isReadonly { get; set; }

        #endregion
        
        /// <summary>
        /// Parsed from the session setting in OnInitializedAsync and used only to build navigation
        /// routes.
        /// </summary>
        private int _institutionId { get; set; }
        /// <summary>
        /// Holds the id of the item most recently sent to CopyAsync.
        /// </summary>
        private int _selectedId { get; set; }

        /// <summary>
        /// False until the first row click, and nothing in this class sets it back to false.
        /// </summary>
        private bool _copyBtnEnabled { get; set; } 

        #region Layout

        /// <summary>
        /// Each call site uses a fixed sequence number so the renderer can match frames between
        /// renders; the nested builders continue the numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardBody>(4);
                cardBuilder.AddAttribute(5, "ChildContent", (RenderFragment)BuildGrid);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<InteractionSequenceListModel>>(6);
            // The grid receives the current _data reference, so a list assigned by RefreshList
            // reaches it on the render that follows the event handler.
            builder.AddComponentParameter(7, "Data", _data);
            builder.AddComponentParameter(8, "Pageable", true);
            builder.AddComponentParameter(9, "Sortable", true);
            builder.AddComponentParameter(10, "Resizable", true);
            builder.AddComponentParameter(11, "Reorderable", true);
            builder.AddComponentParameter(12, "PageSize", 20);
            // Routing the click through an EventCallback makes the component re-render afterwards,
            // which is what shows the Copy button's new Enabled state.
            builder.AddComponentParameter(13, "OnRowClick", EventCallback.Factory.Create<GridRowClickEventArgs>(this, HandleRowClick));
            builder.AddComponentParameter(14, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(15, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(16, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(17);
                exportBuilder.AddComponentParameter(18, "FileName", "interaction-sequences-export");
                // AllPages exports every record, not just the 20 shown on the current page.
                exportBuilder.AddComponentParameter(19, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(20, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            // The numbers jump from 20 to 43 because 21–42 are used inside BuildToolBar.
            builder.AddComponentParameter(43, "NoDataTemplate", (RenderFragment)(noDataBuilder =>
            {
                noDataBuilder.AddContent(44, _loc["NO_SEQUENCES_INFORMATION"]);
            }));
            builder.AddComponentParameter(45, "GridColumns", (RenderFragment)BuildColumns);
            builder.AddComponentReferenceCapture(67, gridRef => _sequencesGridRef = (TelerikGrid<InteractionSequenceListModel>)gridRef);
            builder.CloseComponent();
        }

        private void BuildToolBar(RenderTreeBuilder builder)
        {
            // In read-only mode only the spacer and the export button are rendered.
            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(21);
                builder.AddComponentParameter(22, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(23, "Icon", FontIcon.Plus);
                builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
                builder.AddAttribute(25, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(26, _loc["ADD_NEW"]);
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(27, "\n                        ");
                builder.OpenComponent<TelerikButton>(28);
                builder.AddComponentParameter(29, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(30, "Icon", FontIcon.Plus);
                builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCopyClick));
                builder.AddComponentParameter(32, "Enabled", _copyBtnEnabled);
                builder.AddAttribute(33, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(34, _loc["COPY"]);
                }));
                builder.CloseComponent();
            }
            // The spacer pushes the export button to the right edge of the toolbar.
            builder.AddMarkupContent(35, "<span class=\"k-toolbar-spacer\"></span>\n                    ");
            builder.OpenComponent<GridCommandButton>(36);
            // The "ExcelExport" command runs the export configured by the GridExcelExport block in
            // BuildGrid.
            builder.AddComponentParameter(37, "Command", "ExcelExport");
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenElement(39, "i");
                iconBuilder.AddAttribute(40, "title", _loc["EXPORT_TO_EXCEL"]);
                iconBuilder.AddAttribute(41, "style", "color: green;");
                iconBuilder.AddAttribute(42, "class", "far fa-file-excel");
                iconBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(46);
            builder.AddComponentParameter(47, "Field", "Name");
            builder.AddComponentParameter(48, "Title", (string)_loc["NAME"]);
            builder.AddAttribute(49, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                // The template receives each row as object, so it is cast back to the model.
                var item = context as InteractionSequenceListModel;
                cellBuilder.OpenElement(50, "button");
                cellBuilder.AddAttribute(51, "style", "white-space: nowrap;");
                cellBuilder.AddAttribute(52, "class", "btn-link");
                // The lambda captures this row's item, so each name button opens its own sequence.
                cellBuilder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
                cellBuilder.AddContent(54, item.Name);
                cellBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(55, "\n                    ");
            builder.OpenComponent<GridColumn>(56);
            builder.AddComponentParameter(57, "Field", "Code");
            builder.AddComponentParameter(58, "Title", (string)_loc["CODE"]);
            builder.CloseComponent();
            builder.AddMarkupContent(59, "\n                    ");
            builder.OpenComponent<GridColumn>(60);
            builder.AddComponentParameter(61, "Field", "ApplicantCount");
            builder.AddComponentParameter(62, "Title", (string)_loc["APPLICANT_COUNT"]);
            builder.CloseComponent();
            builder.AddMarkupContent(63, "\n                    ");
            builder.OpenComponent<GridColumn>(64);
            builder.AddComponentParameter(65, "Field", "IsActive");
            builder.AddComponentParameter(66, "Title", (string)_loc["ENABLED"]);
            builder.CloseComponent();
        }

        #endregion

        /// <summary>
        /// On Page Load
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            // The page must define the JavaScript function getUserSessionSetting. int.Parse throws
            // on null or non-numeric text, and that exception would fail initialization before the
            // list loads.
            var institution = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
            _institutionId = int.Parse(institution);
            await RefreshList();
        }

        #region Functions
        /// <summary>
        /// Loads the full list; the call is not filtered by the institution id.
        /// </summary>
        private async Task RefreshList()
        {
            _data = await _service.GetListAsync();
        }
        
        /// <summary>
        /// Does not check what is selected; HandleCopyClick checks that when the button is pressed.
        /// </summary>
        private void HandleRowClick()
        {
            _copyBtnEnabled = true;
        }

        private async Task HandleCopyClick()
        {
            // With nothing selected, the click does nothing.
            if (_sequencesGridRef.SelectedItems.Count() > 0)
            {
                // Single selection mode allows at most one selected item, so First is the one the
                // user picked.
                var selectedItem = _sequencesGridRef.SelectedItems.First();
                _selectedId = selectedItem.Id;
                var result = await _service.CopyAsync(_selectedId);

                // Both 200 and 201 count as success; any other status goes to the error branch.
                if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
                {
                    await RefreshList();
                }
                else
                {
                    // The response body is shown as the error detail.
                    string message = await result.Content.ReadAsStringAsync();

                    notifier.ShowError("Copy Failed", message);
                }
            }
        }

        private void HandleNameClick(InteractionSequenceListModel item)
        {
            // For example, institution 5 and item 12 give
            // /settings/config/5/communication/interactionsequences/12.
            _navigationManager.NavigateTo($"/settings/config/{_institutionId}/communication/interactionsequences/{item.Id}");
        }

        private void HandleAddNewClick()
        {
            // Id 0 in the same route opens the editor for a new sequence.
            _navigationManager.NavigateTo($"/settings/config/{_institutionId}/communication/interactionsequences/0");
        }
        #endregion
    }
}
