namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One row of the ledger transactions grid: a transaction with the student (or applicant,
    /// when StudentId is null) it belongs to. ChargeOrPayment "C" shows ChargeAmount, "P" shows
    /// PaymentAmount.
    /// </summary>
    public class AccountLedgerTransactionGridResultModel
    {
        public int Id { get; set; }

        public int? StudentId { get; set; }

        public string? Name { get; set; }

        public string? LastName { get; set; }

        public string? FirstName { get; set; }

        public string? PreferredName { get; set; }

        public string? StudentIdentifier { get; set; }

        public DateTime TransactionDateTime { get; set; }

        public DateTime TransactionDate { get; set; }

        public string? TransactionType { get; set; }

        public int TransactionNumber { get; set; }

        public string? Description { get; set; }

        public string? ReferenceNumber { get; set; }

        public string? ChargeOrPayment { get; set; }

        public decimal ChargeAmount { get; set; }

        public decimal PaymentAmount { get; set; }

        public string? Term { get; set; }

        public string? StartTerm { get; set; }

        public string? Campus { get; set; }

        public string? Status { get; set; }

        public string? Program { get; set; }

        public string? Notes { get; set; }
    }
}
