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

        public DateOnly ScheduledDate { get; set; }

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
