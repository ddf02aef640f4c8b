/*
 * Links a local academic calendar id to an optional NewLeafId Guid.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class AcademicCalendarMappingModel
{
    public int AcademicCalendarId { get; set; }

    public Guid? NewLeafId { get; set; }
}
