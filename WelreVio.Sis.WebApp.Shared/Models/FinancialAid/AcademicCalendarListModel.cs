/*
 * A list row naming a calendar and its program, with an optional NewLeafId Guid.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AcademicCalendarListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public int ProgramId { get; set; }

    public string? ProgramName { get; set; }

    public Guid? NewLeafId { get; set; }
}
