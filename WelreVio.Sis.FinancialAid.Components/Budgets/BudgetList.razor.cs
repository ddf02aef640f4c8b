/*
 * Shows the budgets in a grid, with the render tree built by hand in BuildRenderTree rather than
 * from markup. On start it reads the selected institution id from a browser session setting
 * through JS interop, then loads the list from the budgets service. Toolbar buttons open the edit
 * page, copy the selected budget and reload, refresh the list, and export to Excel. Page size and
 * selection live in component fields that the grid's change callbacks write back, so every
 * re-render passes the same values to the grid again.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net;


namespace WelreVio.Sis.FinancialAid.Components.Budgets;

public class BudgetList : ComponentBase
{
    #region Injection
    [Inject]
    private IJSRuntime jsRuntime { get; set; }
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    /// <summary>
    /// When true, the toolbar leaves out the add and copy buttons; refresh, export and search stay.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    [Inject] private IBudgetsService _service { get; set; }

    #endregion

    /// <summary>
    /// Put into a CSS calc so the grid's wrapper fills the viewport height minus this offset, e.g.
    /// calc(100vh - 6rem); it must stay a valid CSS length.
    /// </summary>
    private string _heightOffsetRem = "6rem";
    /// <summary>
    /// Null until RefreshList first finishes. Blazor can render while OnInitializedAsync is still
    /// awaiting, so the grid may be given null at first.
    /// </summary>
    private List<BudgetListModel> Data { get; set; }
    /// <summary>
    /// Starts at 15, the first entry of _gridPageSizes, and is updated by the grid's
    /// PageSizeChanged callback.
    /// </summary>
    private int _pageSize { get; set; } = 15;

    private bool _pageable { get; set; } = true;

    /// <summary>
    /// Builds a new list on each read; these are the choices in the pager's page size dropdown.
    /// </summary>
    private List<int?> _gridPageSizes
    {
        get
        {
            return new List<int?> { 15, 30, 50, 100 };
        }
    }

    private int institutionId { get; set; }
    /// <summary>
    /// The institution id must be read before anything navigates, because both navigation handlers
    /// put it in the route. int.Parse throws if the setting is null or not a whole number, and then
    /// initialisation fails before the list loads.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var selInstitutionId = await jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
        institutionId = int.Parse(selInstitutionId);
        await RefreshList();
    }

    private void HandleAddNewClick()
    {
        // Uses 0 in the id segment of the same route HandleItemNameClick uses; for institution 7
        // this gives settings/config/7/financialaid/budgets/0.
        _navigationManager.NavigateTo($"settings/config/{institutionId}/financialaid/budgets/0");
    }

    private void HandleItemNameClick(int id)
    {
        // For institution 7 and budget 42 this gives settings/config/7/financialaid/budgets/42.
        _navigationManager.NavigateTo($"settings/config/{institutionId}/financialaid/budgets/{id}");
    }
    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    /// <summary>
    /// Replaces the whole list; the current selection is not cleared here.
    /// </summary>
    private async Task RefreshList()
    {
        // Get the list of entities from the currently loaded model
        Data = await _service.GetListAsync();
    }


    /// <summary>
    /// The grid allows single selection only, so only the first selected item is copied. A 200 or
    /// 201 reply reloads the list. Any other status reads the reply body and shows it through the
    /// cascaded notifier. With nothing selected it does nothing, and the button is disabled anyway.
    /// </summary>
    private async Task HandleCopyClick()
    {
        if (selectedItems.Any())
        {
            var selectedItem = selectedItems.FirstOrDefault();
            var id = selectedItem.Id;

            var response = await _service.Copy(id);

            // Check the response status code
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                // The request was successful
                await RefreshList();
            }
            else
            {
                // The request failed, handle the error
                var errorContent = await response.Content.ReadAsStringAsync();

                notifier.ShowError("Snapshot creation Failed", errorContent);
            }
        }
    }

    /// <summary>
    /// Starts empty, so the copy button is disabled on the first render; the grid replaces it
    /// through SelectedItemsChanged.
    /// </summary>
    private IEnumerable<BudgetListModel> selectedItems { get; set; } = Enumerable.Empty<BudgetListModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor can match each call site between renders
        // when it diffs; they must not be computed.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "height: calc(100vh - " + _heightOffsetRem + ");");

        builder.OpenComponent<TelerikGrid<BudgetListModel>>(2);
        builder.AddComponentParameter(3, "Data", Data);
        builder.AddComponentParameter(4, "Sortable", true);
        builder.AddComponentParameter(5, "Resizable", true);
        builder.AddComponentParameter(6, "Reorderable", true);
        builder.AddComponentParameter(7, "Pageable", _pageable);
        builder.AddComponentParameter(8, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(9, "Height", "100%");
        builder.AddComponentParameter(10, "Width", "100%");
        builder.AddComponentParameter(11, "ShowColumnMenu", true);
        builder.AddComponentParameter(12, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(13, "PageSize", _pageSize);
        // Writing the new size back keeps the next render from passing the old size and resetting
        // the pager.
        builder.AddComponentParameter(14, "PageSizeChanged",
            EventCallback.Factory.Create<int>(this, value => _pageSize = value));
        builder.AddComponentParameter(15, "SelectedItems", selectedItems);
        // EventCallback re-renders this component after the handler, so the copy button's Enabled
        // value is worked out again with the new selection.
        builder.AddComponentParameter(16, "SelectedItemsChanged",
            EventCallback.Factory.Create<IEnumerable<BudgetListModel>>(this, value => selectedItems = value));

        builder.AddComponentParameter(17, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(18);
            // Lets the user type a page number in the pager instead of only clicking.
            settings.AddComponentParameter(19, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(20, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));

        builder.AddComponentParameter(21, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(22);
            export.AddComponentParameter(23, "FileName", "studentfirst-export");
            // Exports every page of data, not just the page being shown.
            export.AddComponentParameter(24, "AllPages", true);
            export.CloseComponent();
        }));

        builder.AddComponentParameter(25, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            if (!isReadonly)
            {
                toolbar.OpenComponent<GridCommandButton>(26);
                toolbar.AddComponentParameter(27, "Icon", (object)FontIcon.Plus);
                toolbar.AddComponentParameter(28, "OnClick",
                    EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                toolbar.AddComponentParameter(29, "ChildContent",
                    (RenderFragment)(content => content.AddContent(30, _loc["ADDNEW"].Value)));
                toolbar.CloseComponent();

                toolbar.OpenComponent<GridCommandButton>(32);
                toolbar.AddComponentParameter(33, "OnClick",
                    EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleCopyClick));
                // Checked on each render, so the button turns on as soon as a row is selected.
                toolbar.AddComponentParameter(34, "Enabled", selectedItems.Any());
                toolbar.AddComponentParameter(35, "ChildContent",
                    (RenderFragment)(content => content.AddContent(36, _loc["COPY"].Value)));
                toolbar.CloseComponent();
            }

            // The spacer pushes the export, search and refresh items to the right end of the
            // toolbar.
            toolbar.AddMarkupContent(37, "<span class=\"k-toolbar-spacer\"></span>");

            toolbar.OpenComponent<GridCommandButton>(38);
            // A built-in grid command that runs the export set up under GridExport.
            toolbar.AddComponentParameter(39, "Command", "ExcelExport");
            toolbar.AddComponentParameter(40, "ChildContent",
                (RenderFragment)(content => content.AddMarkupContent(41, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridSearchBox>(43);
            toolbar.CloseComponent();

            toolbar.OpenComponent<GridCommandButton>(45);
            toolbar.AddComponentParameter(46, "Title", _loc["REFRESH"].Value);
            toolbar.AddComponentParameter(47, "OnClick",
                EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            toolbar.AddComponentParameter(48, "ChildContent",
                (RenderFragment)(content => content.AddMarkupContent(49, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }));

        builder.AddComponentParameter(50, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(51);
            columns.AddComponentParameter(52, "Field", "Name");
            columns.AddComponentParameter(53, "Title", _loc["NAME"].Value);
            // Only BudgetListModel rows get a name button; any other item gives an empty cell.
            // Clicking the name opens that budget's edit page.
            columns.AddComponentParameter(54, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is BudgetListModel item)
                {
                    cell.OpenElement(55, "button");
                    cell.AddAttribute(56, "class", "btn-link");
                    cell.AddAttribute(57, "onclick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleItemNameClick(item.Id)));
                    cell.AddContent(58, item.Name);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(60);
            columns.AddComponentParameter(61, "Field", "Code");
            columns.AddComponentParameter(62, "Title", _loc["CODE"].Value);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(64);
            columns.AddComponentParameter(65, "Field", "IsActive");
            columns.AddComponentParameter(66, "Title", _loc["ENABLED"].Value);
            // A checkbox list filter suits the boolean column, giving true and false options.
            columns.AddComponentParameter(67, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            columns.AddComponentParameter(68, "Template", (RenderFragment<object>)(activeContext => cell =>
            {
                // "Yes" and "No" are used as resource keys, so the text shown is their localized
                // value.
                var activeText = (activeContext as BudgetListModel).IsActive ? "Yes" : "No";
                cell.OpenElement(69, "span");
                cell.AddContent(70, _loc[activeText].Value);
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }));

        builder.CloseComponent();
        builder.CloseElement();

        // Sits after the wrapper div and styles the btn-link buttons in the name column as
        // left-aligned links that do not wrap.
        builder.AddMarkupContent(72, "<style>\n    .btn-link {\n        cursor: pointer;\n        color: #0366d6;\n        text-align: left;\n        white-space: nowrap;\n        overflow-x: hidden;\n    }\n</style>");
    }

}
