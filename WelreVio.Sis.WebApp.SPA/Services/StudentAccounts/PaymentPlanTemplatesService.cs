/*
 * Payment plan template data access built on CrudServiceBase, with PaymentPlanTemplateModel used
 * as both type arguments; the constructor also creates its own named "StudentAccountsAPI" client
 * alongside the base class.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class PaymentPlanTemplatesService : CrudServiceBase<PaymentPlanTemplateModel, PaymentPlanTemplateModel>, IPaymentPlanTemplatesService
    {
        private readonly HttpClient _httpClient;

        public PaymentPlanTemplatesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
        }

    }
}
