/*
 * Adds a SaveAsync for the edit model. Its nullable result needs a null check.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IGradeLevelsService : ICrudService<GradeLevelListModel, GradeLevelEditModel>
{
    Task<HttpResponseMessage?> SaveAsync(GradeLevelEditModel model);
}
