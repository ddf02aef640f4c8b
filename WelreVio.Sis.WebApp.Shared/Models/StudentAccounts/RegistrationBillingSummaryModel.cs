namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A registration billing batch: who started it and when, the billing method and payment
    /// periods it covers, its status (StatusCode "N" new, "O" open, "P" posting) and its detail
    /// rows.
    /// </summary>
    public class RegistrationBillingSummaryModel
    {
        public int Id { get; set; }

        public string? StatusCode { get; set; }

        public string? StatusName { get; set; }

        public DateTimeOffset DateStarted { get; set; }

        public DateTimeOffset? DateCompleted { get; set; }

        public string? FullName { get; set; }

        public string? BillingMethodName { get; set; }

        public string? ProgramName { get; set; }

        public string? TermName { get; set; }

        public DateTime? LowPaymentPeriodStartDate { get; set; }

        public DateTime? HighPaymentPeriodStartDate { get; set; }

        public string? ReferenceNumber { get; set; }

        /// <summary>
        /// "T" posts each charge on its payment period start date, "D" on TransactionDate.
        /// </summary>
        public string? TransactionDateOption { get; set; }

        public DateTime? TransactionDate { get; set; }

        public List<RegistrationBillingDetailModel> Details { get; set; } = new();
    }
}
