/*
 * Student-scoped calls to the Students endpoint of the named "StudentAccountsAPI" client, covering
 * refund calculations and payment plans. Most paths nest the student id, as
 * "Students/{studentId}/...". Payment plan types are read from "Students/PaymentPlanTypes" with no
 * student id in the path. Reads deserialize directly and throw on a non-success status. Creates,
 * updates, actions and deletes return the raw HttpResponseMessage, so their callers check the
 * status themselves.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class StudentsService : IStudentsService
    {
        #region Fields
        private const string StudentsControllerName = "Students";
        private HttpClient _httpClient;
        #endregion Fields

        #region Constructor
        public StudentsService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
        }
        #endregion Constructor

        #region Methods

        #region Get methods
        public async Task<IEnumerable<StudentRefundCalculationModel>> GetStudentRefundCalculationAsync(int studentId) => await _httpClient.GetFromJsonAsync<IEnumerable<StudentRefundCalculationModel>>($"{StudentsControllerName}/{studentId}/RefundCalculations");

        /// <summary>
        /// The anonymous body uses lowercase property names and always sends onlyFutureTerms as
        /// true, so callers cannot choose it; termId may be null.
        /// </summary>
        public async Task<HttpResponseMessage> PostStudentRefundCalculationRequest(int studentId, DateTime asofDate, string name, string refundPeriod, int? termId) => await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/RefundCalculations", new { studentid = studentId, asofdate = asofDate, name, refundperiod = refundPeriod, termId, onlyFutureTerms = true });

        /// <summary>
        /// This overload returns all plans for the student; the two-argument overload below fetches
        /// one by id.
        /// </summary>
        public async Task<IEnumerable<PaymentPlanModel>> GetStudentPaymentPlanAsync(int studentId) => await _httpClient.GetFromJsonAsync<IEnumerable<PaymentPlanModel>>($"{StudentsControllerName}/{studentId}/PaymentPlans");

        public async Task<PaymentPlanModel> GetStudentPaymentPlanAsync(int studentId, int paymentPlanId) => await _httpClient.GetFromJsonAsync<PaymentPlanModel>($"{StudentsControllerName}/{studentId}/PaymentPlans/{paymentPlanId}");

        public async Task<HttpResponseMessage> AddStudentPaymentPlanRequest(int studentId, PaymentPlanModel paymentPlan) => await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/PaymentPlans", paymentPlan);

        /// <summary>
        /// The plan id in the path comes from paymentPlan.Id, so the model must carry the id of an
        /// existing plan.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateStudentPaymentPlanRequest(int studentId, PaymentPlanModel paymentPlan) => await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{studentId}/PaymentPlans/{paymentPlan.Id}", paymentPlan);

        /// <summary>
        /// activeOnly is sent as lowercase true or false; with true the inactive plan types are left out.
        /// </summary>
        public async Task<IEnumerable<PaymentPlanTypeModel>> GetPaymentPlanTypeAsync(bool activeOnly)
        {
            var planTypeArray = await _httpClient.GetFromJsonAsync<List<PaymentPlanTypeModel>>($"{StudentsControllerName}/PaymentPlanTypes?activeOnly={(activeOnly ? "true" : "false")}");
            // A JSON null body gives an empty list instead of null.
            return planTypeArray != null ? planTypeArray.ToList() : new List<PaymentPlanTypeModel>();
        }
        #endregion Get methods

        #region Delete methods
        /// <summary>
        /// The calculation is addressed under its student, as "Students/5/RefundCalculations/12".
        /// </summary>
        public async Task<HttpResponseMessage> DeleteStudentRefundCalculation(int studentId, int calculationId) => await _httpClient.DeleteAsync($"{StudentsControllerName}/{studentId}/RefundCalculations/{calculationId}");
        #endregion Delete methods

        #region Actions

        /// <summary>
        /// A PUT to the calculation's path with action set to "P", carrying the method, reference,
        /// date, description, term and bank account in one body.
        /// </summary>
        public async Task<HttpResponseMessage> PostStudentRefundCalculationMethod(int studentId, int calculationId, int methodId, string referenceNumber, DateOnly transactionDate, string description, int termId, int bankAccountId)
            => await _httpClient.PutAsJsonAsync($"{StudentsControllerName}/{studentId}/RefundCalculations/{calculationId}", new { methodId, referenceNumber, transactionDate, description, termId, bankAccountId, action = "P" });

        /// <summary>
        /// The template id in the path is read from paymentPlan.PaymentPlanTemplateId, and the
        /// whole model is also sent as the body.
        /// </summary>
        public async Task<HttpResponseMessage> AddStudentPaymentPlanUsingTemplate(int studentId, BatchPaymentPlanSummaryModel paymentPlan)
       => await _httpClient.PostAsJsonAsync($"{StudentsControllerName}/{studentId}/PaymentPlans/Template/{paymentPlan.PaymentPlanTemplateId}", paymentPlan);

        #endregion Actions

        #endregion Methods
    }
}
