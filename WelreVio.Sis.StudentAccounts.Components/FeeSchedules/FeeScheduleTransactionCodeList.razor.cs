using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.StudentAccounts.Components.FeeSchedules;

public partial class FeeScheduleTransactionCodeList
{

    #region Injections

    [Inject] private ITransactionTypesService _typesService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    #endregion

    #region Parameters

    [Parameter] public int FeeScheduleId { get; set; }
    [Parameter] public FeeScheduleVersionModel Model { get; set; } = new FeeScheduleVersionModel();

    #endregion

    [Parameter] public EventCallback<bool> OnComponentCanSave { get; set; }

    #region Cascade Parameters

    [CascadingParameter] private bool isReadonly { get; set; } = default!;

    #endregion

    private bool _showAdd { get; set; }
    private int _id { get; set; }
    private bool _loaded;
    private TransactionTypeListModel[] _trxTypes { get; set; } = [];
    private List<TransactionTypeListModel> _availableTrxTypes { get; set; } = [];

    /// <summary>
    /// Reloads the charge codes only when the bound version changes, so re-renders from the parent
    /// keep the user's pending picks.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (!_loaded || Model.Id != _id)
        {
            _loaded = true;
            _id = Model.Id;

            // Get transaction types
            var types = await _typesService.GetListAsync(true);
            // Only charge codes ("C") can be picked for a schedule; payment codes are dropped
            // here.
            _trxTypes = types.Where(w => w.ChargeOrPayment == "C").ToArray();

            // Force this to refresh, containing any changes made in the details while on another tab. (Such as the Type object)
            // Assigning a new list instance makes the details below rebuild with the current
            // items.
            Model.FeeScheduleTransactionTypes = [.. Model.FeeScheduleTransactionTypes.ToArray()];
        }
    }

    private async Task HandleSelectCodesClick()
    {
        // Disable save and back buttons while new form is open
        await OnComponentCanSave.InvokeAsync(false);

        // Get transactions that are currently selected
        List<int> existingTrxTypeIds = [.. Model.FeeScheduleTransactionTypes.Select(s => s.TransactionTypeId)];

        // Bind new transaction types
        _availableTrxTypes = [.. _trxTypes];
        // Checks each code already in the version, so the window opens showing the current
        // selection.
        foreach (var item in _availableTrxTypes)
        {
            item.IsSelected = existingTrxTypeIds.Contains(item.Id);
        }
        _showAdd = true;
    }


    private async Task HandleCancelNewClick()
    {
        _showAdd = false;
        await OnComponentCanSave.InvokeAsync(true);

    }

    /// <summary>
    /// Applies the window's picks: adds newly checked codes once each and removes unchecked ones,
    /// leaving existing entries and their rates untouched.
    /// </summary>
    private async Task HandleDoneNewClick()
    {
        foreach (var tt in _availableTrxTypes)
        {
            // Add selected items to schedule
            if (tt.IsSelected && !Model.FeeScheduleTransactionTypes.Any(w => w.TransactionTypeId == tt.Id))
            {
                // New rows get negative ids counting down from -100 (-100, -101, ...), so they
                // never clash with each other or with positive saved ids.
                Model.FeeScheduleTransactionTypes.Add(new FeeScheduleTransactionTypeModel
                {
                    Id = _nextId--,
                    TransactionTypeId = tt.Id,
                    TransactionTypeName = tt.Name,
                    Rates = [],
                    FeeScheduledName = Model.Name
                });
            }

            // Remove items that are no longer selected
            if (!tt.IsSelected)
            {
                var item = Model.FeeScheduleTransactionTypes.FirstOrDefault(w => w.TransactionTypeId == tt.Id);
                if (item != null)
                {
                    this.Model.FeeScheduleTransactionTypes.Remove(item);
                }
            }
        }

        // Force this to refresh, containing any changes made in the details while on another tab. (Such as the Type object)
        Model.FeeScheduleTransactionTypes = [.. Model.FeeScheduleTransactionTypes.ToArray()];

        // Done, hide add and enable save and back buttons
        _showAdd = false;

        // Re-enables save and back, which were turned off when the window opened.
        await OnComponentCanSave.InvokeAsync(true);
    }

    private string GetCheckBoxId(TransactionTypeListModel item)
    {
        return $"trxCheckBox{item.Id}";
    }

    /// <summary>
    /// Counts down across every Update in this component's lifetime, never reset.
    /// </summary>
    private int _nextId = -100;

}
