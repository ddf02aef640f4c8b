/*
 * Holds one student's plan row in a payment plan batch: balance, fund, rate, fee, frequency, the
 * three plan dates, the two posting flags and names for display.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One student's payment plan in a payment plan batch.
    /// </summary>
    public class BatchPaymentPlanDetailModel
    {
        public int Id { get; set; }

        public int StudentId { get; set; }

        public string? FullName { get; set; }

        public decimal Balance { get; set; }

        /// <summary>
        /// Nullable here, while the batch's FundId is a plain int.
        /// </summary>
        public int? FundId { get; set; }

        /// <summary>
        /// InterestRate and SetupFee are double while Balance is decimal, so combining them needs
        /// an explicit cast, e.g. Balance + (decimal)SetupFee.
        /// </summary>
        public double InterestRate { get; set; }

        public double SetupFee { get; set; }

        public PaymentFrequencyType PaymentFrequency { get; set; }

        public int? Days { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime FirstPaymentDueDate { get; set; }

        public DateTime NextPaymentDueDate { get; set; }

        public bool IsOkToPost { get; set; }

        public bool IsPosted { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? CampusName { get; set; }

        public string? ProgramName { get; set; }

        public string? StatusName { get; set; }
    }
}
