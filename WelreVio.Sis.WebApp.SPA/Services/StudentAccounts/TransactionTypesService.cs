/*
 * Client-side CRUD service for transaction types. It adds one bulk call that applies a tax type to
 * several transaction types at once.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts;

public class TransactionTypesService(IHttpClientFactory httpClientFactory) :
    CrudServiceBase<TransactionTypeListModel, TransactionTypeEditModel>(httpClientFactory),
    ITransactionTypesService
{
    public async Task<HttpResponseMessage> UpdateTransactionTax(string taxType, List<int> transactionTypesId)
    {
        // taxType goes into the route, and the transaction type ids are sent as the JSON array
        // body of the PUT.
        return await HttpClient.PutAsJsonAsync($"{ControllerName}/Tax/{taxType}", transactionTypesId);
    }
}
