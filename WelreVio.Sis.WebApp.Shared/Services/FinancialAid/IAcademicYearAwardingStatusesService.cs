/*
 * Adds a SaveAsync for the edit model. It returns a non-nullable HttpResponseMessage whose status
 * the caller checks.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IAcademicYearAwardingStatusesService : ICrudService<AcademicYearAwardingStatusListModel, AcademicYearAwardingStatusEditModel>
{
    Task<HttpResponseMessage> SaveAsync(AcademicYearAwardingStatusEditModel model);
}
