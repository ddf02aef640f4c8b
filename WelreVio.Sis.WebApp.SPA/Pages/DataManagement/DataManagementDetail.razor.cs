/*
 * Shows one batch import and its detail rows for the batch number in the route, with the whole
 * page built by hand in BuildRenderTree rather than from markup. Loading on start and on refresh
 * goes through ShowSummaryItem, which fetches the batch and its detail rows from the
 * "SystemConfigurationAPI" client and then derives the extra grid columns from the batch's
 * EntityType. Each extra cell parses that row's BatchDetailJson and reads one key from it. While
 * the batch is open and the page is not read-only, toolbar buttons post or cancel the batch. The
 * render methods read the private fields that the loaders and handlers write.
 */
using System.ComponentModel;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.Communication.MassCommunication;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.BatchProcessJsonModels;
using WelreVio.Sis.WebApp.Shared.Models.Utilities;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
namespace WelreVio.Sis.WebApp.SPA.Pages.DataManagement;

/// <summary>
/// The int constraint means a non-numeric last segment does not route to this page.
/// </summary>
[Route("/datamanagement/{BatchId:int}")]
public class DataManagementDetail : ComponentBase
{
    /// <summary>
    /// Status ids compared against BatchStatusId; only STATUS_OPEN shows the post and cancel
    /// buttons, and the cancel handler writes STATUS_CANCELLED.
    /// </summary>
    private const int STATUS_OPEN = 1;
    private const int STATUS_CANCELLED = 2;


    [CascadingParameter] public NotificationComponent? notifier { get; set; }
    /// <summary>
    /// Cascaded from a parent; when true, the toolbar hides the post and cancel buttons whatever
    /// the batch status.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    [Parameter] public int BatchId { get; set; }

    [Inject] private NavigationManager? _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private IHttpClientFactory? _httpClientFactory { get; set; }


    /// <summary>
    /// Replaced as a whole on each load and passed to the grid as its Data.
    /// </summary>
    private List<BatchProcessDetailModel> _detailData { get; set; } = [];
    private BatchProcessModel selectedBatch { get; set; } = new();

