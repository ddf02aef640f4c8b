/*
 * Carries one bank deposit between layers: account, date and total, plus the ledger transactions
 * and miscellaneous receipts under it. Total is stored as given; no code here sums the two lists
 * to produce it.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A bank deposit: the account, the date, the total, and the ledger transactions and
    /// miscellaneous receipts it holds.
    /// </summary>
    public class BankDepositListModel
    {
        /// <summary>
        /// Kept because declaring the five-argument constructor removes the implicit parameterless
        /// one, which object initializers such as new BankDepositListModel { Total = 5m } need.
        /// </summary>
        public BankDepositListModel()
        {
        }

        /// <summary>
        /// Sets only the display fields. Id stays 0 and both lists stay empty, so the caller fills
        /// them afterwards.
        /// </summary>
        public BankDepositListModel(int bankAccountId, DateOnly depositDate, decimal total, string? bankAccountName, string? campusName)
        {
            BankAccountId = bankAccountId;
            DepositDate = depositDate;
            Total = total;
            BankAccountName = bankAccountName;
            CampusName = campusName;
        }

        public int Id { get; set; }

        public int BankAccountId { get; set; }

        public string? BankAccountName { get; set; }

        public string? CampusName { get; set; }

        public DateOnly DepositDate { get; set; }

        public decimal Total { get; set; }

        public List<AccountLedgerTransactionModel> AccountLedgerTransactions { get; set; } = new();

        public List<MiscReceiptTransactionEditModel> MiscReceiptTransactions { get; set; } = new();
    }
}
