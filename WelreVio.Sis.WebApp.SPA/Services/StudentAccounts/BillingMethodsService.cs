/*
 * Exposes CrudServiceBase's generic list and edit operations for billing methods, passing the
 * client factory through and adding nothing of its own.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;


namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class BillingMethodsService : CrudServiceBase<BillingMethodListModel, BillingMethodEditModel>, IBillingMethodsService
    {
        public BillingMethodsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }
    }
}
