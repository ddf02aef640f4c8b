/*
 * Form data for a student's shopping sheet: local ids such as AcademicCalendarId sit beside
 * NewLeaf Guids for the calendar, cost schedule, Ecar, start term period and pace. It shares most
 * members with StudentShoppingSheetSyncModel, which drops Id, AdvisorId and TermBased and adds
 * StudentName, CampusId and Reason, so a change to a shared field may need to be made in both.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class StudentShoppingSheetEditModel
{
    public int Id { get; set; }

    public Guid? NewLeafShoppingSheetId { get; set; }

    public int StudentId { get; set; }

    public int PersonId { get; set; }

    public DateTime? AbilityToBenefitCompletionDate { get; set; }

    public string? AbilityToBenefitTestAdministratorCode { get; set; }

    public string? AbilityToBenefitTestCode { get; set; }

    public int? AcademicCalendarId { get; set; }

    public Guid? NewLeafAcademicCalendar { get; set; }

    /// <summary>
    /// AreLoansExpected and the other flag-named ints, such as FirstTimeBorrower and IsPLUSDenied,
    /// are ints rather than bools, so the type does not limit them to two values.
    /// </summary>
    public int AreLoansExpected { get; set; }

    public string? BBayOrSay { get; set; }

    public Guid? NewLeafCostSchedule { get; set; }

    public Guid? NewLeafEcarId { get; set; }

    public Guid? NewLeafStartTermPeriodId { get; set; }

    /// <summary>
    /// Separate from AdvisorId further down; the class does not tie the two together.
    /// </summary>
    public int? FinancialAidAdvisorId { get; set; }

    public bool FinancialAidOptOut { get; set; }

    public int FirstTimeBorrower { get; set; }

    public decimal? HoursGiven { get; set; }

    public int IncarceratedIndicator { get; set; }

    public int IsPLUSDenied { get; set; }

    public int IsPLUSExpected { get; set; }

    public int? StudentLivesWith { get; set; }

    public int? CampusTypeId { get; set; }

    public int? LivingSituationId { get; set; }

    public int? MealPlanId { get; set; }

    public int? TransportationTypeId { get; set; }

    public decimal? HoursToDate { get; set; }

    public int PackageMaxLoans { get; set; }

    public int UseStandardBudgetForHours { get; set; }

    public Guid? NewLeafPace { get; set; }

    public int? StudentEligibility { get; set; }

    public decimal? WeeksGiven { get; set; }

    public int? AdvisorId { get; set; }

    public bool TermBased { get; set; }
}
