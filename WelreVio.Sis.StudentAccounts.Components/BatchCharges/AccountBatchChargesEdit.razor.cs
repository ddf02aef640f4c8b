/*
 * Shows one charge batch by its id and lets the user edit its summary, open screens that add
 * student charges to it, and post, cancel or save it. RefreshData loads the batch summary with its
 * detail and exception lists, then the term list and the charge-type list. It runs on first load
 * and again from the refresh button. Navigation handlers build routes under the batch's own id.
 * Post, cancel and save send the model to the charge batch service and report the result through
 * the cascaded notifier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelreVio.Sis.StudentAccounts.Components.BatchCharges;

public partial class AccountBatchChargesEdit : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    /// <summary>
    /// A new list is built on every read; the first size, 30, matches the default pageSize below.
    /// </summary>
    private List<int?> _gridPageSizes => new List<int?> { 30, 50, 100, null };

    /// <summary>
    /// Null until the grid has rendered, so code using it must allow for that.
    /// </summary>
    private TelerikGrid<BatchChargeDetailModel> gridRef { get; set; }

    [Inject]
    private ITransactionTypesService _transactionTypeService { get; set; }

    [Inject]
    private ITermsService _termService { get; set; }

    [Inject]
    private IChargeBatchesService _chargeBatchService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    private bool pageable { get; set; } = true;
    private int pageSize { get; set; } = 30;
    private BatchChargeSummaryModel Model { get; set; } = new BatchChargeSummaryModel();
    private List<BatchChargeDetailModel> batchChargeDetails { get; set; } = new List<BatchChargeDetailModel>();
    private List<BatchChargeExceptionModel> batchChargeExceptions { get; set; } = new List<BatchChargeExceptionModel>();
    private IEnumerable<BatchChargeDetailModel> selectedDetailItems { get; set; } = new List<BatchChargeDetailModel>();
    private List<TermListModel> termsList { get; set; } = new List<TermListModel>();
    private List<TransactionTypeListModel> chargeTypesList { get; set; } = new List<TransactionTypeListModel>();

    /// <summary>
    /// Runs before the first render, so the grid rebind in RefreshData is skipped on this first
    /// load.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }

    /// <summary>
    /// The term and charge-type lookups read default ids from the summary, so the summary must load
    /// first.
    /// </summary>
    private async Task RefreshData()
    {
        Model = await _chargeBatchService.GetBatchChargeSummaryDetailsAsync(id);
        // Copies the model's collections into lists for binding to the grid and the exceptions
        // view.
        batchChargeDetails = Model.BatchChargeDetails.ToList();
        batchChargeExceptions = Model.BatchChargeExceptions.ToList();
        termsList = await _termService.GetListAsync(true, Model.DefaultTermId);

        var transactionTypes = await _transactionTypeService.GetListAsync(true, Model.DefaultChargeTypeId);
        // Keeps only types whose ChargeOrPayment is "C" and sorts them by name for the picker.
        chargeTypesList = transactionTypes
            .Where(w => w.ChargeOrPayment == "C")
            .OrderBy(o => o.Name)
            .ToList();

        // Makes an already rendered grid read batchChargeDetails again after a manual refresh.
        gridRef?.Rebind();
    }

    private void HandleEditStudentClick(int trxId)
    {
        _navigationManager.NavigateTo($"/studentaccounts/transactions/batchcharge/{id}/{trxId}");
    }

    private async Task HandleRefreshClick()
    {
        await RefreshData();
    }

    private void HandleNewFileImportClick()
    {
        _navigationManager.NavigateTo($"/studentaccounts/transactions/batchcharge/{id}/fileimport");
    }

    private void HandleNewStudentGroupClick()
    {
        _navigationManager.NavigateTo($"/studentaccounts/transactions/batchcharge/{id}/studentgroup");
    }

    private void HandleNewStudentClick()
    {
        // Uses the same route as the edit handler, with 0 in place of a transaction id.
        _navigationManager.NavigateTo($"/studentaccounts/transactions/batchcharge/{id}/0");
    }

    private async Task HandlePostBatchClick()
    {
        // The local status is set before the service call; it is not read again in this method.
        Model.Status = BatchChargeSummaryStatusEnum.Posted;
        var result = await _chargeBatchService.PostBatch(Model.Id);
        if (result.IsSuccess)
        {
            notifier.ShowSuccess(_loc["BATCH_POSTED"]);
            // Leaves the page only on success; on failure the user stays here with an error shown.
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            notifier.ShowError(_loc["POSTING_FAILED"]);
        }
    }

    private async Task HandleCancelBatchClick()
    {
        Model.Status = BatchChargeSummaryStatusEnum.Canceled;
        var result = await _chargeBatchService.CancelBatch(Model.Id);
        if (result.IsSuccess)
        {
            notifier.ShowSuccess(_loc["BATCH_CANCELED"]);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            notifier.ShowError(_loc["CANCEL_BATCH_FAILED"]);
        }
    }

    private void HandleReturnButtonClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    private async Task HandleSaveBatchInfo()
    {
        // Sends the whole summary model; nothing is reloaded afterwards and the page stays open
        // either way.
        var result = await _chargeBatchService.UpdateBatch(Model);
        if (result.IsSuccess)
        {
            notifier.ShowSuccess(_loc["BATCH_SUMMARY_SAVED"]);
        }
        else
        {
            notifier.ShowError(_loc["SAVE_BATCH_FAILED"]);
        }
    }
}
