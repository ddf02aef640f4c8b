/*
 * Code-behind for a tax-process form that picks a form component by tax type, lets the user choose
 * which charge transaction types count toward that tax, and creates, updates or deletes the
 * process through the tax service. Initialization resolves the form type, builds its parameter set
 * and loads data through RefreshData. A submit first saves the chosen transaction types, and only
 * if that succeeds saves the process. It then asks the parent to refresh and reloads local data.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentProcessForm
{
    public partial class TaxStudentProcessForm
    {

        /// <summary>
        /// An Id of 0 marks a process not yet saved. Submit posts it as new, and RefreshData
        /// replaces it with a fresh model.
        /// </summary>
        [Parameter] public TaxStudentProcessModel TaxProcessEntity { get; set; } = new();
        [Parameter] public string TaxType { get; set; }
        public string processDetailsTitle = "Tax Process";
        [Parameter] public TaxStudent.TaxStudentProcessProgress ProgressRef { get; set; }
        public string TaxProcessFormName { get; set; } = string.Empty;

        [CascadingParameter] public NotificationComponent notifier { get; set; }

        [Parameter] public EventCallback HandleRefreshProcess { get; set; }
        [Parameter] public EventCallback ChangeState { get; set; }
        [Parameter] public bool IsReadOnly { get; set; }

        [Inject] private ITransactionTypesService _transactionTypesService { get; set; }
        [Inject] private ITaxStudentService _service { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        public List<TransactionTypeListModel> _transactionTypes { get; set; }
        /// <summary>
        /// Ids of the charge transaction types currently marked for this tax type. RefreshData
        /// fills it and submit sends it to UpdateTransactionTax.
        /// </summary>
        public List<int> _selectedTransactionTypes { get; set; }
        public bool showProcessFormDetails { get; set; }
        public bool IsDeleteDialogVisible { get; set; } = false;
        public Dictionary<string, object> Parameters { get; set; } = new();
        private Type selectedType { get; set; }

        private DynamicComponent taxStudentProcessFormRef { get; set; } 

        protected override async Task OnInitializedAsync()
        {

            // For example, a TaxType of "T4A" gives a name ending in ".T4AProcessForm". The type
            // name carries no assembly, so Type.GetType searches only the calling assembly and
            // core library, and yields null when no such class exists there.
            TaxProcessFormName = "WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentProcessForm." + TaxType + "ProcessForm";


            selectedType = Type.GetType(TaxProcessFormName ?? "");
            // Each key names a parameter, and the submit callback routes the child's process JSON
            // back into HandleSubmitProcess.
            Parameters = new Dictionary<string, object>
                {
                    { "IsReadOnly", IsReadOnly! },
                    { "TaxType", TaxType! },
                    { "TaxProcessEntity", TaxProcessEntity! },
                    { "EventCallbackSubmitProcess", EventCallback.Factory.Create<string>(this, HandleSubmitProcess)! }
                };


            // Data is loaded before the first explicit re-render, so the transaction type lists
            // and title are set when the form is drawn.
            await RefreshData();

            StateHasChanged();
        }


        public async void HandleSubmitProcess(string processInformationJson)
        {

            // Transaction type inclusion is saved before the process itself. A failure here
            // returns early, so the process is not posted or updated.
            var updateTypesResponse = await _transactionTypesService.UpdateTransactionTax(TaxType, _selectedTransactionTypes);

            if (!updateTypesResponse.IsSuccessStatusCode)
            {
                string result = await updateTypesResponse.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_SAVE_TRANSACTIONS_TYPES"], result);
                return;
            }


            TaxProcessEntity.TaxProcessInformationJson = processInformationJson;

            HttpResponseMessage message;
            // A new process is given status "OPEN" and the current TaxType before posting. An
            // existing one is updated by its Id without touching those fields.
            if (TaxProcessEntity.Id == 0)
            {
                TaxProcessEntity.Status = "OPEN";
                TaxProcessEntity.TaxProcessType = TaxType;
                message = await _service.PostProcessAsync(TaxProcessEntity);
            }
            else
            {
                message = await _service.UpdateProcessAsync(TaxProcessEntity.Id, TaxProcessEntity);
            }

            // The body is read as TaxStudentResponse only on success, so the success message can
            // include its Message. On failure, the body is shown as the error detail.
            TaxStudentResponse? taxStudentResponse = message.IsSuccessStatusCode ? await message.Content.ReadFromJsonAsync<TaxStudentResponse>() : null;


            if (message.IsSuccessStatusCode)
            {
                // The concatenated text is the localizer key. When no resource matches,
                // IStringLocalizer returns the key itself, so the server's Message still appears.
                notifier.ShowSuccess(_loc["Tax Process Created/Updated. " + taxStudentResponse?.Message]);

                // The parent refreshes before local data reloads, and RefreshData also refreshes
                // the progress component.
                await HandleRefreshProcess.InvokeAsync();
                await RefreshData();
            }
            else
            {
                notifier.ShowError(_loc["Failed to create/update process."], await message.Content.ReadAsStringAsync());
            }


            StateHasChanged();
        }
        public async void HandleDeleteProcess()
        {
            // The confirmation dialog is hidden before the request, so it closes whether the
            // delete succeeds or fails.
            IsDeleteDialogVisible = false;
            var response = await _service.DeleteProcessAsync(TaxProcessEntity.Id);

            // Only 200 OK or 201 Created count as success. Any other status shows the response
            // body as the error.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc[TaxType + " Process Deleted"]);
                await HandleRefreshProcess.InvokeAsync();
            }
            else
            {
                string result = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_DELETE_PROCESS"], result);
            }

            StateHasChanged();

        }


        public async Task RefreshData()
        {

            _transactionTypes = await _transactionTypesService.GetListAsync(true);
            // Only charges, rows whose ChargeOrPayment is "C", are kept for selection.
            _transactionTypes = _transactionTypes.Where(x => x.ChargeOrPayment == "C").ToList();

            // The flag read depends on TaxType. With types A (IncludeInT4A true) and B (false),
            // "T4A" selects just A's Id. For any other TaxType the previous selection is left
            // unchanged.
            if (TaxType == "T2202")
            {
                _selectedTransactionTypes = _transactionTypes.Where(x => x.IncludeInT2202).Select(x => x.Id).ToList();
            }
            else if (TaxType == "1098-T")
            {
                _selectedTransactionTypes = _transactionTypes.Where(x => x.IncludeIn1098T).Select(x => x.Id).ToList();
            }
            else if (TaxType == "T4A")
            {
                _selectedTransactionTypes = _transactionTypes.Where(x => x.IncludeInT4A).Select(x => x.Id).ToList();
            }

            showProcessFormDetails = false;
            // A saved process gets a title with its TaxationYear and starts with details
            // collapsed. Otherwise the model is reset to a new one and details are shown for
            // entry.
            if (TaxProcessEntity != null && TaxProcessEntity.Id != 0)
            {
                processDetailsTitle = TaxType + " Tax Process" + " - Year " + TaxProcessEntity.TaxationYear;
            }
            else
            {
                TaxProcessEntity = new TaxStudentProcessModel();
                processDetailsTitle = TaxType + " Tax Process";
                showProcessFormDetails = true;
            }

            if (ProgressRef != null)
                await ProgressRef.RefreshData();

            StateHasChanged();
        }


        /// <summary>
        /// Flips the details panel between shown and hidden and re-renders.
        /// </summary>
        public void ChangeStateProcessFormDetails()
        {
            showProcessFormDetails = !showProcessFormDetails;
            StateHasChanged();
        }

    }
}
