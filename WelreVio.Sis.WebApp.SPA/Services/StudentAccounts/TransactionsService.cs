/*
 * Fetches a bank account's undeposited ledger transactions for a date range from the student
 * accounts web API and returns them as deserialized models. The constructor resolves the named
 * client once, and the one working method sends a relative URL through it, so the base address
 * must come from that client's registration.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using System.Text.Json;
using System.Globalization;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts;

/// <summary>
/// Uses the named client "StudentAccountsAPI" directly instead of CrudServiceBase. Only the
/// undeposited-transactions query is implemented, and the payment-session members throw.
/// </summary>
public class TransactionsService : ITransactionsService
{
    /// <summary>
    /// This is the first path segment, so bank account 7 requests
    /// "Transactions/BankAccount/7/UndepositedTransactions?lowDate=…&amp;highDate=…".
    /// </summary>
    private const string TransactionsControllerName = "Transactions";

    private readonly HttpClient _httpClient;

    public TransactionsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
    }

    /// <summary>
    /// GetFromJsonAsync throws HttpRequestException on a non-success status, and it can return null
    /// if the body is JSON null. After escaping, an offset of "+02:00" is sent as "%2B02%3A00".
    /// </summary>
    public async Task<IEnumerable<AccountLedgerTransactionModel>> GetUndepositedTransactionsAsync(int bankAccountId, DateTimeOffset lowDate, DateTimeOffset highDate)
    {
        // DateTimeOffset is formatted as invariant round-trip text and URL-escaped,
        // so '+' in the offset reaches the query string intact.
        return await _httpClient.GetFromJsonAsync<IEnumerable<AccountLedgerTransactionModel>>($"{TransactionsControllerName}/BankAccount/{bankAccountId}/UndepositedTransactions?lowDate={Uri.EscapeDataString(lowDate.ToString("o", CultureInfo.InvariantCulture))}&highDate={Uri.EscapeDataString(highDate.ToString("o", CultureInfo.InvariantCulture))}");
    }

    /// <summary>
    /// These methods are not async, so the exception is thrown when the method is called, before
    /// any Task exists to await.
    /// </summary>
    public Task<IEnumerable<StudentPaymentMethodModel>> GetStudentPaymentMethods(int studentId, int paymentProviderId)
    {
        throw new NotImplementedException();
    }

    public Task<PaymentSessionModel> GetPaymentSessionWithTokenAsync(Guid paymentSessionIdentifier)
    {
        throw new NotImplementedException();
    }

    public Task<PaymentSessionModel> GetPaymentSessionStatusChangedAsync(Guid paymentSessionIdentifier)
    {
        throw new NotImplementedException();
    }

    public Task<PaymentSessionModel> GetPaymentSessionAsync(Guid paymentSessionIdentifier)
    {
        throw new NotImplementedException();
    }

    public Task<HttpResponseMessage> CompletePaymentSession(Guid paymentSessionIdentifier, bool savePaymentMethod)
    {
        throw new NotImplementedException();
    }

    public Task<bool> ValidateMonerisPayment(string token)
    {
        throw new NotImplementedException();
    }
}
