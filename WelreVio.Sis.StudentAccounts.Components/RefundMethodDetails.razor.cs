/*
 * Code-behind for a Blazor form that creates or edits a refund method. OnInitializedAsync loads
 * the charge-type transaction types and the localized period and date options.
 * OnParametersSetAsync then loads the entity whenever the id parameter changes and splits those
 * types into an available list and a selected list. ListBox transfers move types between the two
 * lists, and grid events add, edit or remove percentage rows on the entity. SaveItem writes the
 * selected types into the entity, then calls add or update and navigates up one level once the
 * notifier accepts the response.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;


namespace WelreVio.Sis.StudentAccounts.Components;
public partial class RefundMethodDetails : ComponentBase
{
    #region Parameters  and cascading params

    [Parameter] public int id { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent? notifier { get; set; }

    #endregion

    #region services
    [Inject] private ITransactionTypesService _transactionTypeService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private IRefundMethodsService _crudService { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    #endregion

    #region Data Items and widgets
    private TelerikComboBox<TransactionTypeListModel, int?> transactionCodesCombo { get; set; } = default!;
    private bool isSaving { get; set; }
    private RefundMethodEditModel _entity { get; set; } = new RefundMethodEditModel();
    private TelerikForm _form { get; set; } = new TelerikForm();
    List<TransactionTypeListModel> feeTransactionTypes { get; set; } = new();
    List<TransactionTypeListModel> transactionTypes { get; set; } = new();
    IEnumerable<TransactionTypeListModel> selectedSourceTransactionTypes { get; set; } = Array.Empty<TransactionTypeListModel>();
    IEnumerable<TransactionTypeListModel> selectedTargetTransactionTypes { get; set; } = Array.Empty<TransactionTypeListModel>();
    IEnumerable<TransactionTypeListModel> selectedTransactionTypes { get; set; } = Array.Empty<TransactionTypeListModel>();

    /// <summary>
    /// Temporary ids for percentage rows created here, counted upward from this value: the first
    /// new row gets -100, the next -99, and so on.
    /// </summary>
    private int localId = -100;
    /// <summary>
    /// Starts at -1 so the first parameter set with any other id loads or creates the entity; later
    /// renders with an unchanged id skip the reload.
    /// </summary>
    private int _id { get; set; } = -1;
    List<SelectOptionModel> periodOptions { get; set; } = new();
    List<SelectOptionModel> dateOptions { get; set; } = new();
    #endregion

    #region Methods
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }
    protected override async Task OnInitializedAsync()
    {
        await RefreshTransactionCodes();
        periodOptions = new()
        {
           new() { Code = "T", Name= _loc["TERM"] },
           new() { Code = "P", Name =_loc["PROGRAM"] }
        };

        dateOptions = new()
        {
           new() { Code = "L", Name= _loc["LAST_DATE_ATTENDED"] },
           new() { Code = "D", Name=_loc["WITHDRAWAL_DATE"] }
        };

    }
    protected override async Task OnParametersSetAsync()
    {
        if (id != _id)
        {
            _id = id;

            // An id of 0 means a new refund method, so a blank model is used and nothing is
            // fetched.
            if (id == 0)
            {
                _entity = new RefundMethodEditModel();
            }
            else
            {
                _entity = await _crudService.GetAsync(id);
                ResetSelectedTransactionTypes();
            }

        }
    }
    private async Task RefreshTransactionCodes()
    {
        var codes = await _transactionTypeService.GetListAsync();
        // Only types whose ChargeOrPayment is "C" are offered.
        transactionTypes = codes.Where(w => w.ChargeOrPayment == "C").ToList();

        // Both fields point to the same list, which ResetSelectedTransactionTypes uses as the full
        // pool. Transfer copies its inputs, so this pool stays intact when items move between list
        // boxes.
        feeTransactionTypes = transactionTypes;

        ResetSelectedTransactionTypes();
    }
    async Task SaveItem()
    {
        isSaving = true;
        // Replaces the percentages collection with a new list instance that holds the same items.
        _entity.RefundMethodPercents = _entity.RefundMethodPercents.ToArray().ToList();

        // The saved set of transaction types is rebuilt from the selected list box, so it always
        // matches what the user sees there.
        _entity.RefundMethodTransactionTypes = selectedTransactionTypes.Select(s => new RefundMethodTransactionTypeModel
        {
            TransactionTypeId = s.Id,
        }).ToList();

        HttpResponseMessage? response;
        // A positive Id means a stored record, which is updated; any other Id is added as new.
        if (_entity.Id > 0)
        {
            response = await _crudService.UpdateAsync(_entity);

        }
        else
        {
            response = await _crudService.AddAsync(_entity);
        }

        if (await notifier!.IsOkResponse(response, _loc["SAVED"]))
        {
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            // Saving is cleared only on failure so the form can be submitted again; on success the
            // page is left instead.
            isSaving = false;
        }
    }
    private async Task HandleTransactionTypeListRefreshClick()
    {
        await RefreshTransactionCodes();
        // Reopens the combo box so the refreshed list is shown right away.
        transactionCodesCombo.Open();
    }
    #region Transaction Codes
    void OnTrxCodeTransfer(ListBoxTransferEventArgs<TransactionTypeListModel> args)
    {
        // Any destination other than the selected box is treated as a move back to the available
        // list.
        if (args.DestinationListBoxId == "selectedTransactionCodesListBox")
        {
            var (origin, destination) = Transfer(transactionTypes, selectedTransactionTypes, args.Items);
            transactionTypes = origin.OrderBy(o => o.Name).ToList();
            selectedTransactionTypes = destination.OrderBy(o => o.Name).ToList();
            // Clears the highlighted items in the list box the items were moved out of.
            selectedSourceTransactionTypes = Enumerable.Empty<TransactionTypeListModel>();
        }
        else
        {
            var (origin, destination) = Transfer(selectedTransactionTypes, transactionTypes, args.Items);
            selectedTransactionTypes = origin.OrderBy(o => o.Name).ToList();
            transactionTypes = destination.OrderBy(o => o.Name).ToList();
            selectedTargetTransactionTypes = Enumerable.Empty<TransactionTypeListModel>();
        }
        // Keeps the entity in step after each move, even before saving.
        _entity.RefundMethodTransactionTypes = selectedTransactionTypes.Select(s => new RefundMethodTransactionTypeModel
        {
            TransactionTypeId = s.Id,
        }).ToList();
    }
    /// <summary>
    /// Works on copies: it removes payload items from origin by Id and appends them to destination.
    /// For example, origin [A(1), B(2)] with payload [B] yields origin [A] and destination plus B.
    /// Destination is not checked for duplicates.
    /// </summary>
    private (IEnumerable<TransactionTypeListModel> origin, IEnumerable<TransactionTypeListModel> destination) Transfer(IEnumerable<TransactionTypeListModel> origin, IEnumerable<TransactionTypeListModel> destination, IEnumerable<TransactionTypeListModel> payload)
    {
        var newOrigin = origin.ToList();
        var newDestination = destination.ToList();

        newOrigin.RemoveAll(x => payload.Select(e => e.Id).Contains(x.Id));
        newDestination.AddRange(payload);
        return (newOrigin, newDestination);
    }
    private void ResetSelectedTransactionTypes()
    {
        transactionTypes = feeTransactionTypes;
        selectedTransactionTypes = new List<TransactionTypeListModel>();

        // Picks the pool items whose Id appears in the entity's transaction types. Any stored Id
        // with no match in the charge-type pool is left out of the selected list.
        var selected = feeTransactionTypes.Where(w => _entity.RefundMethodTransactionTypes.Select(s => s.TransactionTypeId).Contains(w.Id)).ToList();
        (var newTransactionTypes, var newSelected) = Transfer(transactionTypes, selectedTransactionTypes, selected);

        transactionTypes = newTransactionTypes.OrderBy(o => o.Name).ToList();
        selectedTransactionTypes = newSelected.OrderBy(o => o.Name).ToList();
    }
    #endregion
    #region Percentages
    void CreateRefundPercent()
    {
        // Each new row starts at zero percentages and is tied to the current entity Id.
        _entity.RefundMethodPercents.Add(new RefundMethodPercentModel()
        {
            RefundMethodModelId = _entity.Id,
            MaxEnrollPercent = 0,
            PercentToRefund = 0,
            Id = localId++,
        });

        _entity.RefundMethodPercents = _entity.RefundMethodPercents.ToArray().ToList();
    }
    void RemoveRefundPercentItem(RefundMethodPercentModel item)
    {
        // Rows are matched by Id rather than by reference, because grid items may be copies.
        var found = _entity.RefundMethodPercents.FirstOrDefault(w => w.Id == item.Id);
        _entity.RefundMethodPercents.Remove(found!);

        // After a removal, the remaining rows are reordered by MaxEnrollPercent.
        _entity.RefundMethodPercents = _entity.RefundMethodPercents.ToArray().OrderBy(o => o.MaxEnrollPercent).ToList();

    }
    void OnUpdatePercent(GridCommandEventArgs args)
    {
        var newItem = args.Item as RefundMethodPercentModel;
        var found = _entity.RefundMethodPercents.FirstOrDefault(w => w.Id == newItem!.Id);

        if (found is not null)
        {
            // When a row switches to prorata, its refund percent is forced to 0. For example, a
            // non-prorata row at 50 that is edited to prorata stores 0.
            if (!found.IsProrata && newItem!.IsProrata)
            {
                newItem.PercentToRefund = 0;
            }
            // The edited values are copied onto the stored row. If no stored row has the edited
            // row's Id, the edit is dropped.
            found.IsProrata = newItem!.IsProrata;
            found.MaxDaysComplete = newItem.MaxDaysComplete;
            found.MaxEnrollPercent = newItem.MaxEnrollPercent;
            found.PercentToRefund = newItem.PercentToRefund;
        }
    }
    #endregion

    #endregion
}
