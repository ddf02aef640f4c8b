namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One undeposited payment offered for a bank deposit: a ledger transaction
    /// (BankDepositTransactionType "T") or a miscellaneous receipt ("M").
    /// </summary>
    public class BankDepositTransactionsListModel
    {
        public int Id { get; set; }

        public string? BankDepositTransactionType { get; set; }

        public int AccountLedgerId { get; set; }

        public int StudentId { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? FullName { get; set; }

        public int TransactionTypeId { get; set; }

        public int TransactionNumber { get; set; }

        public string? ReceiptNumber { get; set; }

        public DateTime TransactionDate { get; set; }

        public decimal Amount { get; set; }

        public string? Description { get; set; }

        public string? Reference { get; set; }

        public int? TermId { get; set; }

        public int CampusId { get; set; }

        public int? BankAccountId { get; set; }
    }
}
