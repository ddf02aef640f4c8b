/*
 * Adds a SaveAsync for the edit model. Its result is nullable.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IFundsService : ICrudService<FundListModel, FundEditModel>
{
    Task<HttpResponseMessage?> SaveAsync(FundEditModel model);
}
