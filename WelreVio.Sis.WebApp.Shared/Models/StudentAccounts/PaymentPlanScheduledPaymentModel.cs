namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One scheduled payment of a payment plan. Status is "S" (scheduled), "P" (paid) or another
    /// code (canceled).
    /// </summary>
    public class PaymentPlanScheduledPaymentModel
    {
        public int Id { get; set; }

        public double PaymentNumber { get; set; }

        /// <summary>The day of ScheduledDateTime: the page sets one and its grid and the reports read the other.</summary>
        public DateOnly ScheduledDate { get => DateOnly.FromDateTime(ScheduledDateTime); set => ScheduledDateTime = value.ToDateTime(TimeOnly.MinValue); }

        public DateTime ScheduledDateTime { get; set; }

        public double BeginningBalance { get; set; }

        public double PaymentAmount { get; set; }

        public double PrincipalAmount { get; set; }

        public double InterestAmount { get; set; }

        public double EndingBalance { get; set; }

        public string Status { get; set; } = string.Empty;

        public string? StatusName { get; set; }

        public int TermId { get; set; }

        public int StudentAcademicYearId { get; set; }
    }
}
