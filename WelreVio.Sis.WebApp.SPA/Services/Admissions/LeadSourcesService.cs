using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    /// <summary>
    /// All calls come from the base class with the lead source list and edit models.
    /// </summary>
    public class LeadSourcesService : CrudServiceBase<LeadSourceListModel, LeadSourceEditModel>, ILeadSourcesService
    {
        public LeadSourcesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {

        }
    }
}
