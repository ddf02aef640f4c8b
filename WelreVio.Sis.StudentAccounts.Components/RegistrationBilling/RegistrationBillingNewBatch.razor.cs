/*
 * A Blazor page that gathers the criteria for a new registration billing batch and posts them to
 * the student accounts API as one model. On first render it loads the lookup lists and preselects
 * the catalog or billing method when only one exists. The fee schedule choices are always filtered
 * to the chosen billing method, so changing the method clears the picked schedules and reloads
 * them. A successful post reports the new batch id and returns to the overview page, while a
 * failure shows the API's error text and resets the save flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.StudentAccounts.Components.RegistrationBilling;

[Route("/studentaccounts/registrationbilling/new")]
public partial class RegistrationBillingNewBatch : ComponentBase
{
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = default!;
    [CascadingParameter]
    private bool isReadonly { get; set; } = default!;

    /// <summary>
    /// Set at the start of a submit and reset only on failure, so after a successful post it stays
    /// true while the page navigates away.
    /// </summary>
    private bool _saveClicked { get; set; } = false;

    [Inject]
    private IShiftsService _shiftService { get; set; } = default!;

    [Inject]
    private ITermsService _termService { get; set; } = default!;

    [Inject]
    private IProgramsService _programService { get; set; } = default!;

    [Inject]
    private IStudentGroupsService _studentGroupService { get; set; } = default!;

    [Inject]
    private IFeeSchedulesService _feeScheduleService { get; set; } = default!;

    [Inject]
    private IBillingMethodsService _billingMethodService { get; set; } = default!;

    [Inject]
    private ICatalogsService _catalogService { get; set; } = default!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = default!;

    /// <summary>
    /// Bound form state, serialized as-is as the POST body in HandleNewBatchSubmit.
    /// </summary>
    private NewBatchModel batchModel { get; set; } = new NewBatchModel();

    private List<CatalogModel> catalogList { get; set; } = [];
    private List<BillingMethodListModel> billingMethodList { get; set; } = [];
    private List<FeeScheduleListModel> feeScheduleList { get; set; } = [];
    private List<StudentGroupListModel> studentGroupList { get; set; } = [];
    private List<ProgramListModel> programList { get; set; } = [];
    private List<TermListModel> termList { get; set; } = [];
    private List<ShiftModel> shiftList { get; set; } = [];

    /// <summary>
    /// Starts as an empty model rather than null, and every lookup that assigns it falls back to
    /// new(), so it is never null.
    /// </summary>
    private BillingMethodListModel selectedBillingMethod { get; set; } = new BillingMethodListModel();

    protected override async Task OnInitializedAsync()
    {
        // The lists load one after another, and each await finishes before the next request
        // starts.
        catalogList = await _catalogService.GetListAsync();

        billingMethodList = await _billingMethodService.GetListAsync();

        studentGroupList = await _studentGroupService.GetListAsync(false);

        programList = await _programService.GetListAsync();

        termList = await _termService.GetListAsync(true, null);

        shiftList = await _shiftService.GetListAsync();

        // With zero or several catalogs nothing is preselected and CatalogId stays null.
        if (catalogList.Count == 1)
        {
            batchModel.CatalogId = catalogList.First().Id;
        }


        // Preselects the only billing method and keeps selectedBillingMethod in step with the id.
        if (billingMethodList.Count == 1)
        {
            batchModel.BillingMethodId = billingMethodList.First().Id;
            selectedBillingMethod = billingMethodList.FirstOrDefault() ?? new();
        }

        // Runs after the preselection so the filter sees the chosen method; with none chosen
        // BillingMethodId is 0, so only schedules whose BillingMethodId is 0 are kept.
        await RefreshFeeScheduleList();
    }

    private async Task HandleNewBatchSubmit()
    {
        _saveClicked = true;
        // Relies on a client named "StudentAccountsAPI" registered with the factory, which
        // supplies the base address for the relative path below.
        var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

        int addItem = 0;

        HttpResponseMessage response;
        // Only exceptions thrown while sending are caught here; a non-success status code is
        // handled in the else branch instead.
        try
        {
            response = await httpClient.PostAsJsonAsync("RegistrationBillingProcess", batchModel);
        }
        catch (Exception ex)
        {
            notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], ex.Message);
            _saveClicked = false;
            return;
        }
        if (response.IsSuccessStatusCode)
        {
            BatchPostResponse? responseResult = await response.Content.ReadFromJsonAsync<BatchPostResponse?>();

            // The null-forgiving operator assumes a successful response always carries a JSON body
            // with a batch id.
            addItem = responseResult!.BatchId;
            // The localized text holds an {id} placeholder, so a batch id of 42 replaces it with
            // "42".
            notifier.ShowSuccess(_loc["BATCH_ID_SUBMITTED_FOR_PROCESSING"].Value.Replace("{id}", addItem.ToString()));
            batchModel.BatchId = addItem;

            // redirect back to overview page
            _navigationManager.NavigateTo("/studentaccounts/registrationbilling", forceLoad: false);
        }
        else
        {
            // Request failed — read the error message from the API
            string errorText = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], errorText);

            _saveClicked = false;
        }
    }

    private void HandleCancelNewBatch()
    {
        _navigationManager.NavigateTo("/studentaccounts/registrationbilling", forceLoad: false);
    }

    private async Task HandleBillingMethodValueChanged(int id)
    {
        batchModel.BillingMethodId = id;
        // An id missing from the list yields an empty model instead of null.
        selectedBillingMethod = billingMethodList.FirstOrDefault(w => w.Id == id) ?? new();
        // The fee schedule choices depend on the method, so they are reloaded on every change; ids
        // already picked in FeeScheduleList are cleared.
        batchModel.FeeScheduleList = [];
        await RefreshFeeScheduleList();
        // Forces a re-render because the fee schedule list was replaced after an await.
        StateHasChanged();
    }

    private async Task RefreshFeeScheduleList()
    {
        var feeSchedules = await _feeScheduleService.GetFeeSchedulesAsync(true, null);
        // Fetches every schedule and filters on the client each time, so billing method 3 keeps
        // only schedules whose BillingMethodId is 3.
        feeScheduleList = feeSchedules.Where(w => w.BillingMethodId == batchModel.BillingMethodId).ToList();
    }

    private class NewBatchModel
    {
        public int BatchId { get; set; }

        public int? CatalogId { get; set; }

        /// <summary>
        /// The range starts at 1, so the default 0 fails validation until a billing method is
        /// chosen.
        /// </summary>
        [Required]
        [Range(1, int.MaxValue, ErrorMessage = "Billing Method is required")]
        public int BillingMethodId { get; set; }

        public int? ProgramId { get; set; }

        public int? TermId { get; set; }

        public DateOnly? LowPaymentPeriodStartDate { get; set; }
        public DateOnly? HighPaymentPeriodStartDate { get; set; }

        public int? ShiftId { get; set; }
        public DateTime? LowStartDate { get; set; }
        public DateTime? HighStartDate { get; set; }
        public int? StudentGroupId { get; set; }

        public DateTime TransactionDate { get; set; }

        public string? ReferenceNumber { get; set; }

        /// <summary>
        /// Ids of the chosen fee schedules, emptied whenever the billing method changes.
        /// </summary>
        public List<int> FeeScheduleList { get; set; } = [];

    }

    /// <summary>
    /// Shape of the API's success reply; the page reads only BatchId from it.
    /// </summary>
    private class BatchPostResponse
    {
        public int BatchId { get; set; }

        public string Status { get; set; } = null!;

        public bool IsSuccess { get; set; }
    }
}
