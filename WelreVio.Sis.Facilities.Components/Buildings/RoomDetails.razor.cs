/*
 * Renders a room editing panel for a building: a card with a close icon, a form for the room's own
 * fields, and an in-cell editable grid of room features, plus a warning panel that appears only
 * when the server returned messages. On initialization it loads the feature list and then either
 * starts a blank room (RoomId zero) or fetches the room and its features, and finally loads the
 * capacity type and room type lists for the combo boxes. A valid form submit runs SaveItem, which
 * adds or updates the room, applies any id the server returns, and then sends the whole feature
 * list through SaveRoomFeatures. Feature rows live only in _roomFeatures, changed locally by the
 * add, cell update and remove handlers until that save. Errors from either save are parsed by
 * ReadProblemDetails into _serverMessages, and every close action raises OnClosing for the parent.
 */
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using System.Linq;
using WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.Facilities.Components.Buildings
{
    /// <summary>
    /// Builds its markup in code through RenderTreeBuilder. Each sequence number marks a fixed
    /// position in the output so the renderer can diff one render against the next. Numbers must
    /// stay unique and unchanged for each position, and gaps between them are allowed.
    /// </summary>
    public class RoomDetails : ComponentBase
    {
        /// <summary>
        /// Raised by every close action: the header icon, the extra Close button in read-only mode,
        /// and the cancel event of the form buttons. If the parent binds nothing, invoking it does
        /// nothing.
        /// </summary>
        [Parameter]
        public EventCallback OnClosing { set; get; }

        /// <summary>
        /// When true, the fieldset is disabled, an extra Close button appears, and the Add feature
        /// button and the delete column are left out of the grid.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { set; get; }

        /// <summary>
        /// Becomes BuildingId on a new room and is passed with RoomId to every room and feature
        /// call on the buildings service.
        /// </summary>
        [Parameter]
        public int BuildingId { get; set; }

        /// <summary>
        /// Zero means a new room. SaveItem overwrites it with the id parsed from a successful save
        /// response, so the feature save and the reload that follow address the saved room.
        /// </summary>
        [Parameter]
        public int RoomId { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IUserProfileService _userProfileService { get; set; }
        [Inject]
        private ICapacityTypesService _capacityTypeService { get; set; }
        [Inject]
        private IRoomTypesService _roomTypeService { get; set; }
        [Inject]
        private IFeaturesService _featureService { get; set; }
        [Inject]
        private IBuildingsService _buildingService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }


	    /// <summary>
	    /// Cleared at the start of each SaveItem and filled from the error bodies of the room save
	    /// or the feature save. The warning card renders only while this list is not empty.
	    /// </summary>
	    private List<string> _serverMessages { get; set; } = new List<string>();
        
        /// <summary>
        /// The form model. It is replaced in OnInitializedAsync, and its Id decides whether
        /// SaveItem updates or adds.
        /// </summary>
        private RoomEditModel _entity { get; set; } = new RoomEditModel();
        private List<FeatureModel> _featuresData { get; set; } = new List<FeatureModel>();
        private List<CapacityTypeModel> _capacityTypesData { get; set; } = new List<CapacityTypeModel>();
        private List<RoomTypeModel> _roomTypesData { get; set; } = new List<RoomTypeModel>();
        /// <summary>
        /// Rows shown in the features grid. Rows added on the client carry negative ids from
        /// _nextFeatureId, so they can be matched by Id in the update and remove handlers before
        /// any save.
        /// </summary>
        private List<RoomFeatureModel> _roomFeatures { get; set; } = new List<RoomFeatureModel>();

        /// <summary>
        /// Source of temporary ids for new feature rows. Each add takes the current value and then
        /// increments it, so rows get -100, -99, -98 and so on.
        /// </summary>
        private int _nextFeatureId = -100;

        /// <summary>
        /// Replaced by the reference capture when the form renders.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Receives the success and error toasts from SaveItem and SaveRoomFeatures.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }


        /// <summary>
        /// Lays out a heading, the main card, and a warning container. The container div is always
        /// present, and the messages card inside it appears only when _serverMessages has entries.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h4");
            builder.AddContent(1, _loc["ROOM"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(2, "\n");
            builder.OpenComponent<TelerikCard>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            // The jump in sequence numbers after the card leaves room for the numbers that the
            // card's nested fragments use (5 to 169), so every position in the component has its
            // own number.
            builder.AddMarkupContent(170, "\n\n");
            builder.OpenElement(171, "div");
            builder.AddAttribute(172, "class", "p-4 warning");
            // Checked on each render, so messages added by a save show up on the render after the
            // save's handler completes.
            if (_serverMessages.Any())
            {
                builder.OpenComponent<TelerikCard>(173);
                builder.AddAttribute(174, "ChildContent", (RenderFragment)RenderServerMessages);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        private void RenderCardContent(RenderTreeBuilder cardBuilder)
        {
            cardBuilder.OpenComponent<CardHeader>(5);
            cardBuilder.AddAttribute(6, "ChildContent", (RenderFragment)RenderCardHeader);
            cardBuilder.CloseComponent();
            cardBuilder.AddMarkupContent(15, "\n    ");
            cardBuilder.OpenComponent<CardBody>(16);
            cardBuilder.AddAttribute(17, "ChildContent", (RenderFragment)RenderCardBody);
            cardBuilder.CloseComponent();
        }

        private void RenderCardHeader(RenderTreeBuilder headerBuilder)
        {
            headerBuilder.OpenElement(7, "span");
            headerBuilder.AddAttribute(8, "title", "Close");
            // Clicking the close icon calls OnClear, which only raises OnClosing. Nothing is
            // saved.
            headerBuilder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            headerBuilder.AddAttribute(10, "style", "float: right; cursor: pointer;");
            headerBuilder.AddMarkupContent(11, "<i class=\"fal fa-2x fa-window-close\"></i>");
            headerBuilder.CloseElement();
            headerBuilder.AddMarkupContent(12, "\n        ");
            headerBuilder.OpenElement(13, "span");
            // Shows the name from the loaded model. For a new room it shows whatever default Name
            // RoomEditModel has.
            headerBuilder.AddContent(14, _entity.Name);
            headerBuilder.CloseElement();
        }

        private void RenderCardBody(RenderTreeBuilder bodyBuilder)
        {
            bodyBuilder.OpenComponent<TelerikTabStrip>(18);
            bodyBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(tabStripBuilder =>
            {
                tabStripBuilder.OpenComponent<TabStripTab>(20);
                tabStripBuilder.AddComponentParameter(21, "Title", _loc["ROOM"].Value);
                tabStripBuilder.AddAttribute(22, "ChildContent", (RenderFragment)RenderRoomTab);
                tabStripBuilder.CloseComponent();
            }));
            bodyBuilder.CloseComponent();
        }

        private void RenderRoomTab(RenderTreeBuilder tabBuilder)
        {
            tabBuilder.OpenElement(23, "fieldset");
            // Disabling the fieldset makes the browser disable every input inside it. The grid
            // toolbar and columns check isReadonly separately to hide the add and delete controls.
            tabBuilder.AddAttribute(24, "disabled", isReadonly);
            tabBuilder.OpenComponent<TelerikForm>(25);
            tabBuilder.AddComponentParameter(26, "Model", (object)_entity);
            // The form invokes SaveItem only after DataAnnotationsValidator finds no errors.
            // Server-side validation errors come back through _serverMessages instead.
            tabBuilder.AddComponentParameter(27, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            tabBuilder.AddAttribute(28, "FormValidation", (RenderFragment)(validationBuilder =>
            {
                validationBuilder.OpenComponent<DataAnnotationsValidator>(29);
                validationBuilder.CloseComponent();
                validationBuilder.AddMarkupContent(30, "\n                            ");
                validationBuilder.OpenComponent<TelerikValidationSummary>(31);
                validationBuilder.CloseComponent();
            }));
            tabBuilder.AddAttribute(32, "FormItems", (RenderFragment)RenderFormItems);
            // The form buttons use sequence 157 because 33 to 156 belong to the form items
            // fragment.
            tabBuilder.AddAttribute(157, "FormButtons", (RenderFragment)RenderFormButtons);
            // Stores the TelerikForm instance each time the form renders, replacing the
            // placeholder created with the field.
            tabBuilder.AddComponentReferenceCapture(161, value => _form = (TelerikForm)value);
            tabBuilder.CloseComponent();
            tabBuilder.CloseElement();
            // The read-only branch adds a separate Close button below the form, because the
            // disabled fieldset also disables the buttons inside the form.
            if (isReadonly)
            {
                tabBuilder.OpenElement(162, "div");
                tabBuilder.AddAttribute(163, "class", "pt-2");
                tabBuilder.OpenComponent<TelerikButton>(164);
                tabBuilder.AddComponentParameter(165, "ButtonType", ButtonType.Button);
                tabBuilder.AddComponentParameter(166, "Icon", (object)FontIcon.Cancel);
                tabBuilder.AddComponentParameter(167, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                tabBuilder.AddAttribute(168, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(169, _loc["CLOSE"].Value);
                }));
                tabBuilder.CloseComponent();
                tabBuilder.CloseElement();
            }
        }

        private void RenderFormItems(RenderTreeBuilder itemsBuilder)
        {
            itemsBuilder.OpenComponent<FormGroup>(33);
            // The room fields are laid out in two columns with a 20px gap. The features group
            // below spans both columns through ColSpan 2.
            itemsBuilder.AddComponentParameter(34, "Columns", 2);
            itemsBuilder.AddComponentParameter(35, "ColumnSpacing", "20px");
            itemsBuilder.AddComponentParameter(36, "LabelText", _loc["ROOM_NAME"].Value);
            itemsBuilder.AddAttribute(37, "ChildContent", (RenderFragment)RenderRoomFields);
            itemsBuilder.CloseComponent();
            itemsBuilder.AddMarkupContent(93, "\n                            ");
            itemsBuilder.OpenComponent<FormGroup>(94);
            itemsBuilder.AddComponentParameter(95, "LabelText", _loc["ROOM_FEATURES"].Value);
            itemsBuilder.AddAttribute(96, "ChildContent", (RenderFragment)(featuresBuilder =>
            {
                featuresBuilder.OpenComponent<FormItem>(97);
                featuresBuilder.AddComponentParameter(98, "ColSpan", 2);
                featuresBuilder.AddAttribute(99, "Template", (RenderFragment)RenderRoomFeaturesGrid);
                featuresBuilder.CloseComponent();
            }));
            itemsBuilder.CloseComponent();
        }

        private void RenderRoomFields(RenderTreeBuilder fieldsBuilder)
        {
            fieldsBuilder.OpenComponent<FormItem>(38);
            // The Field strings must match RoomEditModel property names, because FormItem binds to
            // the model by that name. The labels add an asterisk after each localized text.
            fieldsBuilder.AddComponentParameter(39, "Field", "Name");
            fieldsBuilder.AddComponentParameter(40, "LabelText", $"{_loc["ROOM_NAME"]}*:");
            fieldsBuilder.CloseComponent();
            fieldsBuilder.AddMarkupContent(41, "\n                                ");
            fieldsBuilder.OpenComponent<FormItem>(42);
            fieldsBuilder.AddComponentParameter(43, "Field", "RoomTypeId");
            fieldsBuilder.AddAttribute(44, "Template", (RenderFragment)(templateBuilder =>
            {
                templateBuilder.OpenElement(45, "label");
                templateBuilder.AddAttribute(46, "for", "roomTypeId");
                templateBuilder.AddAttribute(47, "class", "k-label k-form-label");
                templateBuilder.AddContent(48, $"{_loc["ROOM_TYPE"]}*:");
                templateBuilder.CloseElement();
                templateBuilder.AddMarkupContent(49, "\n                                        ");
                // A template replaces the default editor here, so the room type can be picked from
                // _roomTypesData by Name while Id is stored in RoomTypeId.
                templateBuilder.OpenComponent<TelerikComboBox<RoomTypeModel, int>>(50);
                templateBuilder.AddComponentParameter(51, "Data", _roomTypesData);
                templateBuilder.AddComponentParameter(52, "Id", "roomTypeId");
                templateBuilder.AddComponentParameter(53, "TextField", "Name");
                templateBuilder.AddComponentParameter(54, "ValueField", "Id");
                templateBuilder.AddComponentParameter(55, "Width", "100%");
                templateBuilder.AddComponentParameter(56, "Value", _entity.RoomTypeId);
                // ValueChanged writes the picked id straight into the model. ValueExpression
                // points at the same property so the form's validation can attach messages to it.
                templateBuilder.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { _entity.RoomTypeId = value; }));
                templateBuilder.AddComponentParameter(58, "ValueExpression", (Expression<Func<int>>)(() => _entity.RoomTypeId));
                templateBuilder.CloseComponent();
            }));
            fieldsBuilder.CloseComponent();
            fieldsBuilder.AddMarkupContent(59, "\n                                ");
            fieldsBuilder.OpenComponent<FormItem>(60);
            fieldsBuilder.AddComponentParameter(61, "Field", "Code");
            fieldsBuilder.AddComponentParameter(62, "LabelText", $"{_loc["CODE"]}*:");
            fieldsBuilder.CloseComponent();
            fieldsBuilder.AddMarkupContent(63, "\n\n                                ");
            fieldsBuilder.OpenComponent<FormItem>(64);
            fieldsBuilder.AddComponentParameter(65, "Field", "RoomNumber");
            fieldsBuilder.AddComponentParameter(66, "LabelText", $"{_loc["ROOM_NUMBER"]}*:");
            fieldsBuilder.CloseComponent();
            fieldsBuilder.AddMarkupContent(67, "\n                                ");
            fieldsBuilder.OpenComponent<FormItem>(68);
            fieldsBuilder.AddComponentParameter(69, "Field", "Capacity");
            fieldsBuilder.AddComponentParameter(70, "LabelText", $"{_loc["CAPACITY"]}*:");
            fieldsBuilder.CloseComponent();
            fieldsBuilder.AddMarkupContent(71, "\n                                ");
            fieldsBuilder.OpenComponent<FormItem>(72);
            fieldsBuilder.AddComponentParameter(73, "Field", "CapacityTypeId");
            fieldsBuilder.AddAttribute(74, "Template", (RenderFragment)(templateBuilder =>
            {
                templateBuilder.OpenElement(75, "label");
                templateBuilder.AddAttribute(76, "for", "capacityTypeId");
                templateBuilder.AddAttribute(77, "class", "k-label k-form-label");
                templateBuilder.AddContent(78, $"{_loc["CAPACITY_TYPE"]}*:");
                templateBuilder.CloseElement();
                templateBuilder.AddMarkupContent(79, "\n                                        ");
                // Same pattern as the room type combo: shows Name from _capacityTypesData and
                // stores Id in CapacityTypeId.
                templateBuilder.OpenComponent<TelerikComboBox<CapacityTypeModel, int>>(80);
                templateBuilder.AddComponentParameter(81, "Data", _capacityTypesData);
                templateBuilder.AddComponentParameter(82, "Id", "capacityTypeId");
                templateBuilder.AddComponentParameter(83, "TextField", "Name");
                templateBuilder.AddComponentParameter(84, "ValueField", "Id");
                templateBuilder.AddComponentParameter(85, "Width", "100%");
                templateBuilder.AddComponentParameter(86, "Value", _entity.CapacityTypeId);
                templateBuilder.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { _entity.CapacityTypeId = value; }));
                templateBuilder.AddComponentParameter(88, "ValueExpression", (Expression<Func<int>>)(() => _entity.CapacityTypeId));
                templateBuilder.CloseComponent();
            }));
            fieldsBuilder.CloseComponent();
            fieldsBuilder.AddMarkupContent(89, "\n                                ");
            fieldsBuilder.OpenComponent<FormItem>(90);
            fieldsBuilder.AddComponentParameter(91, "Field", "FloorNumber");
            fieldsBuilder.AddComponentParameter(92, "LabelText", $"{_loc["FLOOR"]}*:");
            fieldsBuilder.CloseComponent();
        }

        /// <summary>
        /// In-cell edit mode sends each finished cell edit to HandleFeatureGridCellEdit through
        /// OnUpdate. Paging, sorting, filtering, resizing and reordering all work on the
        /// _roomFeatures list held in memory.
        /// </summary>
        private void RenderRoomFeaturesGrid(RenderTreeBuilder gridBuilder)
        {
            gridBuilder.OpenComponent<TelerikGrid<RoomFeatureModel>>(100);
            gridBuilder.AddComponentParameter(101, "Data", _roomFeatures);
            gridBuilder.AddComponentParameter(102, "SelectionMode", GridSelectionMode.Single);
            gridBuilder.AddComponentParameter(103, "EditMode", GridEditMode.Incell);
            gridBuilder.AddComponentParameter(104, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleFeatureGridCellEdit));
            gridBuilder.AddComponentParameter(105, "Pageable", true);
            gridBuilder.AddComponentParameter(106, "Sortable", true);
            gridBuilder.AddComponentParameter(107, "Resizable", true);
            gridBuilder.AddComponentParameter(108, "Reorderable", true);
            gridBuilder.AddComponentParameter(109, "FilterMode", GridFilterMode.FilterMenu);
            gridBuilder.AddAttribute(110, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(111);
                exportBuilder.AddComponentParameter(112, "FileName", "room-features-export");
                // AllPages makes the Excel export include every row of _roomFeatures, not only the
                // current page.
                exportBuilder.AddComponentParameter(113, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            gridBuilder.AddAttribute(114, "GridToolBarTemplate", (RenderFragment)RenderFeatureGridToolBar);
            gridBuilder.AddAttribute(129, "GridColumns", (RenderFragment)RenderFeatureGridColumns);
            gridBuilder.CloseComponent();
        }

        private void RenderFeatureGridToolBar(RenderTreeBuilder toolBarBuilder)
        {
            // The add button is hidden when read-only. The Excel export button after the spacer is
            // always shown.
            if (!isReadonly)
            {
                toolBarBuilder.OpenComponent<TelerikButton>(115);
                toolBarBuilder.AddComponentParameter(116, "ButtonType", ButtonType.Button);
                toolBarBuilder.AddComponentParameter(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewRoomFeatureClick));
                toolBarBuilder.AddComponentParameter(118, "Icon", (object)FontIcon.Plus);
                toolBarBuilder.AddAttribute(119, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(120, _loc["ADD_FEATURE"].Value);
                }));
                toolBarBuilder.CloseComponent();
            }
            toolBarBuilder.AddMarkupContent(121, "<span class=\"k-toolbar-spacer\"></span>\n                                                ");
            toolBarBuilder.OpenComponent<GridCommandButton>(122);
            toolBarBuilder.AddComponentParameter(123, "Command", "ExcelExport");
            toolBarBuilder.AddAttribute(124, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenElement(125, "i");
                buttonBuilder.AddAttribute(126, "title", _loc["EXPORT_TO_EXCEL"].Value);
                buttonBuilder.AddAttribute(127, "style", "color: green;");
                buttonBuilder.AddAttribute(128, "class", "far fa-file-excel");
                buttonBuilder.CloseElement();
            }));
            toolBarBuilder.CloseComponent();
        }

        private void RenderFeatureGridColumns(RenderTreeBuilder columnsBuilder)
        {
            columnsBuilder.OpenComponent<GridColumn>(130);
            columnsBuilder.AddComponentParameter(131, "Field", "FeatureName");
            columnsBuilder.AddComponentParameter(132, "Title", _loc["FEATURE_NAME"].Value);
            // The display cell looks up the feature name by FeatureId in _featuresData. A new row
            // has FeatureId 0, so it shows the SELECT_A_FEATURE text unless a feature with Id 0
            // exists.
            columnsBuilder.AddAttribute(133, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                var item = context as RoomFeatureModel;
                var feature = _featuresData.FirstOrDefault(w => w.Id == item.FeatureId);
                cellBuilder.OpenElement(134, "span");
                // The fallback text also covers a FeatureId that is missing from _featuresData,
                // for example a feature whose AppliesTo failed the filter in OnInitializedAsync.
                cellBuilder.AddContent(135, feature?.Name ?? _loc["SELECT_A_FEATURE"].Value);
                cellBuilder.CloseElement();
            }));
            // The editor binds directly to the row's FeatureId. The grid then passes the edited
            // item to OnUpdate, and HandleFeatureGridCellEdit copies the value onto the matching
            // row.
            columnsBuilder.AddAttribute(136, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
            {
                var item = context as RoomFeatureModel;
                editorBuilder.OpenComponent<TelerikComboBox<FeatureModel, int>>(137);
                editorBuilder.AddComponentParameter(138, "Data", _featuresData);
                editorBuilder.AddComponentParameter(139, "Placeholder", _loc["SELECT_A_FEATURE"].Value);
                editorBuilder.AddComponentParameter(140, "Width", "100%");
                editorBuilder.AddComponentParameter(141, "TextField", "Name");
                editorBuilder.AddComponentParameter(142, "ValueField", "Id");
                editorBuilder.AddComponentParameter(143, "Value", item.FeatureId);
                editorBuilder.AddComponentParameter(144, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { item.FeatureId = value; }));
                editorBuilder.AddComponentParameter(145, "ValueExpression", (Expression<Func<int>>)(() => item.FeatureId));
                editorBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(146, "\n                                                ");
            columnsBuilder.OpenComponent<GridColumn>(147);
            columnsBuilder.AddComponentParameter(148, "Field", "Quantity");
            columnsBuilder.AddComponentParameter(149, "Title", _loc["QUANTITY"].Value);
            columnsBuilder.CloseComponent();
            // The delete column exists only when editing is allowed, so read-only users see just
            // the name and quantity columns.
            if (!isReadonly)
            {
                columnsBuilder.OpenComponent<GridColumn>(150);
                columnsBuilder.AddComponentParameter(151, "Width", "50px");
                columnsBuilder.AddAttribute(152, "Template", (RenderFragment<object>)(context => cellBuilder =>
                {
                    var item = context as RoomFeatureModel;
                    // Removal is matched by the row's Id in RemoveRange, which is why negative ids
                    // on unsaved rows must stay distinct.
                    if (item is not null)
                    {
                        cellBuilder.OpenElement(153, "span");
                        cellBuilder.AddAttribute(154, "style", "cursor: pointer;");
                        // Deleting only removes the row from the local list. The change reaches
                        // the server when the room is saved next.
                        cellBuilder.AddAttribute(155, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                        cellBuilder.AddMarkupContent(156, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                        cellBuilder.CloseElement();
                    }
                }));
                columnsBuilder.CloseComponent();
            }
        }

        private void RenderFormButtons(RenderTreeBuilder buttonsBuilder)
        {
            buttonsBuilder.OpenComponent<FormButtonsComponent>(158);
            // FormButtonsComponent receives the read-only flag and reports cancel through
            // OnCancelEvent, which is routed to OnClear like the other close actions.
            buttonsBuilder.AddComponentParameter(159, "isReadonly", isReadonly);
            buttonsBuilder.AddComponentParameter(160, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttonsBuilder.CloseComponent();
        }

        private void RenderServerMessages(RenderTreeBuilder messagesBuilder)
        {
            messagesBuilder.OpenComponent<CardHeader>(175);
            messagesBuilder.AddAttribute(176, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(177, "h6");
                headerBuilder.AddContent(178, _loc["VALIDATION_FAILED"].Value);
                headerBuilder.CloseElement();
            }));
            messagesBuilder.CloseComponent();
            messagesBuilder.AddMarkupContent(179, "\n            ");
            messagesBuilder.OpenComponent<CardBody>(180);
            messagesBuilder.AddAttribute(181, "ChildContent", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(182, "div");
                bodyBuilder.AddAttribute(183, "class", "container");
                bodyBuilder.OpenElement(184, "div");
                bodyBuilder.AddAttribute(185, "class", "row");
                bodyBuilder.AddMarkupContent(186, "<div class=\"col-2\"><i class=\"text-warning fas fa-3x fa-exclamation-circle\"></i></div>\n                        ");
                bodyBuilder.OpenElement(187, "div");
                bodyBuilder.AddAttribute(188, "class", "col-10");
                // Each message gets its own row. Messages are text content, not markup, so any
                // HTML in a server message is shown as text.
                foreach (var message in _serverMessages)
                {
                    bodyBuilder.OpenElement(189, "div");
                    bodyBuilder.AddAttribute(190, "class", "row");
                    bodyBuilder.OpenElement(191, "div");
                    bodyBuilder.AddAttribute(192, "class", "col-12");
                    bodyBuilder.OpenElement(193, "span");
                    bodyBuilder.AddContent(194, message);
                    bodyBuilder.CloseElement();
                    bodyBuilder.CloseElement();
                    bodyBuilder.CloseElement();
                }
                bodyBuilder.CloseElement();
                bodyBuilder.CloseElement();
                bodyBuilder.CloseElement();
            }));
            messagesBuilder.CloseComponent();
        }

        /// <summary>
        /// Raises OnClosing and nothing else. Unsaved edits to the form or the grid are simply left
        /// behind, and the parent decides what happens next.
        /// </summary>
        private async Task OnClear()
        {
            await OnClosing.InvokeAsync();
        }


        protected override async Task OnInitializedAsync()
        {
		    var featureFeatures = await _featureService.GetListAsync();
            // Only features whose AppliesTo is "R" or "A" are offered in the grid. The feature
            // list loads before the room so the name column has data on the first render.
            _featuresData = featureFeatures.Where(w=>w.AppliesTo == "R" || w.AppliesTo == "A").ToList();

            // A new room gets a fresh model that carries only BuildingId, and an empty feature
            // list. An existing room is fetched together with its saved features.
            if (RoomId == 0)
            {
                _entity = new RoomEditModel
                {
                    BuildingId = BuildingId
                };
                _roomFeatures = new List<RoomFeatureModel>();
            }
            else
            {
                _entity = await _buildingService.GetRoomAsync(BuildingId, RoomId);
                _roomFeatures = await _buildingService.GetRoomFeaturesAsync(BuildingId, RoomId);
            }
            // The current type ids are passed as id so the combo boxes can show the room's
            // existing capacity type and room type. For a new room these are the model's default
            // values.
            _capacityTypesData = await _capacityTypeService.GetListAsync(true, id: _entity.CapacityTypeId);
		    _roomTypesData = await _roomTypeService.GetListAsync(true, id: _entity.RoomTypeId);
            
        }

        private async Task SaveItem()
        {
		    // A new list is created before either save, so messages from an earlier attempt
		    // disappear. Messages from the room save and the feature save then collect in this one
		    // list.
		    _serverMessages = new List<string>();
            HttpResponseMessage response;
            // An Id above zero means the room already exists. A new room keeps the model's default
            // Id until a save returns one.
            if (_entity.Id > 0)
            {
                // Copies Id into RoomId before the update call. For example, a room with Id 12 is
                // sent with RoomId 12.
                _entity.RoomId = _entity.Id;
                response = await _buildingService.UpdateRoomAsync(_entity);
            }
            else
            {
                response = await _buildingService.AddRoomAsync(_entity);
            }
            // Only 200 and 201 count as success. Any other status, including other 2xx codes,
            // takes the error branch.
            if(response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                var content = await response.Content.ReadAsStringAsync();
                // The success body is read as a plain integer. For example, a body of "57" sets
                // RoomId and _entity.Id to 57. A body that is not an integer leaves both
                // unchanged.
                var hasNewId = int.TryParse(content,out int id);
                if (hasNewId)
                {
                    RoomId = id;
                    _entity.Id = RoomId;
                }
                notifier.ShowSuccess(_loc["ROOM_SAVED"]);
                // The feature save relies on RoomId, which is why it runs after the room save
                // succeeds and after any new id has been applied.
                // The grid is reloaded only after the features were saved, so rows of a failed
                // feature save stay in the grid for another try.
                var featuresResponse = await SaveRoomFeatures();
                // The grid reloads only when the room response carried an id and the feature save
                // returned 200 or 201. Otherwise the rows stay as the user left them, with their
                // temporary negative ids.
                if (hasNewId && (featuresResponse.StatusCode == System.Net.HttpStatusCode.OK || featuresResponse.StatusCode == System.Net.HttpStatusCode.Created))
                {
                    _roomFeatures = await _buildingService.GetRoomFeaturesAsync(BuildingId, RoomId);
                }
            }
            else
            {
                notifier.ShowError(_loc["ROOM_SAVE_FAILED"]);
                // The body is read even for a failed status because ReadProblemDetails needs the
                // validation details inside it.
                var serializedMessage = await response.Content.ReadAsStringAsync();
                // The error body is expected to be validation problem details. Each entry in
                // Errors maps a field to an array of messages, and all of them are flattened into
                // _serverMessages. If there are no field errors, Detail is shown. If that is
                // missing too, a generic localized message is used. A body that is not valid JSON
                // is treated as having no details.
                var problemDetails = ReadProblemDetails(serializedMessage);
                if (problemDetails?.Errors != null && problemDetails.Errors.Any())
                {
                    foreach (var error in problemDetails.Errors.Select(s => s.Value))
                    {
                        // Each entry's value is an array of messages, and AddRange keeps them in
                        // order. Two fields with three messages in total add three lines to the
                        // panel.
                        _serverMessages.AddRange(error);
                    }
                }
                else
                    _serverMessages.Add(problemDetails?.Detail ?? $"{_loc["A_SERVER_ERROR_HAS_OCCURRED"]}.");
            }
            
        }

        private void HandleAddNewRoomFeatureClick()
        {
            // The post-increment hands out the current value first, so the first new row gets -100
            // and the next gets -99.
            var newId = _nextFeatureId++;
            var newItem = new RoomFeatureModel
            {
                Id = newId,
            };
            // The new row has FeatureId 0 and the default Quantity until the user edits its cells.
            _roomFeatures.Add(newItem);
            // Copying into a new list gives the grid a different Data reference on the next
            // render. It holds the same row objects as before.
            var data = _roomFeatures.ToArray();
            _roomFeatures = data.ToList();
        }
        
        private void HandleFeatureGridCellEdit(GridCommandEventArgs args)
        {
            // args.Item is the edited row handed back by the grid. The matching row in
            // _roomFeatures is found by Id, and only FeatureId and Quantity are copied onto it.
            var item = args.Item as RoomFeatureModel;
            var dataItem = _roomFeatures.FirstOrDefault(w => w.Id == item.Id);
            // If no row has that Id, the edit is dropped and the list stays unchanged.
            if (dataItem is not null)
            {
                dataItem.FeatureId = item.FeatureId;
                dataItem.Quantity = item.Quantity;
            }
        }

        private void RemoveRange(RoomFeatureModel item)
        {
            // Looks up the list's own instance by Id instead of removing the passed object, so the
            // removal still works if the grid passes a copy.
            var itemToRemove = _roomFeatures.FirstOrDefault(w => w.Id == item.Id);
            // If no row matched, itemToRemove is null and List.Remove returns false without
            // changing the list.
            _roomFeatures.Remove(itemToRemove);
            // Replaces the list with a new instance holding the remaining rows, so the grid gets a
            // new Data reference just as after an add.
            var data = _roomFeatures.ToArray();
            _roomFeatures = data.ToList();
        }

        private async Task<HttpResponseMessage> SaveRoomFeatures()
        {
            // Builds the request from FeatureId and Quantity only, so the temporary negative row
            // ids never leave the client. The whole current list is sent, including any row still
            // on FeatureId 0.
            var roomFeatures = new RoomFeaturesModel();
            foreach(var feature in _roomFeatures)
            {
                roomFeatures.RoomFeatures.Add(new RoomFeatureModel
                {
                    FeatureId = feature.FeatureId,
                    Quantity = feature.Quantity
                });
            }
            // Uses the RoomId current after SaveItem. For a newly added room, that is the id
            // parsed from the room response.
            var response = await _buildingService.SaveRoomFeaturesAsync(BuildingId, RoomId, roomFeatures);
            // Success and failure each raise their own toast. A failed feature save comes after
            // the room-saved toast, so a user can see both.
            if(response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["ROOM_FEATURES_SAVED"]);
            }
            else
            {
                notifier.ShowError(_loc["FEATURES_FAILED_TO_SAVE"]);
                // Same parsing as the room save. Messages are appended to the list SaveItem
                // already cleared, next to any from the room save.
                var serializedMessage = await response.Content.ReadAsStringAsync();
                var problemDetails = ReadProblemDetails(serializedMessage);
                if (problemDetails?.Errors != null && problemDetails.Errors.Any())
                {
                    foreach (var error in problemDetails.Errors.Select(s => s.Value))
                    {
                        _serverMessages.AddRange(error);
                    }
                }
                else
                    _serverMessages.Add(problemDetails?.Detail ?? $"{_loc["A_SERVER_ERROR_HAS_OCCURRED"]}.");
            }
            // The response is returned so SaveItem can decide whether to reload the grid from the
            // server.
            return response;
        }

        /// <summary>
        /// Reads an error body as validation problem details; a body that is not valid JSON gives
        /// null, so the caller shows the generic message.
        /// </summary>
        private static ValidationProblemDetails ReadProblemDetails(string serializedMessage)
        {
            try
            {
                // An empty or non-JSON body throws JsonException and is turned into null. A body
                // that is the JSON literal null also gives null, so callers check with ?. before
                // using Errors or Detail.
                return JsonSerializer.Deserialize<ValidationProblemDetails>(serializedMessage);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private async Task ResetRoomFeatures()
        {
            // Reloads the saved features for BuildingId and RoomId, throwing away rows added,
            // edited or removed on the client.
            _roomFeatures = await _buildingService.GetRoomFeaturesAsync(BuildingId, RoomId);
            // Copies the loaded rows into a new list instance, the same way the add and remove
            // handlers replace _roomFeatures.
            var data = _roomFeatures.ToArray();
            _roomFeatures = data.ToList();
        }
        
    }
}
