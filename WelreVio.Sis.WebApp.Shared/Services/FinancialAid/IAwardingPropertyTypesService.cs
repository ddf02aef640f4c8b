/*
 * SaveAsync here returns a nullable HttpResponseMessage, so callers must handle null as well as a
 * failed status.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IAwardingPropertyTypesService : ICrudService<AwardingPropertyTypeListModel, AwardingPropertyTypeEditModel>
{
    Task<HttpResponseMessage?> SaveAsync(AwardingPropertyTypeEditModel model);
}
