/*
 * Code-behind for a Blazor page that shows, creates and edits a transaction type. Initialization
 * builds the charge and payment choices from localized strings, then loads bank accounts and the
 * active descriptions for the id. Each parameter set either starts a blank model when id is 0 or
 * fetches the stored entity with its project, grant and bank account lists. Saving checks the
 * model, then updates or adds it and returns to the parent page on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection.PortableExecutable;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Exceptions;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Helper;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components;

public partial class TransactionTypeDetails
{
    /// <summary>
    /// Zero means a new transaction type is being created, and any other value is the stored record
    /// to load.
    /// </summary>
    [Parameter] public int id { get; set; } = 0;

    [Inject]
    private IGrantsService _grantsService { get; set; } = null!;

    [Inject]
    private IProjectsService _projectsService { get; set; } = null!;

    [Inject]
    private IBankAccountsService _bankAccountService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    [Inject]
    IHttpClientFactory _httpClientFactory { get; set; } = null!;

    [Inject]
    private ITransactionDescriptionsService _trxDescriptionsService { get; set; } = null!;

    [Inject]
    private ITransactionTypesService _crudService { get; set; } = null!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    /// <summary>
    /// The placeholder with Id -1 is replaced in OnParametersSetAsync, but OnInitializedAsync runs
    /// first and reads it.
    /// </summary>
    private TransactionTypeEditModel _entity { get; set; } = new() { Id = -1 };

    [CascadingParameter] private bool isReadonly { get; set; }

    private List<SelectOptionModel> _transTypes { get; set; } = new();
    private List<BankAccountListModel> _bankAccountList { get; set; } = new();

    private List<TransactionDescriptionModel> _associatedDescriptions { get; set; } = new();

    private List<ProjectModel> _projects { get; set; } = new();
    private List<GrantModel> _grants { get; set; } = new();

    private string? _selectedTransType { get; set; }


    private TelerikForm _form { get; set; } = new TelerikForm();
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        _transTypes.Add(new SelectOptionModel() { Code = "C", Name = _loc["CHARGE_TRANSACTION"] });
        _transTypes.Add(new SelectOptionModel() { Code = "P", Name = _loc["PAYMENT_TRANSACTION"] });

        foreach (TimeZoneInfo z in
                 TimeZoneInfo.GetSystemTimeZones())
        {
            Console.WriteLine(z.DisplayName + " : " + z.Id);
        }

        _bankAccountList = await _bankAccountService.GetListAsync(true, _entity.DefaultBankAccountId).ConfigureAwait(true);
        var descriptions = await _trxDescriptionsService.GetListByTransactionTypeAsync(id).ConfigureAwait(true);
        // Only descriptions whose IsActive is true are shown, so inactive ones linked to this type
        // are hidden.
        _associatedDescriptions = descriptions.Where(x => x.IsActive == true).ToList();
    }



    protected override async Task OnParametersSetAsync()
    {
        if (id == 0)
        {
            _entity = new TransactionTypeEditModel();
        }
        else
        {
            _entity = await _crudService.GetAsync(id);
            // Maps the stored code to its display name. "P" gives the payment label, and a code
            // other than C or P gives null. This works because _transTypes is filled during
            // initialization, which Blazor finishes before calling this method.
            _selectedTransType = _transTypes.FirstOrDefault(w => w.Code == _entity.ChargeOrPayment)?.Name;
            _projects = await _projectsService.GetListAsync(true,_entity.ProjectId);
            _grants = await _grantsService.GetListAsync(true, _entity.GrantId);
            _bankAccountList = await _bankAccountService.GetListAsync(true, _entity.DefaultBankAccountId).ConfigureAwait(true);
        }

    }

  /// <summary>
  /// Marking a type as both financial aid and usable in the student portal is refused. If either
  /// flag is false or null, the model passes.
  /// </summary>
  private bool IsValid()
    {
        if (_entity.IsFinancialAid == true && _entity.UseInStudentPortal == true)
        {
            return false;
        }
        return true;
    }

    private async Task SaveItem()
    {
        if (!IsValid())
        {
            return;
        }

        HttpResponseMessage result;
        // A positive Id means the record exists and is updated. Zero or a negative Id, such as the
        // -1 placeholder, is added as new.
        if(_entity.Id > 0)
        {
            result = await _crudService.UpdateAsync(_entity);
        }
        else 
        {
            result = await _crudService.AddAsync(_entity);
        }
        
        // For any other status the user stays on the form, and no message is set here.
        if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }

    /// <summary>
    /// A ChargeOrPayment that is null or empty fails, so a code must be chosen.
    /// </summary>
    private bool IsValidChargeOrPayment()
    {
        return !string.IsNullOrEmpty(_entity.ChargeOrPayment);
    }


}
