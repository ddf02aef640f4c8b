/*
 * TransactionDescriptionModel serves as both ICrudService types. One added call lists the
 * descriptions of a single transaction type.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    public interface ITransactionDescriptionsService : ICrudService<TransactionDescriptionModel, TransactionDescriptionModel>
    {
        Task<List<TransactionDescriptionModel>> GetListByTransactionTypeAsync(int transactionTypeId);
    }
}
