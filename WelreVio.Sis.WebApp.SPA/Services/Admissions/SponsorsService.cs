/*
 * Adds a discount listing to the CrudServiceBase-backed sponsor service, using the inherited
 * client and ControllerName.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class SponsorsService : CrudServiceBase<SponsorListModel, SponsorEditModel>, ISponsorsService
    {
        public SponsorsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {

        }

        public async Task<List<SponsorDiscountListModel>> GetDiscountsListAsync(int id)
        {
            // Sponsor 6 gives ControllerName/6/Discounts. A non-success status throws from
            // GetFromJsonAsync.
            return await HttpClient.GetFromJsonAsync<List<SponsorDiscountListModel>>(ControllerName + $"/{id}/Discounts");
        }
    }
}
