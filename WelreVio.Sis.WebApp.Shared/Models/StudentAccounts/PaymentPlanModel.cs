using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A student's payment plan: its terms, amounts and scheduled payments. Amounts are doubles
    /// because the schedule is worked out with the Pmt/PPmt/IPmt financial functions.
    /// </summary>
    public class PaymentPlanModel : IValidatableObject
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

        /// <summary>
        /// The form's required fields: the total amount, and the number of payments (or, when the
        /// plan is calculated by payments amount, that amount).
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (TotalAmount <= 0)
                yield return new ValidationResult("The TotalAmount field is required.", [nameof(TotalAmount)]);
            if (NumberOfPayments is null or < 1 && PaymentsAmount is null or <= 0)
                yield return new ValidationResult("The NumberOfPayments field is required.", [nameof(NumberOfPayments)]);
        }
    }
}
