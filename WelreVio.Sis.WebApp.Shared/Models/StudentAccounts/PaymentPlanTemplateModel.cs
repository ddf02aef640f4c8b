namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A payment plan template: the default terms a new plan takes, and its fixed payments if any.
    /// </summary>
    public class PaymentPlanTemplateModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Code { get; set; }

        public bool IsActive { get; set; }

        public int FundId { get; set; }

        public double InterestRate { get; set; }

        public double SetupFee { get; set; }

        public PaymentFrequencyType PaymentFrequency { get; set; }

        public int? Days { get; set; }

        public int NumberOfPayments { get; set; }

        public List<PaymentPlanTemplateDetailModel>? PaymentPlanTemplateDetails { get; set; } = new();
    }
}
