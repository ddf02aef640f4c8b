/*
 * Refund method data access on CrudServiceBase, with RefundMethodListModel for lists and
 * RefundMethodEditModel for single-item editing.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts
{
    public class RefundMethodsService : CrudServiceBase<RefundMethodListModel, RefundMethodEditModel>, IRefundMethodsService
    {
        public RefundMethodsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }
    }
}
