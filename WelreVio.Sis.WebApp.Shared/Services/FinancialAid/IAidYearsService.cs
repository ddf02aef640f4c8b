/*
 * Adds a SaveAsync for the edit model, returning a non-nullable response.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IAidYearsService : ICrudService<AidYearListModel, AidYearEditModel>
{
    Task<HttpResponseMessage> SaveAsync(AidYearEditModel model);
}
