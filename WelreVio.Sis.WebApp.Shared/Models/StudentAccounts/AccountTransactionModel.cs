namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One transaction of a student's account ledger: a charge ("C") or a payment ("P").
    /// </summary>
    public class AccountTransactionModel
    {
        public int TransactionNumber { get; set; }

        public string? TermName { get; set; }

        public DateTime TransactionDate { get; set; }

        public string? TransactionTypeName { get; set; }

        public string? ReferenceNumber { get; set; }

        public string? Description { get; set; }

        public string? ChargeOrPayment { get; set; }

        public decimal ChargeAmount { get; set; }

        public decimal PaymentAmount { get; set; }

        public decimal Balance { get; set; }

        public int Id { get; set; }

        public int TransactionTypeId { get; set; }

        public bool IsFinancialAid { get; set; }

        public bool IsVoided { get; set; }

        public bool IsRefund { get; set; }

        public int? PaymentProviderId { get; set; }

        /// <summary>The running balance up to this row, in the order the ledger shows.</summary>
        public decimal? CalculatedBalance { get; set; }

        public string? ProgramName { get; set; }

        public string? StudentAcademicYearName { get; set; }

        public string? CampusName { get; set; }

        public string? CreatedByPersonName { get; set; }

        public string? Notes { get; set; }
    }
}
