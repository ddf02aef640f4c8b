/*
 * Adds a SaveAsync for the edit model, returning a non-nullable HttpResponseMessage.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IAwardingMethodsService : ICrudService<AwardingMethodListModel, AwardingMethodEditModel>
{
    Task<HttpResponseMessage> SaveAsync(AwardingMethodEditModel model);
}
