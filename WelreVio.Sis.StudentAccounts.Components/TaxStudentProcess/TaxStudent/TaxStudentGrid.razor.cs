/*
 * Shows the tax-slip records of one tax student process and status in a server-paged Telerik grid,
 * with a side drawer for a single record and toolbar commands for several. The grid's OnRead
 * callback sends each paging, sorting, grouping or search request through ITaxStudentService and
 * feeds the returned envelope back to the grid, after SetupSearchFields widens the search box
 * filter to names. Single-row actions come from grid command columns or drawer buttons, and batch
 * actions act on gridSelectedItems. Each action calls the service, reports the result through the
 * cascaded notifier, then runs RefreshData to rebind the grid, clear the selection and refresh
 * ProgressRef. CurrentStatus and StatusType decide which commands are drawn and which status
 * strings are posted, and the whole layout is written by hand in BuildRenderTree and its helpers.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;
using static WelreVio.Sis.WebApp.Shared.Models.GroupDataHelpers;
using Telerik.FontIcons;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel;
using WelreVio.Web.Shared.Framework;
using TaxStudentForm = WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentForm.TaxStudentForm;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent;

public class TaxStudentGrid : ComponentBase
{
    /// <summary>
    /// Passed unchanged to the embedded TaxStudentForm in the drawer.
    /// </summary>
    [Parameter] public string? TaxType { get; set; }
    /// <summary>
    /// Compared with "Data" to choose the status that validate and invalidate post; any other
    /// value, null included, selects the report-stage statuses.
    /// </summary>
    [Parameter] public string? StatusType { get; set; }
    /// <summary>
    /// Sent with every service call to identify the process whose records are listed and changed,
    /// and handed to TaxStudentForm as well.
    /// </summary>
    [Parameter] public int TaxStudentProcessId { get; set; } = 0;

    /// <summary>
    /// Status the grid lists: it is sent with each read and with the CSV/JSON export, and the
    /// render methods match substrings of it to choose which action buttons appear.
    /// Sent_Tax_Student hides all reload, delete, report, validate and invalidate commands.
    /// </summary>
    [Parameter] public string? CurrentStatus { get; set; }

    /// <summary>
    /// Progress component that RefreshData updates after each action so it follows the changes made
    /// here.
    /// </summary>
    [Parameter] public TaxStudentProcessProgress? ProgressRef { get; set; }
    [Inject] private IJSRuntime? JsRuntime { get; set; }
    [Inject] private ITaxStudentService? _service { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    // Add a reference to the NotificationComponent
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    /// <summary>
    /// Set by the reference capture in BuildRenderTree and null until the first render; RefreshData
    /// uses it for Rebind and SetupSearchFields uses it for GetState.
    /// </summary>
    private TelerikGrid<TaxStudentModel>? _taxStudentGridRef { get; set; }
    /// <summary>
    /// Drives the drawer's CSS display value; the drawer stays in the render tree while hidden.
    /// </summary>
    public bool showStudentData { get; set; } = false;
    /// <summary>
    /// Expression-bodied, so each access builds a new list for the pager's page-size dropdown; 25
    /// matches the pageSize default.
    /// </summary>
    private List<int?> _gridPageSizes => new()
    {
        25,
        50,
        100,
        250,
        500,
        750
    };
    /// <summary>
    /// True while ReadItems awaits the server; BuildToolBar draws a loading label in place of the
    /// toolbar while it is set.
    /// </summary>
    private bool IsGridLoading { get; set; } = false;
    /// <summary>
    /// Shows the TelerikLoaderContainer over the page during single and batch actions and file
    /// exports.
    /// </summary>
    public bool IsLoaderVisible { get; set; } = false;
    /// <summary>
    /// Bound to the grid's Data parameter, but rows arrive through ReadItems and nothing here adds
    /// to this list.
    /// </summary>
    private List<TaxStudentModel> _taxStudentsData { get; set; } = new();
    /// <summary>
    /// Fields the grid search box filters on; SetupSearchFields adds first and last name to the
    /// filter it produces.
    /// </summary>
    private string[] searchFields = new[] { "StudentIdentifier" };
    /// <summary>
    /// Two-way bound to the grid selection. Batch handlers read it, and RefreshData and filter or
    /// search changes reset it to an empty list.
    /// </summary>
    private IEnumerable<TaxStudentModel> gridSelectedItems { get; set; } = new List<TaxStudentModel>();
    /// <summary>
    /// Record shown in the drawer. An empty model stands for no selection, so the drawer header can
    /// still read its name fields.
    /// </summary>
    private TaxStudentModel _selectedItem { get; set; } = new();
    public string splitterSize { get; set; } = "0%";
    /// <summary>
    /// Placeholder until the reference capture in BuildRenderTree replaces it with the rendered
    /// form, which HandleNameClick then asks to load the clicked record.
    /// </summary>
    public TaxStudentForm _taxStudentFormRef { get; set; } = new TaxStudentForm();

    /// <summary>
    /// Kept in step with the pager through PageSizeChanged so a re-render does not reset the size
    /// the user picked.
    /// </summary>
    private int pageSize { get; set; } = 25; // Default page size
    // Read the items for grid
    protected async Task ReadItems(GridReadEventArgs args)
    {
        // Grid OnRead handler, called by Telerik for each page, sort, group, filter or search
        // change and on Rebind. SetupSearchFields edits args.Request in place before it is sent,
        // so the server receives the widened search. When the status is not OK, args.Data and
        // args.Total are left as the grid passed them in.
        IsGridLoading = true;
        SetupSearchFields(args);

        // Fetch page and group/count data from the GET request
        var response = await _service.GetTaxStudentsByStatusQueryAsync(TaxStudentProcessId, CurrentStatus, args.Request);

        // Handle successful response
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            // The envelope carries either the flat rows of the page or serialized groups, plus the
            // total count across all pages for the pager.
            var dataEnvelope = await response.Content.ReadFromJsonAsync<DataEnvelope<TaxStudentModel>>();

            // If grouping is performed, deserialize just the groups
            if (args.Request.Groups.Count > 0)
            {
                // DeserializeGroups comes from GroupDataHelpers and rebuilds the group objects the
                // grid expects whenever the request has groups.
                var groups = dataEnvelope.GroupedData.DeserializeGroups<TaxStudentModel>();
                args.Data = groups.Cast<object>().ToList();
            }
            else // Otherwise, perform standard paging operations if no grouping is applied.
            {
                // Without grouping, the current page rows are handed to the grid as objects.
                args.Data = dataEnvelope.CurrentPageData.Cast<object>().ToList();
            }

            // Server side total - for both paging and grouping
            args.Total = dataEnvelope.TotalItemCount;
        }

        // Update the IsGridLoading flag.
        IsGridLoading = false;
    }
    public async Task RefreshData()
    {
        // Rebind makes the grid call ReadItems again with its current page, sort, filter and
        // search state.
        _taxStudentGridRef.Rebind();
        // Selection is cleared because the reloaded rows may no longer hold the selected records,
        // and batch commands would otherwise act on stale items.
        gridSelectedItems = new List<TaxStudentModel>();
        // Updates the progress component so it matches the records after the action.
        await ProgressRef.RefreshData();
        // Re-renders so the toolbar drops batch buttons that depended on the old selection.
        StateHasChanged();
    }
    private async Task HandleDeleteDataGrid(GridCommandEventArgs args)
    {
        // Grid command handlers unwrap the row item and delegate to the handler that the drawer
        // buttons also use.
        var data = args.Item as TaxStudentModel;
        await HandleDeleteData(data);
    }
    private async Task HandleDeleteData(TaxStudentModel data)
    {
        // The loader appears without an explicit render: the handler runs through an
        // EventCallback, which re-renders at the first await while the request is pending.
        IsLoaderVisible = true;
        var response = await _service.DeleteTaxStudentAsync(TaxStudentProcessId, data.Id);
        // Hidden and rendered before the notification so the message is not covered by the loader.
        IsLoaderVisible = false;
        StateHasChanged();
        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_TAX_DATA_SUCCESSFULLY_DELETED"]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_DELETE_THE_STUDENT_DATA"], errorMessage);
        }
        // Runs on both success and failure, so the grid is reloaded and the selection cleared
        // after every completed attempt.
        await RefreshData();
    }
    /// <summary>
    /// Toggles the drawer. Clicking the name of the record already shown, as judged by the model's
    /// == operator, closes it; any other name opens it on that record.
    /// </summary>
    private async Task HandleNameClick(TaxStudentModel item)
    {
        // Check if the same item is being clicked twice
        if (item == _selectedItem)
        {
            // Close the drawer pane
            _selectedItem = new TaxStudentModel();
            showStudentData = false;
            StateHasChanged();
            return;
        }
        _selectedItem = item;
        showStudentData = true;
        // The form is rendered inside the hidden drawer from the start, so its captured reference
        // can load the record before the drawer becomes visible.
        await _taxStudentFormRef.RefreshData(_selectedItem);
        StateHasChanged();
    }

    private async Task HandleViewStudentProfileGrid(GridCommandEventArgs args)
    {
        var data = args.Item as TaxStudentModel;
        await HandleViewStudentProfile(data);
    }
    private async Task HandleViewStudentProfile(TaxStudentModel data)
    {
        // Builds a relative route from StudentId; StudentId 42, for example, gives
        // /students/42/summary.
        var studentUrl = $"/students/{data.StudentId}/summary";
        // Calling open through JS interop invokes window.open, and _blank opens the profile in a
        // new tab.
        await JsRuntime.InvokeVoidAsync("open", studentUrl, "_blank");
    }
    private async Task HandleReloadDataGrid(GridCommandEventArgs args)
    {
        var data = args.Item as TaxStudentModel;
        await HandleReloadData(data);
    }
    private async Task HandleReloadData(TaxStudentModel data)
    {
        IsLoaderVisible = true;
        // Reload identifies the row by StudentId rather than by the record Id that delete, report
        // and status changes use.
        var response = await _service.GenerateTaxStudentDataAsync(TaxStudentProcessId, data.StudentId);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_TAX_DATA_SUCCESSFULLY_RELOADED"]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_RELOAD_THE_STUDENT_DATA"], errorMessage);
        }
        await RefreshData();
    }
    private async Task HandleBatchReloadData()
    {
        // Batch reload collects the StudentIds of the selected rows, matching what the single
        // reload sends.
        var studentIds = gridSelectedItems.Select(x => x.StudentId).ToList();
        IsLoaderVisible = true;
        // Same service method as batch report generation, told apart by operationType Data versus
        // Report.
        var response = await _service.BatchGenerateTaxStudentDataReportAsync(TaxStudentProcessId, operationType: "Data", taxStudentIds: studentIds);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            var responseMessage = await response.Content.ReadFromJsonAsync<BatchTaxStudentResponse>();
            // The server's Message is used as a localization key rather than shown as it is.
            notifier.ShowSuccess(_loc[responseMessage.Message ?? ""]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_GENERATE_THE_STUDENT_DATA"], errorMessage);
        }
        await RefreshData();
    }

    private async Task HandleBatchDeleteData()
    {
        // Caps batch deletion at 50 records. With 51 selected, an error is shown and no request is
        // sent, while exactly 50 goes through. The selection is kept so the user can trim it.
        if (gridSelectedItems.Count() > 50)
        {
            notifier.ShowError(_loc["YOU_CAN_ONLY_DELETE_TAX_SLIPS_AT_A_TIME"]);
            return;
        }

        // Batch delete, validate, invalidate and report generation all send record Ids, not
        // StudentIds.
        var taxStudentIds = gridSelectedItems.Select(x => x.Id).ToList();

        IsLoaderVisible = true;
        var response = await _service.BatchDeleteTaxStudentAsync(TaxStudentProcessId, taxStudentIds);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            var responseMessage = await response.Content.ReadFromJsonAsync<BatchTaxStudentResponse>();
            notifier.ShowSuccess(_loc[responseMessage.Message ?? ""]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_DELETE_THE_STUDENT_DATA"], errorMessage);
        }
        await RefreshData();
    }

    private async Task HandleGenerateReportGrid(GridCommandEventArgs args)
    {
        var data = args.Item as TaxStudentModel;
        await HandleGenerateReport(data);
    }
    private async Task HandleGenerateReport(TaxStudentModel data)
    {
        IsLoaderVisible = true;
        // Report generation targets the record Id. The drawer buttons and both command columns
        // labelled generate and regenerate all call this method.
        var response = await _service.GenerateTaxStudentReportAsync(TaxStudentProcessId, data.Id);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_TAX_DATA_SUCCESSFULLY_GENERATED"]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();

            notifier.ShowError(_loc["FAILED_TO_GENERATE_THE_STUDENT_REPORT"], errorMessage);
        }
        await RefreshData();
    }
    // Post method to batch generate reports
    private async Task HandleBatchGenerateReport()
    {
        // Posts operation type Report with the record Ids of the selection; the toolbar wires both
        // its generate and regenerate buttons here.
        var taxStudentIds = gridSelectedItems.Select(x => x.Id).ToList();

        IsLoaderVisible = true;
        var response = await _service.BatchGenerateTaxStudentDataReportAsync(TaxStudentProcessId, operationType: "Report", taxStudentIds: taxStudentIds);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            var responseMessage = await response.Content.ReadFromJsonAsync<BatchTaxStudentResponse>();
            // Here the null-conditional also covers a JSON body that deserializes to null.
            notifier.ShowSuccess(_loc[responseMessage?.Message ?? ""]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_GENERATE_THE_STUDENT_REPORT"], errorMessage);
        }
        await RefreshData();
    }

    private async Task HandleValidateDataGrid(GridCommandEventArgs args)
    {
        var data = args.Item as TaxStudentModel;
        await HandleValidateData(data);
    }

    private async Task HandleValidateData(TaxStudentModel data)
    {
        // Example: StatusType "Data" posts Valid_Data, while "Report" or null posts Valid_Report.
        var status = this.StatusType == "Data" ? "Valid_Data" : "Valid_Report";
        IsLoaderVisible = true;
        // Single validation sends one record Id with the mapped status; HandleBatchValidateData
        // sends the list in one request.
        var response = await _service.UpdateTaxStudentStatusAsync(TaxStudentProcessId, data.Id, status);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_TAX_DATA_SUCCESSFULLY_VALIDATED"]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();

            notifier.ShowError(_loc["FAILED_TO_VALIDATE_THE_STUDENT_DATA"], errorMessage);
        }
        await RefreshData();
    }
    private async Task HandleBatchValidateData()
    {
        // Uses the same mapping as HandleValidateData, applied to every selected record in one
        // request.
        var status = this.StatusType == "Data" ? "Valid_Data" : "Valid_Report";

        var taxStudentIds = gridSelectedItems.Select(x => x.Id).ToList();
        IsLoaderVisible = true;
        var response = await _service.BatchUpdateTaxStudentStatusAsync(TaxStudentProcessId, status, taxStudentIds);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_TAX_DATA_SUCCESSFULLY_VALIDATED"]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();

            notifier.ShowError(_loc["FAILED_TO_VALIDATE_THE_STUDENT_DATA"], errorMessage);
        }
        await RefreshData();
    }

    private async Task HandleInvalidateDataGrid(GridCommandEventArgs args)
    {
        var data = args.Item as TaxStudentModel;
        await HandleInvalidateData(data);
    }
    private async Task HandleInvalidateData(TaxStudentModel data)
    {

        // Marks the record as failed, with Error_Data for the data stage and Error_Report
        // otherwise. A status containing Error makes the validate command appear and the
        // invalidate command disappear.
        var status = this.StatusType == "Data" ? "Error_Data" : "Error_Report";

        IsLoaderVisible = true;
        var response = await _service.UpdateTaxStudentStatusAsync(TaxStudentProcessId, data.Id, status);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_TAX_DATA_SUCCESSFULLY_INVALIDATED"]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();

            notifier.ShowError(_loc["FAILED_TO_INVALIDATE_THE_STUDENT_DATA"], errorMessage);
        }
        await RefreshData();
    }
    private async Task HandleBatchInvalidateData()
    {
        // Same Error_Data or Error_Report choice as the single invalidate, applied to all selected
        // record Ids.
        var status = this.StatusType == "Data" ? "Error_Data" : "Error_Report";

        var taxStudentIds = gridSelectedItems.Select(x => x.Id).ToList();

        IsLoaderVisible = true;
        var response = await _service.BatchUpdateTaxStudentStatusAsync(TaxStudentProcessId, status, taxStudentIds);
        IsLoaderVisible = false;
        StateHasChanged();

        // Handle successful response
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENT_TAX_DATA_SUCCESSFULLY_INVALIDATED"]);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();

            notifier.ShowError(_loc["FAILED_TO_INVALIDATE_THE_STUDENT_DATA"], errorMessage);
        }
        await RefreshData();
    }
    /// <summary>
    /// Requests a file of the CurrentStatus records of this process in the format named by fileType
    /// ("CSV" or "JSON" from the toolbar). The request carries no selection or paging.
    /// </summary>
    private async Task HandleGenerateCsvJson(string fileType)
    {
        IsLoaderVisible = true;
        var response = await _service.GenerateTaxStudentCsvJsonAsync(TaxStudentProcessId, this.CurrentStatus, fileType);
        IsLoaderVisible = false;

        StateHasChanged();
        if (response.IsSuccessStatusCode)
        {
            // The body carries FileName, the Data bytes and MimeType.
            var responseMessage = await response.Content.ReadFromJsonAsync<GenerateTaxSudentCsvJsonResponse>();
            notifier.ShowSuccess(_loc["CSV_GENERATED"]);

            // The bytes are decoded as UTF-8 text and passed, with the name and MIME type, to the
            // JavaScript function saveFile to download.
            await JsRuntime.InvokeVoidAsync("saveFile", responseMessage.FileName, Encoding.UTF8.GetString(responseMessage.Data), responseMessage.MimeType);
        }
        else
        {
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_GENERATE_THE_STUDENT_REPORT_FILE"], errorMessage);
        }
        // Renders again after the download call and the notification have finished.
        StateHasChanged();
    }

    /// <summary>
    /// Resets to an empty model rather than null so the drawer header can still read its name
    /// fields while the drawer is hidden.
    /// </summary>
    private void CloseSelectedItem()
    {
        _selectedItem = new TaxStudentModel();
        showStudentData = false;
        StateHasChanged();
    }
    private void SetupSearchFields(GridReadEventArgs args)
    {

        // The search box adds a composite filter to Request.Filters, so the search text is looked
        // for only when filters exist.
        if (args.Request.Filters.Any())
        {
            // The grid state's SearchFilter holds the current search text in its first descriptor.
            CompositeFilterDescriptor? searchStateFilter = (CompositeFilterDescriptor)_taxStudentGridRef.GetState().SearchFilter;

            // Example: typing smi gives "smi" here. An empty or absent search leaves the request
            // unchanged.
            var _gridCurrentSearch = (searchStateFilter?.FilterDescriptors[0] as FilterDescriptor)?.Value.ToString();
            if (!string.IsNullOrEmpty(_gridCurrentSearch))
            {
                // Request.Filters can also hold filter-menu composites from the columns, so the
                // composite whose first value equals the search text is taken as the search
                // filter.
                foreach (var filter in args.Request.Filters)
                {
                    var compositeFilter = filter as CompositeFilterDescriptor;
                    // A null first value becomes null here and does not match a non-empty search
                    // text.
                    var filterValue = ((compositeFilter.FilterDescriptors[0] as FilterDescriptor).Value)?.ToString();
                    if (_gridCurrentSearch == filterValue)
                    {
                        // Adds Contains filters on LastName and FirstName to that same composite,
                        // so under its logical operator the text can also match names. The
                        // composite becomes StudentIdentifier, LastName and FirstName, each
                        // containing "smi".
                        compositeFilter.FilterDescriptors.Add(new FilterDescriptor
                        {
                            Member = "LastName",
                            MemberType = typeof(string),
                            Value = _gridCurrentSearch,
                            Operator = FilterOperator.Contains
                        });
                        compositeFilter.FilterDescriptors.Add(new FilterDescriptor
                        {
                            Member = "FirstName",
                            MemberType = typeof(string),
                            Value = _gridCurrentSearch,
                            Operator = FilterOperator.Contains
                        });
                        // Stops at the first match so the name filters are added to one composite
                        // only.
                        break;
                    }
                }
            }
        }
    }
    private void OnResultsGridStateChangedHandler(GridStateEventArgs<TaxStudentModel> args)
    {
        // Any filter or search change clears the selection, so batch commands act only on rows
        // picked under the current filter.
        if (args.PropertyName == "FilterDescriptors" || args.PropertyName == "SearchFilter")
        {
            gridSelectedItems = new List<TaxStudentModel>();
        }
    }

    // Page layout: loader, grid with toolbar and columns, student drawer pane
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literals, kept unique within this method so Blazor's diff stays
        // stable; the helper calls use OpenRegion to get their own numbering.
        builder.OpenComponent<TelerikLoaderContainer>(0);
        builder.AddAttribute(1, "Visible", IsLoaderVisible);
        builder.AddAttribute(2, "Text", "Loading...");
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
        builder.OpenComponent<TelerikGrid<TaxStudentModel>>(6);
        builder.AddAttribute(7, "Data", _taxStudentsData);
        builder.AddAttribute(8, "Pageable", true);
        builder.AddAttribute(9, "Sortable", true);
        builder.AddAttribute(10, "Groupable", true);
        builder.AddAttribute(11, "Resizable", true);
        builder.AddAttribute(12, "SelectionMode", GridSelectionMode.Multiple);
        builder.AddAttribute(13, "ScrollMode", GridScrollMode.Scrollable);
        builder.AddAttribute(14, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(15, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteDataGrid));
        // Makes the grid ask for confirmation before raising OnDelete for its built-in Delete
        // command.
        builder.AddAttribute(16, "ConfirmDelete", true);
        builder.AddAttribute(17, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddAttribute(18, "Height", "100%");
        builder.AddAttribute(19, "Width", "100%");
        // SelectedItems and SelectedItemsChanged form a manual two-way binding: the grid reports
        // each change into gridSelectedItems, and the toolbar reads it to show the batch buttons.
        builder.AddAttribute(20, "SelectedItems", gridSelectedItems);
        builder.AddAttribute(21, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<TaxStudentModel>>(this, items => gridSelectedItems = items));
        builder.AddAttribute(22, "PageSize", pageSize);
        builder.AddAttribute(23, "PageSizeChanged", EventCallback.Factory.Create<int>(this, size => pageSize = size));
        builder.AddAttribute(24, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(25);
            settings.AddAttribute(26, "InputType", PagerInputType.Input);
            settings.AddAttribute(27, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        builder.AddAttribute(28, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        builder.AddAttribute(29, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<TaxStudentModel>>(this, OnResultsGridStateChangedHandler));
        builder.AddAttribute(100, "GridColumns", (RenderFragment)BuildColumns);
        // Captures the grid instance that RefreshData and SetupSearchFields call.
        builder.AddComponentReferenceCapture(195, grid => _taxStudentGridRef = (TelerikGrid<TaxStudentModel>)grid);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(197, "div");
        builder.AddAttribute(198, "class", "drawer-pane-student");
        // Hidden with display:none rather than left unrendered, so TaxStudentForm stays mounted
        // and its captured reference stays valid.
        builder.AddAttribute(199, "style", "display: " + (showStudentData ? "block" : "none"));

        builder.OpenElement(200, "div");
        builder.AddAttribute(201, "class", "drawer-header-student");
        builder.OpenElement(202, "div");
        builder.AddAttribute(203, "class", "display-centered");
        builder.OpenElement(204, "h2");
        // The full name is passed through the localizer as a key, and .Value gives the text shown
        // in the header.
        builder.AddContent(205, _loc[_selectedItem.FirstName + " " + _selectedItem.LastName].Value);
        builder.CloseElement();
        builder.OpenElement(207, "button");
        builder.AddAttribute(208, "style", "margin-left:10px;");
        builder.AddAttribute(209, "class", "btn btn-light btn-sm float-right");
        builder.AddAttribute(210, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSelectedItem));
        builder.AddContent(211, "X");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(213, "div");
        builder.AddAttribute(214, "class", "display-centered");
        builder.OpenElement(215, "h2");
        builder.AddContent(216, _loc[_selectedItem.StudentIdentifier ?? ""].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(218, "div");
        builder.AddAttribute(219, "class", "display-centered");
        builder.OpenComponent<TelerikButton>(220);
        builder.AddAttribute(221, "Title", _loc["SHOW_STUDENT_S_PROFILE_IN_A_NEW_TAB"].Value);
        // The lambda reads the field when clicked, so it acts on whichever record the drawer holds
        // at that moment.
        builder.AddAttribute(222, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleViewStudentProfile(_selectedItem)));
        builder.AddAttribute(223, "FillMode", "link");
        builder.AddAttribute(224, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(225, "<i class=\"fal fa-external-link\"></i>&nbsp;");
            content.AddContent(226, _loc["VIEW_STUDENT_S_PROFILE"].Value);
        }));
        builder.CloseComponent();
        // Drawer action buttons follow the status string. Example: Pending_Report adds Regenerate
        // (contains Report), Validate (contains Pending) and Invalidate (no Error). Valid_Data
        // adds Generate report and Invalidate. Error_Data adds only Validate beside Reload and
        // Delete.
        if (CurrentStatus != "Sent_Tax_Student")
        {
            // Each button gets a sequence start spaced apart from the others, so every region
            // keeps a distinct outer number whichever buttons are present.
            AddDrawerButton(builder, 227, "reload-button", () => HandleReloadData(_selectedItem), FontIcon.ArrowRotateCw, "RELOAD_DATA");
            AddDrawerButton(builder, 234, "delete-button", () => HandleDeleteData(_selectedItem), FontIcon.Trash, "DELETE_DATA");
            if (CurrentStatus.Contains("Report"))
            {
                AddDrawerButton(builder, 240, "generate-certificate-button", () => HandleGenerateReport(_selectedItem), FontIcon.FilePdf, "REGENERATE_REPORT");
            }
            if (CurrentStatus.Contains("Pending") || CurrentStatus.Contains("Error"))
            {
                AddDrawerButton(builder, 246, "validate-button", () => HandleValidateData(_selectedItem), FontIcon.Check, "VALIDATE");
            }
            if (CurrentStatus.Contains("Valid_Data"))
            {
                AddDrawerButton(builder, 252, "generate-certificate-button", () => HandleGenerateReport(_selectedItem), FontIcon.FilePdf, "GENERATE_REPORT");
            }
            if (!CurrentStatus.Contains("Error"))
            {
                AddDrawerButton(builder, 258, "invalidate-button", () => HandleInvalidateData(_selectedItem), FontIcon.Cancel, "INVALIDATE");
            }
        }
        builder.CloseElement();

        // Rendered on every pass, even while the drawer is hidden, which lets HandleNameClick call
        // the form as soon as the first render is done.
        builder.OpenComponent<TaxStudentForm>(265);
        builder.AddAttribute(266, "TaxStudentProcessId", TaxStudentProcessId);
        builder.AddAttribute(267, "TaxType", TaxType);
        builder.AddComponentReferenceCapture(268, form => _taxStudentFormRef = (TaxStudentForm)form);
        builder.CloseComponent();

        builder.OpenElement(270, "div");
        builder.AddAttribute(271, "style", "margin-left:10px");
        builder.OpenComponent<TelerikButton>(272);
        builder.AddAttribute(273, "Class", "btn btn-light btn-sm float-left");
        builder.AddAttribute(274, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSelectedItem));
        builder.AddAttribute(275, "ChildContent", (RenderFragment)(content => content.AddContent(276, _loc["CLOSE"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        // Emits the style block as raw markup on every render; it styles the fixed right-side
        // drawer and the button classes the helpers use.
        builder.AddMarkupContent(278, DrawerStyles);
    }

    private void BuildToolBar(RenderTreeBuilder builder)
    {
        // While ReadItems is pending, only a loading label and spinner are drawn; the rest of the
        // toolbar, search box included, is left out until IsGridLoading clears.
        if (IsGridLoading)
        {
            builder.OpenElement(29, "span");
            builder.AddContent(30, _loc["LOADING"].Value);
            builder.AddContent(31, " \u00A0");
            builder.CloseElement();
            builder.OpenComponent<TelerikLoader>(33);
            builder.CloseComponent();
            return;
        }

        // The spacer pushes the following toolbar items to the right.
        builder.AddMarkupContent(34, "<span class=\"k-toolbar-spacer\"></span>");
        // Batch buttons need at least two selected rows and a status other than Sent_Tax_Student.
        // One row or none, or a sent status, shows the hint text instead.
        if (gridSelectedItems.Count() >= 2 && CurrentStatus != "Sent_Tax_Student")
        {
            AddToolBarButton(builder, 35, "delete-button", "Delete", HandleBatchDeleteData, FontIcon.Trash, "DELETE");
            AddToolBarButton(builder, 42, "reload-button", "Reload", HandleBatchReloadData, FontIcon.ArrowRotateCw, "RELOAD");
            if (CurrentStatus.Contains("Report"))
            {
                // Generate and regenerate both call HandleBatchGenerateReport and pass setEnabled,
                // so Enabled is set to true explicitly.
                AddToolBarButton(builder, 49, "generate-certificate-button", "Validate", HandleBatchGenerateReport, FontIcon.FilePdf, "REGENERATE_REPORT", setEnabled: true);
            }
            if (CurrentStatus.Contains("Pending") || CurrentStatus.Contains("Error"))
            {
                AddToolBarButton(builder, 57, "validate-button", "Validate", HandleBatchValidateData, FontIcon.Check, "VALIDATE");
            }
            if (CurrentStatus.Contains("Valid_Data"))
            {
                AddToolBarButton(builder, 64, "generate-certificate-button", "Validate", HandleBatchGenerateReport, FontIcon.FilePdf, "GENERATE_REPORT", setEnabled: true);
            }
            if (!CurrentStatus.Contains("Error"))
            {
                AddToolBarButton(builder, 72, "invalidate-button", "Invalidate", HandleBatchInvalidateData, FontIcon.Cancel, "INVALIDATE");
            }
        }
        else
        {
            builder.OpenElement(79, "span");
            builder.AddContent(80, _loc["SELECT_AT_LEAST_TWO_TAX_SLIPS_TO_UNLOCK_BATCH_COMMANDS"].Value);
            builder.CloseElement();
        }

        builder.OpenComponent<GridSearchBox>(81);
        builder.AddAttribute(82, "Fields", searchFields);
        // Waits 1000 ms after the last keystroke before the grid raises OnRead with the search
        // filter.
        builder.AddAttribute(83, "DebounceDelay", 1000);
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(85);
        builder.AddAttribute(86, "Title", _loc["REFRESH"].Value);
        // Refresh goes through RefreshData, so it also clears the selection and updates
        // ProgressRef.
        builder.AddAttribute(87, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshData));
        builder.AddAttribute(88, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(89, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(91);
        builder.AddAttribute(92, "Title", _loc["DOWNLOAD_CSV"].Value);
        // Both downloads share HandleGenerateCsvJson and differ only in the fileType string.
        builder.AddAttribute(93, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, () => HandleGenerateCsvJson("CSV")));
        builder.AddAttribute(94, "Icon", FontIcon.FileCsv);
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(96);
        builder.AddAttribute(97, "Title", _loc["DOWNLOAD_JSON"].Value);
        builder.AddAttribute(98, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, () => HandleGenerateCsvJson("JSON")));
        builder.AddAttribute(99, "Icon", FontIcon.FileTxt);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // Header checkbox with select-all in the All mode, letting users select the whole set for
        // batch commands.
        builder.OpenComponent<GridCheckboxColumn>(101);
        builder.AddAttribute(102, "SelectAll", true);
        builder.AddAttribute(103, "SelectAllMode", GridSelectAllMode.All);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(105);
        builder.AddAttribute(106, "Field", "FirstName");
        builder.AddAttribute(107, "Title", _loc["FIRST_NAME"].Value);
        // First name is drawn as a link-styled button. The context is cast to TaxStudentModel, and
        // a click opens or closes the drawer for that row through HandleNameClick.
        builder.AddAttribute(108, "Template", (RenderFragment<object>)(taxStudentContext => template =>
        {
            var item = taxStudentContext as TaxStudentModel;
            template.OpenElement(109, "button");
            template.AddAttribute(110, "style", "white-space: nowrap;");
            template.AddAttribute(111, "class", "btn-link");
            template.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
            template.AddContent(113, item.FirstName);
            template.CloseElement();
        }));
        builder.CloseComponent();

        // Each column gets its own region start; only the message column has a fixed width.
        AddColumn(builder, 115, "LastName", "LAST_NAME", null);
        AddColumn(builder, 119, "StudentIdentifier", "STUDENT_IDENTIFIER", null);
        AddColumn(builder, 123, "Message", "MESSAGE", "200px");
        AddColumn(builder, 128, "DateLastModified", "DATE_LAST_MODIFIED", null);

        // The profile column is shown for every status, Sent_Tax_Student included.
        builder.OpenComponent<GridCommandColumn>(132);
        builder.AddAttribute(133, "Width", "150px");
        builder.AddAttribute(134, "Title", _loc["VIEW_STUDENT_S_PROFILE"].Value);
        builder.AddAttribute(135, "ChildContent", (RenderFragment<object>)(context => column =>
        {
            column.OpenComponent<GridCommandButton>(136);
            column.AddAttribute(137, "Title", _loc["SHOW_STUDENT_S_PROFILE_IN_A_NEW_TAB"].Value);
            column.AddAttribute(138, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleViewStudentProfileGrid));
            column.AddAttribute(139, "FillMode", "link");
            column.AddAttribute(140, "Command", "ViewProfile");
            column.AddAttribute(141, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(142, "<i class=\"fal fa-external-link\"></i>&nbsp;");
                content.AddContent(143, _loc["VIEW_PROFILE"].Value);
            }));
            column.CloseComponent();
        }));
        builder.CloseComponent();

        // Per-row command columns follow the same status rules as the drawer and the toolbar, so
        // the three stay consistent.
        if (CurrentStatus != "Sent_Tax_Student")
        {
            AddCommandColumn(builder, 144, "RELOAD_DATA", "100px", "reload-button", "Reload", HandleReloadDataGrid, FontIcon.ArrowRotateCw);
            if (CurrentStatus.Contains("Report"))
            {
                AddCommandColumn(builder, 153, "REGENERATE_REPORT", null, "generate-certificate-button", "Validate", HandleGenerateReportGrid, FontIcon.FilePdf, setEnabled: true);
            }
            if (CurrentStatus.Contains("Pending") || CurrentStatus.Contains("Error"))
            {
                AddCommandColumn(builder, 162, "VALIDATE_DATA", null, "validate-button", "Validate", HandleValidateDataGrid, FontIcon.Check);
            }
            if (CurrentStatus.Contains("Valid_Data"))
            {
                AddCommandColumn(builder, 170, "GENERATE_REPORT", null, "generate-certificate-button", "Validate", HandleGenerateReportGrid, FontIcon.FilePdf, setEnabled: true);
            }
            if (!CurrentStatus.Contains("Error"))
            {
                AddCommandColumn(builder, 179, "INVALIDATE_DATA", null, "invalidate-button", "Invalidate", HandleInvalidateDataGrid, FontIcon.Cancel);
            }
            // Delete goes through the grid's OnDelete handler
            AddCommandColumn(builder, 187, "DELETE", "100px", "delete-button", "Delete", null, FontIcon.Trash);
        }
    }

    /// <summary>
    /// Wraps the column in a region so its inner sequence numbers can start at zero. Width is added
    /// only when given, otherwise the grid sizes the column itself.
    /// </summary>
    private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, string? width)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        if (width != null)
        {
            builder.AddAttribute(2, "Width", width);
        }
        builder.AddAttribute(3, "Title", _loc[titleKey].Value);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a command column holding one GridCommandButton. When onClick is null the command is
    /// left to the grid, as with Delete, which reaches OnDelete through its command name.
    /// setEnabled adds Enabled=true, otherwise the button's default applies.
    /// </summary>
    private void AddCommandColumn(RenderTreeBuilder builder, int sequence, string titleKey, string? width, string cssClass, string command, Func<GridCommandEventArgs, Task>? onClick, FontIcon icon, bool setEnabled = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridCommandColumn>(0);
        if (width != null)
        {
            builder.AddAttribute(1, "Width", width);
        }
        builder.AddAttribute(2, "Title", _loc[titleKey].Value);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<object>)(context => column =>
        {
            column.OpenComponent<GridCommandButton>(0);
            if (setEnabled)
            {
                column.AddAttribute(1, "Enabled", true);
            }
            column.AddAttribute(2, "Class", cssClass);
            column.AddAttribute(3, "Command", command);
            if (onClick != null)
            {
                column.AddAttribute(4, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, onClick));
            }
            column.AddAttribute(5, "Icon", icon);
            column.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Toolbar version of AddCommandColumn. The Func&lt;Task&gt; takes no row because the batch
    /// handlers read gridSelectedItems, and the label is localized from textKey.
    /// </summary>
    private void AddToolBarButton(RenderTreeBuilder builder, int sequence, string cssClass, string command, Func<Task> onClick, FontIcon icon, string textKey, bool setEnabled = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridCommandButton>(0);
        if (setEnabled)
        {
            builder.AddAttribute(1, "Enabled", true);
        }
        builder.AddAttribute(2, "Class", cssClass);
        builder.AddAttribute(3, "Command", command);
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, onClick));
        builder.AddAttribute(5, "Icon", icon);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc[textKey].Value)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Drawer buttons are plain TelerikButtons rather than grid commands, because they act on
    /// _selectedItem outside the grid.
    /// </summary>
    private void AddDrawerButton(RenderTreeBuilder builder, int sequence, string cssClass, Func<Task> onClick, FontIcon icon, string textKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikButton>(0);
        builder.AddAttribute(1, "Class", cssClass);
        builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(3, "Icon", icon);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc[textKey].Value)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Inline CSS for the drawer pane, its header, the centred rows and the button classes
    /// reload-button, delete-button, invalidate-button, validate-button and
    /// generate-certificate-button.
    /// </summary>
    private const string DrawerStyles = "<style>\n    .drawer-pane-student {\n        background-color: #fff;\n        transition: transform 0.3s;\n        box-shadow: -5px 0 5px rgba(0, 0, 0, 0.2);\n        overflow: hidden;\n        position: fixed;\n        top: 0px;\n        z-index: 100;\n        overflow-y: auto;\n        right: 0;\n        min-height: 100%; /* Ensure at least 100% height */\n        height: 100%; /* Allow the height to adjust based on content */\n        padding-top: 50px;\n        padding-bottom: 10px;\n        width: 60%;\n    }\n\n    .drawer-header-student {\n        font-size: 30px;\n        font-weight: bold;\n        padding: 10px;\n        background: linear-gradient(to right, #3A3B70, #6A5ACD);\n        color: white;\n        border-bottom: 2px solid #0073e6;\n        margin-bottom: 20px;\n        width: 100%;\n        height: 100px;\n    }\n\n    .display-centered {\n        display: flex;\n        justify-content: center;\n        align-content: center;\n    }\n\n    .delete-button {\n        background-color: #474747;\n        color: white;\n        border-color: #474747;\n        margin: 5px;\n    }\n\n    .reload-button {\n        background-color: #0d6efd;\n        color: white;\n        border-color: #0d6efd;\n        margin: 5px;\n    }\n\n    .invalidate-button {\n        background-color: #FF3838;\n        color: white;\n        border-color: #FF3838;\n        margin: 5px;\n    }\n\n    .validate-button {\n        background-color: green;\n        color: white;\n        border-color: green;\n        margin: 5px;\n    }\n\n    .generate-certificate-button {\n        background-color: #FFE638;\n        color: white;\n        border-color: #FFE638;\n        margin: 5px;\n    }\n</style>";
}
