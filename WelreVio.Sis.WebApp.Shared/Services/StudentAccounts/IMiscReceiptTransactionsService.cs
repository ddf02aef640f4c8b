using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Miscellaneous receipts: CRUD, a save that adds or updates by id, the undeposited receipts of
    /// a bank account and the receipt report.
    /// </summary>
    public interface IMiscReceiptTransactionsService : ICrudService<MiscReceiptTransactionListModel, MiscReceiptTransactionEditModel>
    {
        Task<HttpResponseMessage> SaveAsync(MiscReceiptTransactionEditModel model);

        Task<IEnumerable<MiscReceiptTransactionEditModel>?> GetUndepositedTransactionsAsync(int bankAccountId, DateTimeOffset lowDate, DateTimeOffset highDate);

        Task<HttpResponseMessage> GenerateReportAsync(List<MiscReceiptTransactionListModel> records);
    }
}
