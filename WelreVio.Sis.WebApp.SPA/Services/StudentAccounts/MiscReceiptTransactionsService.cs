/*
 * Misc receipt transactions reuse CrudServiceBase for standard CRUD, naming the controller and
 * enabling collection support in the constructor. A second client handles two extra routes built
 * from ControllerName. GetAsync and SaveAsync let an editor treat id 0 as a new, unsaved record.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class MiscReceiptTransactionsService : CrudServiceBase<MiscReceiptTransactionListModel, MiscReceiptTransactionEditModel>, IMiscReceiptTransactionsService
    {
        private readonly HttpClient _httpClient;

        public MiscReceiptTransactionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            ControllerSupportsCollections = true;
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
            // The extra routes below read ControllerName, so it must be set before any of them is
            // called.
            ControllerName = "MiscReceiptTransactions";

        }

        public override async Task<MiscReceiptTransactionEditModel> GetAsync(int id)
        {
            // An id of 0 returns a blank model without calling the server, so a new record can be
            // edited at once. Negative ids still go to the server.
            if (id == 0)
            {
                return new MiscReceiptTransactionEditModel();
            }

            return await base.GetAsync(id);
        }

        public async Task<HttpResponseMessage> SaveAsync(MiscReceiptTransactionEditModel model)
        {
            // A model with Id 7 is updated, while Id 0 or a negative Id is added.
            if (model.Id > 0)
            {
                return await UpdateAsync(model);
            }

            return await AddAsync(model);
        }

        public async Task<IEnumerable<MiscReceiptTransactionEditModel>?> GetUndepositedTransactionsAsync(int bankAccountId, DateTimeOffset lowDate, DateTimeOffset highDate)
        {
            // The dates are sent in round-trip form and are URL-encoded.
            return await _httpClient.GetFromJsonAsync<IEnumerable<MiscReceiptTransactionEditModel>>($"{ControllerName}/{bankAccountId}/UndepositedTransactions?lowDate={Uri.EscapeDataString(lowDate.ToString("o"))}&highDate={Uri.EscapeDataString(highDate.ToString("o"))}");
        }

        public async Task<HttpResponseMessage> GenerateReportAsync(List<MiscReceiptTransactionListModel> records)
        {
            // The list is wrapped under a "records" property, giving {"records":[...]}, rather
            // than sent as a bare array.
            return await _httpClient.PutAsJsonAsync($"{ControllerName}/Generate", new { records });
        }

    }
}
