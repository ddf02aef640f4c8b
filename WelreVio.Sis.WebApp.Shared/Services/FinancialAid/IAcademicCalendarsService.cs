/*
 * Adds a SaveAsync taking the edit model, and its non-nullable response carries the outcome.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IAcademicCalendarsService : ICrudService<AcademicCalendarListModel, AcademicCalendarEditModel>
{
    Task<HttpResponseMessage> SaveAsync(AcademicCalendarEditModel model);
}
