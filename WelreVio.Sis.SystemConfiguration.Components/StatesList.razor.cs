/*
 * Shows a country picker above an editable grid of that country's states, keeps every change in
 * memory and sends it to ICountriesService only when Save is pressed. Countries load once at
 * start; RefreshList loads the states of the picked country into _items, which the grid shows
 * minus rows flagged IsDelete. In-cell edits are copied back into _items, new rows get negative
 * ids, and deleting a stored row only flags it. SaveHandler sends stored rows as an update and
 * negative-id rows as an add, then reloads the list from the service on success.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    /// <summary>
    /// Component that lists and edits the states of a country.
    /// </summary>
    public class StatesList : ComponentBase
    {

        /// <summary>
        /// Gets or sets the notifier
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Cascaded from the parent; when true the picker and editors are disabled and the add,
        /// delete, save and cancel controls are not rendered at all.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        [Inject] private ICountriesService _countriesService { get; set; } = default!;

        /// <summary>
        /// Full working copy of the states, including rows flagged IsDelete that the grid hides, so
        /// SaveHandler can still send them with the update.
        /// </summary>
        private List<StateModel> _items { get; set; } = new List<StateModel>();

        /// <summary>
        /// Loaded once in OnInitializedAsync and shared by the top picker, the country column's
        /// display template and its editor.
        /// </summary>
        private List<CountryModel> _countriesList = new List<CountryModel>();

        private bool _activeOnly { get; set; } = true;

        private string _inactiveButtonText { get; set; }

        private object _inactiveButtonIcon { get; set; } = FontIcon.Visible;

        private string _saveItem { get; set; } = string.Empty;

        /// <summary>
        /// New unsaved rows get negative ids, counting down from here: the first is -100, the next
        /// -101. A negative id marks a row as not yet stored; RemoveRange and SaveHandler both rely
        /// on this.
        /// </summary>
        private int _nextStateId { get; set; } = -100;

        /// <summary>
        /// Recomputed only in RefreshList, so a page size change through the pager does not change
        /// it until the next reload.
        /// </summary>
        private bool _pageable { get; set; }

        private int _pageSize { get; set; } = 15;

        /// <summary>
        /// Starts at 0, so the first GetStatesListAsync call in OnInitializedAsync receives 0; it
        /// is then set by the picker and passed to every load and save call.
        /// </summary>
        private int _selectedCountryId { get; set; }

        private List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100 };

        /// <summary>
        /// Sequence numbers passed to the builder must stay fixed constants, because Blazor's
        /// diffing matches frames by them; reordering or computing them would make it rebuild or
        /// mismatch parts of the tree.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddAttribute(2, "for", "countryId");
            builder.AddContent(3, _loc["COUNTRY"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(4, "<br>\n");

            builder.OpenComponent<TelerikComboBox<CountryModel, int>>(5);
            builder.AddAttribute(6, "Id", "countryId");
            builder.AddAttribute(7, "Data", _countriesList);
            builder.AddAttribute(8, "ValueField", "Id");
            builder.AddAttribute(9, "TextField", "Name");
            builder.AddAttribute(10, "Enabled", !isReadonly);
            builder.AddAttribute(11, "Width", "25%");
            builder.AddAttribute(12, "OnChange", EventCallback.Factory.Create<object>(this, OnCountryChangeHandler));
            builder.AddAttribute(13, "Value", _selectedCountryId);
            // ValueChanged only stores the id; the reload happens in OnCountryChangeHandler
            // through OnChange.
            builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { _selectedCountryId = value; }));
            builder.AddAttribute(15, "ValueExpression", (Expression<Func<int>>)(() => _selectedCountryId));
            builder.CloseComponent();

            builder.AddMarkupContent(16, "\n<br>\n<br>\n");

            builder.OpenComponent<TelerikGrid<StateModel>>(17);
            // Rows flagged IsDelete stay in _items but are filtered out here, so a deleted stored
            // row disappears from view until a save or reload.
            builder.AddAttribute(18, "Data", _items.Where(x => !x.IsDelete));
            builder.AddAttribute(19, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(20, "Pageable", _pageable);
            builder.AddAttribute(21, "Sortable", true);
            builder.AddAttribute(22, "Resizable", true);
            builder.AddAttribute(23, "Reorderable", true);
            builder.AddAttribute(24, "Width", "100%");
            builder.AddAttribute(25, "Navigable", true);
            builder.AddAttribute(26, "EditMode", GridEditMode.Incell);
            builder.AddAttribute(27, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
            builder.AddAttribute(28, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(29, "PageSize", _pageSize);
            builder.AddAttribute(30, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => { _pageSize = value; }));
            builder.AddAttribute(31, "GridExport", (RenderFragment)BuildGridExport);
            builder.AddAttribute(32, "GridSettings", (RenderFragment)BuildGridSettings);
            builder.AddAttribute(33, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            builder.AddAttribute(34, "GridColumns", (RenderFragment)BuildColumns);
            builder.CloseComponent();

            builder.AddMarkupContent(35, "\n\n\n\n");
            builder.AddMarkupContent(36, "<style>\n    .btn-link {\n        cursor: pointer;\n        color: #0366d6;\n        text-align: left;\n        white-space: nowrap;\n        overflow-x: hidden;\n    }\n</style>");
        }

        private void BuildGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            // AllPages makes the export include every row of the bound data, not just the current
            // page.
            builder.AddAttribute(1, "FileName", "studentfirst-states-export");
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void BuildGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(0);
            builder.AddAttribute(1, "InputType", PagerInputType.Input);
            builder.AddAttribute(2, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void BuildToolBar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
                builder.AddAttribute(2, "Icon", (object)FontIcon.Plus);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_NEW"].Value)));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridCommandButton>(4);
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, InactiveClickHandler));
            builder.AddAttribute(6, "Icon", _inactiveButtonIcon);
            // The label is looked up again with _inactiveButtonText as the key;
            // InactiveClickHandler switches that field between two values.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc[_inactiveButtonText].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n        <span class=\"k-toolbar-spacer\"></span>");

            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(9);
                builder.AddAttribute(10, "ThemeColor", "primary");
                builder.AddAttribute(11, "Icon", (object)FontIcon.Save);
                builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, SaveHandler));
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["SAVE"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(14, "\n            ");

                builder.OpenComponent<GridCommandButton>(15);
                builder.AddAttribute(16, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ClearHandler));
                builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL"].Value)));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridCommandButton>(18);
            builder.AddAttribute(19, "Command", "ExcelExport");
            // This button has no OnClick; the grid runs its built-in Excel export command,
            // configured by BuildGridExport.
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\n        ");

            builder.OpenComponent<GridSearchBox>(22);
            builder.AddAttribute(23, "DebounceDelay", 200);
            builder.CloseComponent();
            builder.AddMarkupContent(24, "\n        ");

            builder.OpenComponent<GridCommandButton>(25);
            builder.AddAttribute(26, "Title", _loc["REFRESH"].Value);
            builder.AddAttribute(27, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Editable", !isReadonly);
            builder.AddAttribute(2, "Field", "Name");
            builder.AddAttribute(3, "Title", _loc["NAME"].Value);
            builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is StateModel state)
                {
                    cell.OpenElement(0, "span");
                    // AddContent writes text, not markup, so an empty name shows the localized
                    // word in literal angle brackets as a placeholder.
                    cell.AddContent(1, !string.IsNullOrEmpty(state.Name) ? state.Name : $"<{_loc["NAME"]}>");
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n\n        ");

            builder.OpenComponent<GridColumn>(6);
            builder.AddAttribute(7, "Editable", !isReadonly);
            builder.AddAttribute(8, "Field", "Code");
            builder.AddAttribute(9, "Title", _loc["CODE"].Value);
            builder.AddAttribute(10, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is StateModel state)
                {
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, !string.IsNullOrEmpty(state.Code) ? state.Code : $"<{_loc["CODE"]}>");
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\n        ");

            builder.OpenComponent<GridColumn>(12);
            builder.AddAttribute(13, "Field", "CountryId");
            builder.AddAttribute(14, "Width", "180px");
            builder.AddAttribute(15, "Title", _loc["COUNTRY"].Value);
            builder.AddAttribute(16, "Template", (RenderFragment<object>)(context => cell =>
            {
                StateModel? state = context as StateModel;
                // Matches the row's CountryId against the loaded countries; when no country
                // matches, the cell renders empty.
                CountryModel? country = _countriesList.FirstOrDefault(x => x.Id == state.CountryId);
                if (country != null)
                {
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, country.Name);
                    cell.CloseElement();
                }
            }));
            builder.AddAttribute(17, "EditorTemplate", (RenderFragment<object>)(context => editor =>
            {
                StateModel? state = context as StateModel;
                editor.OpenComponent<TelerikComboBox<CountryModel, int>>(0);
                editor.AddAttribute(1, "Data", _countriesList);
                editor.AddAttribute(2, "Placeholder", _loc["SELECT_A_COUNTRY"].Value);
                editor.AddAttribute(3, "Width", "100%");
                editor.AddAttribute(4, "TextField", "Name");
                editor.AddAttribute(5, "ValueField", "Id");
                editor.AddAttribute(6, "Enabled", !isReadonly);
                editor.AddAttribute(7, "Value", state.CountryId);
                // Writes the picked id straight onto the row object given to the editor;
                // UpdateDetailItem then copies CountryId from args.Item onto the matching row in
                // _items.
                editor.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { state.CountryId = value; }));
                editor.AddAttribute(9, "ValueExpression", (Expression<Func<int>>)(() => state.CountryId));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            if (!isReadonly)
            {
                builder.OpenComponent<GridColumn>(18);
                builder.AddAttribute(19, "Width", "50px");
                builder.AddAttribute(20, "Template", (RenderFragment<object>)(context => cell =>
                {
                    if (context is StateModel state)
                    {
                        cell.OpenElement(0, "span");
                        cell.AddAttribute(1, "style", "cursor: pointer;");
                        // Each trash icon captures its own row, so RemoveRange receives the state
                        // shown in that row.
                        cell.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(state)));
                        cell.AddMarkupContent(3, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                        cell.CloseElement();
                    }
                }));
                builder.CloseComponent();
            }
        }

        protected override void OnInitialized()
        {
            // Sets the toggle label before the async load, so the first render already has text.
            _inactiveButtonText = _loc["INCLUDE_INACTIVE"];
            return;
        }

        protected override async Task OnInitializedAsync()
        {
            _countriesList  = await _countriesService.GetCountriesListAsync();
            // Must run after the countries load so the country column can resolve names on the
            // first full render.
            await RefreshList();
        }

        private async Task RefreshList()
        {
            _items = await _countriesService.GetStatesListAsync(_selectedCountryId);
            // The pager is turned on only when rows exceed the page size: with a size of 15, 16
            // rows turn it on and exactly 15 leave it off.
            _pageable = _items.Count > _pageSize;
        }

        /// <summary>
        /// Refresh 
        /// </summary>
        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        /// <summary>
        /// Handles the event when the inactive button is clicked.
        /// Toggles the active status, sets the inactive button text and icon,
        /// and refreshes the list.
        /// </summary>
        private async Task InactiveClickHandler()
        {
            // Only the label and icon change besides the reload; RefreshList passes just the
            // country id to the service.
            _activeOnly = !_activeOnly;
            _inactiveButtonText = _activeOnly ? _loc["INCLUDE_INACTIVE"] : _loc["HIDE_INACTIVE"];
            _inactiveButtonIcon = _activeOnly ? FontIcon.Visible : FontIcon.Hidden;
            await RefreshList();
        }

        private void AddNewHandler()
        {
            // Post-decrement: the row takes the current value and the field moves down one, so the
            // first row is -100 and the next -101. The counter is never reset, so ids keep falling
            // across saves.
            int id = _nextStateId--;
            StateModel state = new StateModel
            {
                Id = id,
                CountryId = _selectedCountryId
            };

            _items.Add(state);

            // Replaces _items with a new list object so the grid is handed a different Data
            // reference, not the same list changed in place.
            _items = _items.ToArray().ToList();
        }

        private void RemoveRange(StateModel item)
        {
            // Looks the row up by Id in _items rather than using the passed object directly.
            StateModel? stateToRemove = _items.FirstOrDefault(x => x.Id == item.Id);
            // Negative id means the row was never stored, so it is dropped outright. A stored row
            // is only flagged IsDelete and stays in _items, so SaveHandler sends it with the
            // update call.
            if (stateToRemove.Id < 0)
            {
                _items.Remove(stateToRemove);
                _items = _items.ToArray().ToList();
            }
            else
                stateToRemove.IsDelete = true;
        }

        /// <summary>
        /// Event handler for the OnChange event of the country control.
        /// </summary>
        /// <param name="value">The new value of the country control.</param>
        private async Task OnCountryChangeHandler(object value)
        {
            // A null value from the picker is ignored, leaving the current country and list
            // unchanged.
            if (value != null)
            {
                // Convert.ToInt32 accepts the boxed int or other convertible value the picker
                // raises.
                _selectedCountryId = Convert.ToInt32(value);
                await RefreshList();
            }
        }

        /// <summary>
        /// Event handler that gets called after a command operation is performed.
        /// </summary>
        /// <param name="args">The arguments containing information about the command operation.</param>
        private void UpdateDetailItem(GridCommandEventArgs args)
        {
            // Copies the edited fields onto the row in _items with the same Id, so the list
            // SaveHandler reads holds the edits. If no row has that Id, the edit is not kept.
            StateModel? item = args.Item as StateModel;

            var itemFromList = _items.FirstOrDefault(w => w.Id == item.Id);
            if (itemFromList != null)
            {
                itemFromList.Code = item.Code;
                itemFromList.Name = item.Name;
                itemFromList.CountryId = item.CountryId;
            }
        }

        private async Task SaveHandler()
        {
            // A new HttpResponseMessage reports success, so with no rows to send, or only new
            // rows, the later checks still treat the result as success.
            HttpResponseMessage response = new HttpResponseMessage();

            // Splits by sign of Id: negative ids go to AddStatesAsync, positive ids, including
            // rows flagged IsDelete, go to UpdateStatesAsync. A row with Id 0 is in neither list.
            List<StateModel> newItems = _items.Where( x => x.Id< 0)?.ToList();
            List<StateModel> items = _items.Where(x => x.Id > 0)?.ToList();

            if (items.Count() > 0)
            {
                // For example, rows 5, 7 and -100 send [5, 7] here first, and [-100] to the add
                // call only if this returns success.
                response = await _countriesService.UpdateStatesAsync(items, _selectedCountryId);
            }

            // The add call runs only when the update call, if any, succeeded, so a failed update
            // decides which message is shown.
            if (newItems.Count() > 0 && response.IsSuccessStatusCode)
            {
                response = await _countriesService.AddStatesAsync(newItems, _selectedCountryId);
            }

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["STATES_SAVED"]);
                // Reloading replaces the negative-id rows with the stored rows returned by the
                // service and clears rows that were flagged for deletion.
                await RefreshList();
            }
            else
            {
                // The response body is shown as the detail text of the error; _items is left as
                // is, so unsaved changes stay on screen.
                string errors = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_SAVING_STATES"], errors);
            }

        }

        /// <summary>
        /// Discards every unsaved add, edit and delete flag by reloading the current country's
        /// states from the service.
        /// </summary>
        private async Task ClearHandler()
        {
            await RefreshList();
        }
    }
}
