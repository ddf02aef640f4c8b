namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A student's payment plan: its terms, amounts and scheduled payments. Amounts are doubles
    /// because the schedule is worked out with the Pmt/PPmt/IPmt financial functions.
    /// </summary>
    public class PaymentPlanModel
    {
        public int Id { get; set; }

        public int? PaymentPlanTemplateId { get; set; }

        public int? FundId { get; set; }

        public int? StudentAcademicYearId { get; set; }

        public double TotalAmount { get; set; }

        public double CurrentBalance { get; set; }

        public double InterestRate { get; set; }

        public double SetupFee { get; set; }

        public PaymentFrequencyType PaymentFrequency { get; set; }

        public int? Days { get; set; }

        public int? NumberOfPayments { get; set; }

        public double? PaymentsAmount { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime FirstPaymentDueDate { get; set; }

        public DateTime NextPaymentDueDate { get; set; }

        public List<PaymentPlanScheduledPaymentModel>? ScheduledPayments { get; set; }

        public string? FundName { get; set; }
    }
}
