/*
 * Advisor CRUD plus a list by module name, with onlyIfAsssigned defaulting to false; models come
 * from Models.FinancialAid.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IAdvisorsService : ICrudService<AdvisorListModel, AdvisorEditModel>
{
    Task<List<AdvisorListModel>> GetListAsync(string moduleName, bool onlyIfAsssigned = false);
}
