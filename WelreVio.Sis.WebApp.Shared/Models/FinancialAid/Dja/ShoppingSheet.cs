/*
 * A shopping sheet keyed by Guid. It names its budget and calendar, and points by nullable Guids
 * to its AcId, PaceId, CostId and StartingTermPeriodId, with hours and weeks held as nullable
 * decimals.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class ShoppingSheet
{
    public Guid Id { get; set; }

    public string? BudgetName { get; set; }

    public DateTime TimeStamp { get; set; }

    public string? AcademicCalendarName { get; set; }

    public string? ProgramType { get; set; }

    public decimal? HoursInProgram { get; set; }

    public Guid? AcId { get; set; }

    public Guid? PaceId { get; set; }

    public Guid? CostId { get; set; }

    public decimal? HoursGiven { get; set; }

    public decimal? WeeksGiven { get; set; }

    public decimal? HoursToDate { get; set; }

    public Guid? StartingTermPeriodId { get; set; }
}
