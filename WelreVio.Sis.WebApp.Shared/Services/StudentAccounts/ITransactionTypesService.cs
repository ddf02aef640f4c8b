/*
 * Adds one call that applies a tax type string to many transaction types at once, given as a list
 * of ids.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    public interface ITransactionTypesService : ICrudService<TransactionTypeListModel, TransactionTypeEditModel>
    {
        Task<HttpResponseMessage> UpdateTransactionTax(string taxType, List<int> transactionTypesId);
    }
}
