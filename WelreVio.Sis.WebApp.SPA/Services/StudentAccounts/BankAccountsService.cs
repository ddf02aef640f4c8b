/*
 * Calls the student-accounts HTTP API for bank accounts and their deposits, building relative URLs
 * and reading JSON bodies into shared models. The generic list and edit operations come from
 * CrudServiceBase, which receives the factory. The extra queries here go through the named client
 * "StudentAccountsAPI", created once in the constructor and reused by every method. The reads
 * throw on a non-success status, while the deposit post returns the raw response for the caller to
 * check.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class BankAccountsService : CrudServiceBase<BankAccountListModel, BankAccountEditModel>, IBankAccountsService
    {
        private readonly HttpClient _httpClient;

        public BankAccountsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
        }

        public async Task<IEnumerable<BankAccountListModel>> GetBankAccountsByCampusAsync(int campusId, bool activeOnly, int? id = null)
        {
            // Only a positive id adds a filter, so null, 0 or -4 leave it off; campusId 3,
            // activeOnly true and id 5 give BankAccounts?campusId=3&activeOnly=true&id=5.
            var idString = id is not null && id > 0 ? $"&id={id}" : string.Empty;

            // The flag is written as literal lowercase text, because interpolating the bool
            // directly would produce "True".
            return await _httpClient.GetFromJsonAsync<IEnumerable<BankAccountListModel>>($"BankAccounts?campusId={campusId}&activeOnly={(activeOnly ? "true" : "false")}{idString}");
        }
        
        public async Task<IEnumerable<BankDepositListModel>> GetBankDepositsAsync(int id)
        {
            return await _httpClient.GetFromJsonAsync<IEnumerable<BankDepositListModel>>($"BankAccounts/{id}/Deposits");
        }

        public async Task<IEnumerable<AccountLedgerTransactionModel>> GetBankDepositDetailsAsync(int id, int depositId)
        {
            return await _httpClient.GetFromJsonAsync<IEnumerable<AccountLedgerTransactionModel>>($"BankAccounts/{id}/Deposits/{depositId}/Transactions");
        }

        public async Task<HttpResponseMessage> PostBankDepositsAsync(int id, BankDepositListModel deposit)
        {
            return await _httpClient.PostAsJsonAsync($"BankAccounts/{id}/Deposits", deposit);
        }
    }
}
