/*
 * Every call is keyed by studentId. Refund calculations are listed, requested, deleted and posted
 * through a refund method. Payment plans are listed, read one at a time, added, updated, or added
 * from a BatchPaymentPlanSummaryModel. Writes return the raw HttpResponseMessage.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// The student accounts side of a student: refund calculations and payment plans.
    /// </summary>
    public interface IStudentsService
    {
        Task<IEnumerable<StudentRefundCalculationModel>> GetStudentRefundCalculationAsync(int studentId);

        /// <summary>
        /// termId is optional here, but posting a calculation through a method needs a term id and
        /// a bank account id.
        /// </summary>
        Task<HttpResponseMessage> PostStudentRefundCalculationRequest(int studentId, DateTime asofDate, string name, string refundPeriod, int? termId);

        Task<IEnumerable<PaymentPlanModel>> GetStudentPaymentPlanAsync(int studentId);

        /// <summary>
        /// This overload reads one plan by its id instead of the student's whole list.
        /// </summary>
        Task<PaymentPlanModel> GetStudentPaymentPlanAsync(int studentId, int paymentPlanId);

        Task<HttpResponseMessage> AddStudentPaymentPlanRequest(int studentId, PaymentPlanModel paymentPlan);

        Task<HttpResponseMessage> UpdateStudentPaymentPlanRequest(int studentId, PaymentPlanModel paymentPlan);

        Task<IEnumerable<PaymentPlanTypeModel>> GetPaymentPlanTypeAsync(bool activeOnly);

        Task<HttpResponseMessage> DeleteStudentRefundCalculation(int studentId, int calculationId);

        Task<HttpResponseMessage> PostStudentRefundCalculationMethod(int studentId, int calculationId, int methodId, string referenceNumber, DateOnly transactionDate, string description, int termId, int bankAccountId);

        Task<HttpResponseMessage> AddStudentPaymentPlanUsingTemplate(int studentId, BatchPaymentPlanSummaryModel paymentPlan);
    }
}
