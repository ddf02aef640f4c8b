using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Bank accounts of the student accounts module, their deposits and the transactions of a
    /// deposit.
    /// </summary>
    public interface IBankAccountsService : ICrudService<BankAccountListModel, BankAccountEditModel>
    {
        Task<IEnumerable<BankAccountListModel>> GetBankAccountsByCampusAsync(int campusId, bool activeOnly, int? id = null);

        Task<IEnumerable<BankDepositListModel>> GetBankDepositsAsync(int id);

        Task<IEnumerable<AccountLedgerTransactionModel>> GetBankDepositDetailsAsync(int id, int depositId);

        Task<HttpResponseMessage> PostBankDepositsAsync(int id, BankDepositListModel deposit);
    }
}
