/*
 * SaveAsync returns a nullable response, so callers check for null before the status.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IAwardingStatusTypesService : ICrudService<AwardingStatusTypeListModel, AwardingStatusTypeEditModel>
{
    Task<HttpResponseMessage?> SaveAsync(AwardingStatusTypeEditModel model);
}
