/*
 * Client-side CRUD service for transaction descriptions. It adds a lookup that filters
 * descriptions by transaction type under the base controller route.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts;

public class TransactionDescriptionsService(IHttpClientFactory httpClientFactory) :
    CrudServiceBase<TransactionDescriptionModel, TransactionDescriptionModel>(httpClientFactory),
    ITransactionDescriptionsService
{
    public async Task<List<TransactionDescriptionModel>> GetListByTransactionTypeAsync(int transactionTypeId)
    {
        // The deserialized array is turned into a list. A JSON null body would make ToList throw,
        // because the null-forgiving operator only silences the compiler.
        return (await HttpClient.GetFromJsonAsync<TransactionDescriptionModel[]>($"{ControllerName}/TransactionType/{transactionTypeId}"))!.ToList();
    }
}
