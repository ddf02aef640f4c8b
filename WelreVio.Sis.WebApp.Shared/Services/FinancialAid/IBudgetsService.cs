/*
 * Adds a save and a Copy by id. Both results are nullable, so check for null before the status.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IBudgetsService : ICrudService<BudgetListModel, BudgetEditModel>
{
    Task<HttpResponseMessage?> SaveAsync(BudgetEditModel model);

    Task<HttpResponseMessage?> Copy(int id);
}
