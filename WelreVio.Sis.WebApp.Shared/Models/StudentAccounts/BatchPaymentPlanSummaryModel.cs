/*
 * Describes a payment plan batch in two halves. The first is the plan terms applied to each
 * student: template, fund, rate, fee, frequency, payment count and dates. The second is the
 * filters that pick the students: group, statuses, program, shift and a start date range.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A payment plan batch: the plan terms it applies, the selection of students it covers and
    /// its status.
    /// </summary>
    public class BatchPaymentPlanSummaryModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Type { get; set; }

        public BatchPaymentPlanSummaryStatusEnum Status { get; set; }

        public string? StatusName { get; set; }

        public DateTime DateAdded { get; set; }

        public DateTime? LastPostedDate { get; set; }

        public int? PaymentPlanTemplateId { get; set; }

        public int FundId { get; set; }

        /// <summary>
        /// InterestRate and SetupFee are double, unlike the decimal money fields in these models.
        /// </summary>
        public double InterestRate { get; set; }

        public double SetupFee { get; set; }

        public PaymentFrequencyType PaymentFrequency { get; set; }

        public int? Days { get; set; }

        public int? NumberOfPayments { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? FirstPaymentDueDate { get; set; }

        public DateTime? NextPaymentDueDate { get; set; }

        public int? StudentGroupId { get; set; }

        /// <summary>
        /// Null and an empty list are distinct values, and code reading this must handle both.
        /// </summary>
        public List<int>? StatusIdList { get; set; }

        public int? ProgramId { get; set; }

        public int? ShiftId { get; set; }

        /// <summary>
        /// LowStartDate and HighStartDate are nullable independently, so either may be set without
        /// the other.
        /// </summary>
        public DateTime? LowStartDate { get; set; }

        public DateTime? HighStartDate { get; set; }
    }
}
