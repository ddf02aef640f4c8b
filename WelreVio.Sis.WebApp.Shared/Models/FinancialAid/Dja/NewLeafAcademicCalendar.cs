/*
 * A calendar keyed by Guid under an EcarId. ProgramType defaults to an empty string, while
 * AcademicCalendarType may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class NewLeafAcademicCalendar
{
    public Guid Id { get; set; }

    public string? AcademicCalendarName { get; set; }

    public Guid EcarId { get; set; }

    public string ProgramType { get; set; } = string.Empty;

    public string? AcademicCalendarType { get; set; }
}
