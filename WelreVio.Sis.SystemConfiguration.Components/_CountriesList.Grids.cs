/*
 * Renders an editable country grid in code and keeps every edit in the in-memory _items list until
 * Save. Rows load from the countries service, and Cancel or Refresh reload them, which discards
 * unsaved changes. Rows can be added, edited in place or removed. SaveHandler sends stored rows
 * (positive ids) as updates and new rows (negative ids) as adds, then reloads. BuildRenderTree
 * shows _items without rows flagged IsDelete and builds the toolbar and columns through render
 * fragments. When isReadonly is set, cell editing is off and the add, save, cancel and delete
 * controls are not rendered.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.SystemConfiguration.Components;

public partial class CountriesList
{
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    private bool _activeOnly { get; set; } = true;
    private object _inactiveButtonIcon { get; set; } = FontIcon.NoteAdd;
    /// <summary>
    /// New rows get negative ids counting down from -100, so they never clash with saved ids; Save
    /// and Remove tell new from stored rows by the sign alone.
    /// </summary>
    private int _nextCountryId = -100; // Negative for new rows
    private int _pageSize { get; set; } = 15;
    private bool _pageable { get; set; }
    private CountryModel _selectedItem { get; set; } = new();
    private List<CountryModel> _items { get; set; } = new();
    private string _saveItem { get; set; } = string.Empty;
    private string _inactiveButtonText { get; set; } = default!;

    /// <summary>
    /// Sets the button label before the first render, because Blazor runs this before
    /// OnInitializedAsync starts loading rows.
    /// </summary>
    protected override void OnInitialized()
    {
        _inactiveButtonText = _loc["INCLUDE_INACTIVE"];
	}

    /// <summary>
    /// Builds a new list of nullable ints on each read; BuildGridSettings passes it to the pager as
    /// its page-size choices.
    /// </summary>
    private List<int?> _gridPageSizes =>
     new()
     {
        15,
        30,
        50,
        100
     };

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    /// <summary>
    /// Paging turns on only when the rows outnumber one page: 20 rows with a page size of 15 gives
    /// paging, and exactly 15 rows does not.
    /// </summary>
    private async Task RefreshList()
    {
        _items = await _countriesService.GetCountriesListAsync();
        _pageable = _items.Count > _pageSize;
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    private void HandleDetailItemEditClick(CountryModel item)
    {
        _selectedItem = item;
    }

    /// <summary>
    /// Switches the button between two states, include-inactive with the NoteAdd icon and
    /// hide-inactive with the DocumentActivity icon, then reloads the rows.
    /// </summary>
    private async Task InactiveClickHandler()
    {
        _activeOnly = !_activeOnly;
        _inactiveButtonText = _activeOnly ? _loc["INCLUDE_INACTIVE"] : _loc["HIDE_INACTIVE"];
        _inactiveButtonIcon = _activeOnly ? FontIcon.NoteAdd : FontIcon.DocumentActivity;
        await RefreshList();
	}

    private void AddNewHandler()
    {
        // Post-decrement, so the first new row gets -100 and the next gets -101.
        int id = _nextCountryId--;
        CountryModel newItem = new() { Id = id };
        _items.Add(newItem);
        // Replaces _items with a fresh copy of the same rows.
        _items = _items.ToArray().ToList();
    }

    private void RemoveRange(CountryModel item)
    {
        CountryModel? foundItem = _items.FirstOrDefault(x => x.Id == item.Id);
        // A negative id means the row was never stored, so it is dropped outright. A stored row is
        // only flagged: it stays in _items, the grid filter hides it, and Save sends it in the
        // update call with IsDelete set.
        if (foundItem!.Id < 0)
        {
            _items.Remove(foundItem!);
            _items = _items.ToArray().ToList();
        }
        else
        {
            foundItem.IsDelete = true;
        }
    }

    private void UpdateDetailItem(GridCommandEventArgs args)
    {
        // Copies Code and Name onto the row in _items that has the same Id. If no row matches,
        // nothing changes.
        CountryModel item = (args.Item as CountryModel)!;
        CountryModel gridItem = _items.FirstOrDefault(w => w.Id == item.Id)!;

        if (gridItem is not null)
        {
            gridItem.Code = item.Code;
            gridItem.Name = item.Name;
        }
    }

    private async Task SaveHandler()
    {
        // A new HttpResponseMessage has status 200 OK, so the add step still runs when there are
        // no stored rows to update.
        var response = new HttpResponseMessage();

        // Rows with id zero fall into neither list and are never sent; new rows count down from
        // -100, so they never reach zero.
        List<CountryModel> newItems = _items.Where(x => x.Id < 0).ToList();
        List<CountryModel> items = _items.Where(x => x.Id > 0).ToList();

        // For example, two stored rows and one new row: the update goes first, and if it returns a
        // failure status the add is skipped and the error path runs.
        if (items.Count() > 0)
        {
            response = await _countriesService.UpdateCountriesAsync(items);
		}

        if (newItems.Count() > 0 && response.IsSuccessStatusCode)
        {
			response = await _countriesService.AddCountriesAsync(newItems);
		}

        // When both lists are non-empty, the add call is made only if the update succeeded, so a
        // failed update is reported. With nothing to send, the
        // default response counts as success and the list reloads.
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["COUNTRIES_SAVED"]);
            await RefreshList();
        }
        else
        {
            // Reads the failing response's body and shows it with the localized error text.
            var responseBody = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ERROR_SAVING_COUNTRIES"], responseBody);
        }
    }

    private async Task ClearHandler()
    {
        await RefreshList();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<CountryModel>>(0);
        // Only the view is filtered: flagged rows stay in _items so Save can still send them.
        builder.AddComponentParameter(1, "Data", _items.Where(x => !x.IsDelete));
        builder.AddComponentParameter(2, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(3, "Pageable", _pageable);
        builder.AddComponentParameter(4, "Sortable", true);
        builder.AddComponentParameter(5, "Resizable", true);
        builder.AddComponentParameter(6, "Reorderable", true);
        builder.AddComponentParameter(7, "Width", "100%");
        builder.AddComponentParameter(8, "Navigable", true);
        builder.AddComponentParameter(9, "EditMode", GridEditMode.Incell);
        builder.AddComponentParameter(10, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
        builder.AddComponentParameter(11, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(12, "PageSize", _pageSize);
        // Stores the chosen page size. _pageable is recomputed only on the next reload.
        builder.AddComponentParameter(13, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => _pageSize = value));
        builder.AddComponentParameter(14, "GridExport", (RenderFragment)BuildGridExport);
        builder.AddComponentParameter(15, "GridSettings", (RenderFragment)BuildGridSettings);
        builder.AddComponentParameter(16, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        builder.AddComponentParameter(17, "GridColumns", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    private void BuildGridExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(0);
        // AllPages makes the export include every row, not only the current page.
        builder.AddComponentParameter(1, "FileName", "studentfirst-countries-export");
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    }

    private void BuildGridSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPagerSettings>(0);
        builder.AddComponentParameter(1, "InputType", PagerInputType.Input);
        builder.AddComponentParameter(2, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers are fixed and stay distinct across the conditional blocks, so Blazor's diff
    /// pairs each button with the same frame whether or not the read-only blocks render.
    /// </summary>
    private void BuildToolBar(RenderTreeBuilder builder)
    {
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddNewHandler));
            builder.AddComponentParameter(2, "Icon", FontIcon.Plus);
            builder.AddAttribute(3, "ChildContent", TextContent(_loc["ADD_NEW"]));
            builder.CloseComponent();
        }

        builder.OpenComponent<GridCommandButton>(4);
        builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, InactiveClickHandler));
        builder.AddComponentParameter(6, "Icon", _inactiveButtonIcon);
        // _inactiveButtonText is already a localized string, and it is passed through the
        // localizer a second time here.
        builder.AddAttribute(7, "ChildContent", TextContent(_loc[_inactiveButtonText]));
        builder.CloseComponent();

        builder.AddMarkupContent(8, "<span class=\"k-toolbar-spacer\"></span>");

        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(9);
            builder.AddComponentParameter(10, "ThemeColor", "primary");
            builder.AddComponentParameter(11, "Icon", FontIcon.Save);
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, SaveHandler));
            builder.AddAttribute(13, "ChildContent", TextContent(_loc["SAVE"]));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(14);
            builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, ClearHandler));
            builder.AddAttribute(16, "ChildContent", TextContent(_loc["CANCEL"]));
            builder.CloseComponent();
        }

        builder.OpenComponent<GridCommandButton>(17);
        // The ExcelExport command runs the grid's built-in export, configured by BuildGridExport.
        builder.AddComponentParameter(18, "Command", "ExcelExport");
        builder.AddAttribute(19, "ChildContent", MarkupContent("<i style=\"color: green;\" class=\"far fa-file-excel\"></i>"));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(20);
        // Waits 200 ms after the last keystroke before the search filters the grid.
        builder.AddComponentParameter(21, "DebounceDelay", 200);
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(22);
        builder.AddComponentParameter(23, "Title", _loc["REFRESH"].Value);
        builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddAttribute(25, "ChildContent", MarkupContent("<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; "));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        // Editing is allowed only when the component is not read-only, which together with the
        // in-cell edit mode lets users edit a cell directly.
        builder.AddComponentParameter(1, "Editable", !isReadonly);
        builder.AddComponentParameter(2, "Field", "Name");
        builder.AddComponentParameter(3, "Title", _loc["NAME"].Value);
        builder.AddAttribute(4, "Template", PlaceholderTemplate(x => x.Name, "NAME"));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddComponentParameter(6, "Editable", !isReadonly);
        builder.AddComponentParameter(7, "Field", "Code");
        builder.AddComponentParameter(8, "Title", _loc["CODE"].Value);
        builder.AddAttribute(9, "Template", PlaceholderTemplate(x => x.Code, "CODE"));
        builder.CloseComponent();

        if (!isReadonly)
        {
            builder.OpenComponent<GridColumn>(10);
            builder.AddComponentParameter(11, "Width", "50px");
            // The delete column exists only when editing is allowed; each cell calls RemoveRange
            // for its own row.
            builder.AddAttribute(12, "Template", (RenderFragment<object>)(context => cell =>
            {
                // Cells whose context is not a CountryModel render nothing.
                if (context is CountryModel item)
                {
                    cell.OpenElement(0, "span");
                    cell.AddAttribute(1, "style", "cursor: pointer;");
                    cell.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                    cell.AddMarkupContent(3, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Shows the field's value, or, when it is null or empty, the localized label inside angle
    /// brackets. A new row with no Name shows the NAME label as "&lt;…&gt;", so blank cells stay
    /// visible and clickable.
    /// </summary>
    private RenderFragment<object> PlaceholderTemplate(Func<CountryModel, string?> value, string labelKey) =>
        context => cell =>
        {
            if (context is CountryModel item)
            {
                string? text = value(item);
                cell.OpenElement(0, "span");
                // AddContent HTML-encodes the text, so the angle brackets appear literally.
                cell.AddContent(1, !string.IsNullOrEmpty(text) ? text : $"<{_loc[labelKey]}>");
                cell.CloseElement();
            }
        };

    /// <summary>
    /// Adds the text as encoded content, so any markup characters show as plain text.
    /// </summary>
    private static RenderFragment TextContent(string text) => content => content.AddContent(0, text);

    /// <summary>
    /// Inserts the string as raw markup; the toolbar uses it for icon elements.
    /// </summary>
    private static RenderFragment MarkupContent(string markup) => content => content.AddMarkupContent(0, markup);
}