    /// <summary>
    /// Set by ShowSummaryItem to true only when there are more than 15 rows, the same as the
    /// default page size, so a single page shows no pager.
    /// </summary>
    private bool pageable { get; set; }
    private int pageSize { get; set; } = 15;
    private GridEditMode gridEditMode { get; set; } = GridEditMode.Incell;
    /// <summary>
    /// The null entry gives the pager an option with no page size next to the fixed sizes.
    /// </summary>
    private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };

    private List<TransactionTypeListModel> _trxTypesList { get; set; } = [];


    private bool loaderVisible { get; set; } = false;

    private string? loaderText { get; set; }

    private string _selectedDescription { get; set; } = string.Empty;
    private TelerikDialog _telerikDialogRef { get; set; } = new TelerikDialog();
    private bool _batchEditVisible { get; set; }

    private int _selectedTrxTypeId { get; set; }
    /// <summary>
    /// Maps a detail JSON property name to its display title; GetColumns rebuilds it on each load,
    /// and RenderColumns adds one grid column per entry.
    /// </summary>
    private Dictionary<string, string> _columns { get; set; } = new();
    private int _columnCount { get; set; }

    /// <summary>
    /// The loader overlay is emitted first, then a card holding the header and the grid. Sequence
    /// numbers are fixed literals so the renderer can match the same nodes across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLoaderContainer>(0);
        builder.AddComponentParameter(1, "Size", "md");
        builder.AddComponentParameter(2, "Visible", loaderVisible);
        builder.AddComponentParameter(3, "ThemeColor", "primary");
        builder.AddComponentParameter(4, "OverlayThemeColor", "dark");
        builder.AddComponentParameter(5, "LoaderPosition", LoaderPosition.Top);
        builder.AddComponentParameter(6, "Text", loaderText);
        builder.AddComponentParameter(7, "LoaderType", LoaderType.InfiniteSpinner);
        builder.CloseComponent();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "p-4");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "py-4");
        builder.OpenComponent<TelerikCard>(12);
        // The header and body content are method groups cast to RenderFragment, so they render
        // again with the current field values each time the card renders.
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(14);
            card.AddAttribute(15, "ChildContent", (RenderFragment)RenderCardHeader);
            card.CloseComponent();
            card.OpenComponent<CardBody>(16);
            card.AddAttribute(17, "ChildContent", (RenderFragment)RenderDetailGrid);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Writes the batch number and status as two h5 spans, with a markup span in between for
    /// spacing.
    /// </summary>
    private void RenderCardHeader(RenderTreeBuilder header)
    {
        if (selectedBatch is null)
        {
            return;
        }

        header.OpenElement(0, "span");
        header.AddAttribute(1, "class", "h5");
        header.AddContent(2, _loc["DATA_MANAGEMENT"].Value);
        header.AddContent(3, " ");
        header.AddContent(4, _loc["BATCH_NUMBER"].Value);
        header.AddContent(5, " ");
        // The "00000000" format pads the id to eight digits, for example 42 becomes "00000042".
        header.AddContent(6, selectedBatch.Id.ToString("00000000"));
        header.CloseElement();
        header.AddMarkupContent(7, "<span class=\"h5\"> &nbsp;  </span>");
        header.OpenElement(8, "span");
        header.AddAttribute(9, "class", "h5");
        header.AddContent(10, _loc["STATUS"].Value);
        header.AddContent(11, " ");
        header.AddContent(12, selectedBatch.BatchStatus);
        header.CloseElement();
    }

    /// <summary>
    /// The grid binds to _detailData, and its paging follows pageable and pageSize. Settings,
    /// export, toolbar and columns are passed as child fragments.
    /// </summary>
    private void RenderDetailGrid(RenderTreeBuilder body)
    {
        body.OpenComponent<TelerikGrid<BatchProcessDetailModel>>(0);
        body.AddComponentParameter(1, "Sortable", true);
        body.AddComponentParameter(2, "Resizable", true);
        body.AddComponentParameter(3, "Reorderable", true);
        body.AddComponentParameter(4, "Pageable", pageable);
        body.AddComponentParameter(5, "PageSize", pageSize);
        body.AddComponentParameter(6, "EditMode", gridEditMode);
        body.AddComponentParameter(7, "Data", _detailData);
        body.AddComponentParameter(8, "SelectionMode", GridSelectionMode.Single);
        body.AddComponentParameter(9, "FilterMode", GridFilterMode.FilterMenu);
        body.AddComponentParameter(10, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(0);
            settings.AddComponentParameter(1, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(2, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        body.AddComponentParameter(11, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddComponentParameter(1, "FileName", "studentfirst-regbilling-export");
            // AllPages makes the Excel export include every row, not only the page on screen.
            export.AddComponentParameter(2, "AllPages", true);
            export.CloseComponent();
        }));
        body.AddComponentParameter(12, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        body.AddComponentParameter(13, "GridColumns", (RenderFragment)RenderColumns);
        body.CloseComponent();
    }

    /// <summary>
    /// Builds the toolbar: a back button, then the post and cancel buttons only when allowed, then
    /// the export, search and refresh controls.
    /// </summary>
    private void RenderToolBar(RenderTreeBuilder toolbar)
    {
        toolbar.OpenComponent<TelerikButton>(0);
        toolbar.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
        toolbar.AddComponentParameter(2, "Icon", FontIcon.ArrowLeft);
        toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["BACK_TO_LIST"].Value)));
        toolbar.CloseComponent();

        // The post and cancel buttons are emitted only for an open batch on a page that is not
        // read-only.
        if (!isReadonly && selectedBatch.BatchStatusId == STATUS_OPEN)
        {
            var canChangeBatch = selectedBatch is not null && selectedBatch.BatchStatusId == STATUS_OPEN;

            toolbar.AddMarkupContent(4, "<span>&nbsp;  </span>");
            toolbar.OpenComponent<TelerikButton>(5);
            toolbar.AddComponentParameter(6, "Icon", FontIcon.Check);
            toolbar.AddComponentParameter(7, "Enabled", canChangeBatch);
            toolbar.AddComponentParameter(8, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
            toolbar.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatch));
            toolbar.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["POST_BATCH"].Value)));
            toolbar.CloseComponent();

            toolbar.OpenComponent<TelerikButton>(11);
            toolbar.AddComponentParameter(12, "Icon", FontIcon.Cancel);
            toolbar.AddComponentParameter(13, "Enabled", canChangeBatch);
            toolbar.AddComponentParameter(14, "Title", _loc["CANCEL_THIS_BATCH"].Value);
            toolbar.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatch));
            toolbar.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL_BATCH"].Value)));
            toolbar.CloseComponent();
        }

        // The spacer pushes the export, search and refresh controls to the far end of the toolbar.
        toolbar.AddMarkupContent(17, "<span class=\"k-toolbar-spacer\"></span>");
        toolbar.OpenComponent<GridCommandButton>(18);
        toolbar.AddComponentParameter(19, "Command", "ExcelExport");
        toolbar.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        toolbar.CloseComponent();

        toolbar.OpenComponent<GridSearchBox>(21);
        // The search box waits 200 ms after the last keystroke before it filters.
        toolbar.AddComponentParameter(22, "DebounceDelay", 200);
        toolbar.CloseComponent();

        toolbar.OpenComponent<GridCommandButton>(23);
        toolbar.AddComponentParameter(24, "Title", _loc["REFRESH"].Value);
        // The refresh button reloads the batch and its rows from the API through
        // HandleRefreshClick.
        toolbar.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        toolbar.AddAttribute(26, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        toolbar.CloseComponent();
    }

    /// <summary>
    /// Two fixed columns come first, bound to real model fields, and then one column for each
    /// _columns entry.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(0);
        columns.AddComponentParameter(1, "Editable", false);
        columns.AddComponentParameter(2, "Field", "BatchProcessId");
        columns.AddComponentParameter(3, "Title", _loc["BATCH_ID"].Value);
        columns.AddComponentParameter(4, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(5);
        columns.AddComponentParameter(6, "Field", "Status");
        columns.AddComponentParameter(7, "Title", _loc["STATUS"].Value);
        columns.AddComponentParameter(8, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        columns.CloseComponent();

        // The order of the extra columns follows the enumeration order of _columns.
        foreach (var col in _columns)
        {
            _columnCount++;
            columns.OpenComponent<GridColumn>(9);
            columns.AddComponentParameter(10, "Field", col.Key);
            columns.AddComponentParameter(11, "Title", col.Value);
            // Field is set to the JSON key, but the cell text comes from this template. It casts
            // each row to BatchProcessDetailModel and parses that row's JSON once per cell on
            // every render.
            columns.AddAttribute(12, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as BatchProcessDetailModel;
                cell.OpenElement(0, "span");
                // col is a new variable in each loop pass, so every template reads its own key.
                cell.AddContent(1, GetFieldValueFromJson(detail.BatchDetailJson, col.Key));
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }
    }

    /// <summary>
    /// The first load happens before the first data render. Until it completes, the grid shows the
    /// empty list and a default batch.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await ShowSummaryItem(BatchId);
    }

    /// <summary>
    /// Both requests go out in sequence on one client, and the loader flag is cleared at the end
    /// whether or not the requests succeed.
    /// </summary>
    private async Task ShowSummaryItem(int id)
    {
        // Sets the loader text and shows the overlay before the requests start.
        loaderText = _loc["LOADING"];
        loaderVisible = true;
        try
        {
            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            var batch = await client.GetFromJsonAsync<BatchProcessModel>($"BatchImport/{id}");
            // A null body falls back to an empty model, so later reads of selectedBatch have an
            // object to use.
            selectedBatch = batch ?? new();
            // The details request starts only after the batch request has finished, because both
            // use the same client.
            var data = await client.GetFromJsonAsync<List<BatchProcessDetailModel>>($"BatchImport/{id}/Details");
            _detailData = data ?? [];

            // The columns depend on the batch's EntityType, so they are worked out again on every
            // load.
            _columns = GetColumns(selectedBatch.EntityType);
            // For example, 16 rows turn paging on and 15 rows leave it off.
            pageable = _detailData.Count > 15;
        }
        catch (Exception ex)
        {
            // An exception from either request or from building the columns is shown as a warning.
            // Fields assigned before the failure keep their new values.
            notifier?.ShowWarning(ex.Message);
        }
        finally
        {
            loaderVisible = false;
        }
    }

    /// <summary>
    /// Reflects over the JSON model class chosen by type and maps each property name to its
    /// DisplayName. "HighSchool" picks HighSchoolBatchDetailJson, and any other value, including
    /// "TransferCredits", picks TransferCreditsBatchDetailJson.
    /// </summary>
    private Dictionary<string, string> GetColumns(string type)
    {
        var dictionary = new Dictionary<string, string>();
        IBatchDetailJson instance = type switch
        {
            "TransferCredits" => new TransferCreditsBatchDetailJson(),
            "HighSchool" => new HighSchoolBatchDetailJson(),
            _ => new TransferCreditsBatchDetailJson(),
        };
        var properties = instance.GetType().GetProperties();
        foreach (var prop in properties)
        {
            var displayAttribute = prop.GetCustomAttribute<DisplayNameAttribute>();
            dictionary.Add(prop.Name, displayAttribute.DisplayName);
        }
        return dictionary;
    }
    /// <summary>
    /// Returns the text for one key of a row's JSON object, or an empty string when the key is
    /// absent.
    /// </summary>
    private string GetFieldValueFromJson(string json, string key)
    {
        using JsonDocument doc = JsonDocument.Parse(json);
        var root = doc.RootElement;

        if (root.TryGetProperty(key, out var value))
        {
            // Only the "Errors" key is joined: ["A","B"] becomes "A, B".
            if (key == "Errors" && value.ValueKind == JsonValueKind.Array && value.GetArrayLength() > 0)
            {
                // Join all errors into a single string
                return string.Join(", ", value.EnumerateArray().Select(item => item.GetString()));
            }
            else if (value.ValueKind == JsonValueKind.Array && value.GetArrayLength() == 0)
            {
                // An empty array shows as an empty string
                return string.Empty;
            }
            else
            {
                // Any other value goes through GetString, and a JSON null gives null.
                return value.GetString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs the same load as initialization, so the columns, paging flag and header are all
    /// recomputed.
    /// </summary>
    private async Task HandleRefreshClick()
    {
        await ShowSummaryItem(BatchId);
    }



    /// <summary>
    /// Moves to the student account page for the given id.
    /// </summary>
    private void HandleDetailItemClick(int id)
    {
        _navigationManager.NavigateTo($"students/{id}/account");
    }



    /// <summary>
    /// Marks the batch cancelled and sends it with a PUT. On success it reloads and navigates to
    /// this page's own route. On failure it shows the response body as an error.
    /// </summary>
    private async Task HandleCancelBatch()
    {
        var item = selectedBatch;

        if (item is null)
        {
            notifier.ShowWarning("Batch Id not found");
            return;
        }

        // item is the same object as selectedBatch, so this changes the page's own state before
        // the PUT is sent.
        item.BatchStatusId = STATUS_CANCELLED; // Set to Cancelled

        using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        var response = await client.PutAsJsonAsync($"BatchImport/{BatchId}", item);

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["BATCH_CANCELED"]);
            // Reloading brings in the server's status, so the header updates and the toolbar drops
            // the post and cancel buttons once the batch is no longer open.
            await ShowSummaryItem(item.Id);
            _navigationManager.NavigateTo($"/datamanagement/{BatchId}");
        }
        else
        {
            var data = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["CANCEL_BATCH_FAILED"], data);
        }
    }


    /// <summary>
    /// Sends the whole selected batch in a POST to its id. On success the page leaves through
    /// NavigateUpOneLevel. On failure it shows the response body as an error.
    /// </summary>
    private async Task HandlePostBatch()
    {
        // The info message appears before the request starts, so the user sees feedback while the
        // POST is in progress.
        notifier.ShowInfo(_loc["SENDING_BATCH_POST_REQUEST"]);
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        var response = await client.PostAsJsonAsync($"BatchImport/{selectedBatch.Id}", selectedBatch);

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["BATCH_POST_REQUEST_SUBMITTED"]);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            var data = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["BATCH_POST_REQUEST_FAILED"], data);
        }
    }


    /// <summary>
    /// Returns to the batch list route.
    /// </summary>
    private void HandleGoBackClick()
    {
        _navigationManager.NavigateTo("/datamanagement");
    }
}
