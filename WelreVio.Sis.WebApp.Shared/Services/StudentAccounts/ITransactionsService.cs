/*
 * Not an ICrudService. Payment sessions are addressed by a Guid identifier and can be read
 * plainly, with a token, or for a status change. They are then completed, optionally saving the
 * payment method. Undeposited transactions are read per bank account between two dates.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Account ledger transactions: the undeposited transactions of a bank account, and the
    /// payment-session calls of online payments.
    /// </summary>
    public interface ITransactionsService
    {
        Task<IEnumerable<AccountLedgerTransactionModel>> GetUndepositedTransactionsAsync(int bankAccountId, DateTimeOffset lowDate, DateTimeOffset highDate);

        Task<IEnumerable<StudentPaymentMethodModel>> GetStudentPaymentMethods(int studentId, int paymentProviderId);

        Task<PaymentSessionModel> GetPaymentSessionWithTokenAsync(Guid paymentSessionIdentifier);

        Task<PaymentSessionModel> GetPaymentSessionStatusChangedAsync(Guid paymentSessionIdentifier);

        Task<PaymentSessionModel> GetPaymentSessionAsync(Guid paymentSessionIdentifier);

        Task<HttpResponseMessage> CompletePaymentSession(Guid paymentSessionIdentifier, bool savePaymentMethod);

        /// <summary>
        /// Reports the token check only as a bool, with no response details.
        /// </summary>
        Task<bool> ValidateMonerisPayment(string token);
    }
}
