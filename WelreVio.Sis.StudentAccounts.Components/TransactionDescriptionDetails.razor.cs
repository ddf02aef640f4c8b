/*
 * Loads one transaction description for editing, or starts a blank one when id is 0, along with
 * the transaction types the user can pick from. Picked types are held as plain ids in
 * _selectedTransactionTypes. SaveItem turns those ids back into the entity's TransactionTypes,
 * then updates or adds the record. Only an OK or Created response shows the localized saved notice
 * and calls NavigateUpOneLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.StudentAccounts.Components;

public partial class TransactionDescriptionDetails : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    public TransactionDescriptionModel _entity { get; set; } = new TransactionDescriptionModel();

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    [Inject]
    private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = null!;

    [Inject]
    private ITransactionTypesService _transactionTypesService { get; set; } = null!;

    [Inject]
    private ITransactionDescriptionsService _service { get; set; } = null!;

    [CascadingParameter]
    private bool isReadonly { get; set; } = false;

    public List<TransactionTypeListModel> _transactionTypesList { get; set; } = new List<TransactionTypeListModel>();
    public List<int> _selectedTransactionTypes { get; set; } = new List<int>();

    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        if (id == 0) 
        {
            _entity = new TransactionDescriptionModel();
        }
        else
        {
            _entity = await _service.GetAsync(id);
            // Only the ids are kept, so a loaded entity with types 3 and 7 starts with [3, 7]
            // selected.
            _selectedTransactionTypes = _entity.TransactionTypes.Select(x => x.Id).ToList();
        }

        // Runs after both branches, so the type list is fetched for new and existing records
        // alike.
        _transactionTypesList = await _transactionTypesService.GetListAsync();
    }

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    private bool IsValid()
    {
        // Only a null or empty Description blocks saving; text made only of spaces passes.
        return !String.IsNullOrEmpty(_entity.Description);
    }

    private async Task SaveItem()
    {
        if (!IsValid())
        {
            return;
        }

        // Replacing the list rather than adding to it drops any types the user deselected; each
        // new entry carries only its Id.
        _entity.TransactionTypes = new List<TransactionTypeListModel>();

        _selectedTransactionTypes.ForEach((t) => {
            _entity.TransactionTypes.Add(
                new TransactionTypeListModel()
                {
                    Id = t
                }
            );
        });
        
        // An Id of 0 or less marks a record not yet stored, so it is added; any positive Id is
        // updated.
        var response = _entity.Id > 0 ? await _service.UpdateAsync(_entity) : await _service.AddAsync(_entity);

        // Any other status keeps the user on the page and shows no message here.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["TRANSACTION_DESCRIPTION_SAVED"]);
            _navigationManager.NavigateUpOneLevel();
        }
    }
}
