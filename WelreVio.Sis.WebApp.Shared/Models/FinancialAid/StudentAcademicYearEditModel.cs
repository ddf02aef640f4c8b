/*
 * Carries one student academic year for editing: its dates, aid year, budget, awarding method and
 * status, grade level, borrower details and cost totals, with its payment periods and fund sources
 * as child lists.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class StudentAcademicYearEditModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public int StudentAcademicYearSequence { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    /// <summary>
    /// A Range lower bound of 1 makes the default 0 fail validation, so an aid year must be picked;
    /// AcademicYearAwardingStatusId works the same way.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int AidYearId { get; set; }

    public string? AidYearCode { get; set; }

    public string? AidYearName { get; set; }

    public int? AidYearId2 { get; set; }

    public string? EnrollmentLevel { get; set; }

    public int? StudentLivesWithTypeId { get; set; }

    public int? BudgetId { get; set; }

    public string? BudgetName { get; set; }

    public int? AwardingMethodId { get; set; }

    public string? AwardingMethodName { get; set; }

    [Range(1, int.MaxValue)]
    public int AcademicYearAwardingStatusId { get; set; }

    public string? AcademicYearAwardingStatusName { get; set; }

    public DateTime? AwardingStatusDate { get; set; }

    public int? AcademicYearAwardingStatusId2 { get; set; }

    public DateTime? AwardingStatusDate2 { get; set; }

    /// <summary>
    /// Nullable so an unpicked grade level stays null and fails Required; a plain int would default
    /// to 0 and pass.
    /// </summary>
    [Required]
    public int? GradeLevelId { get; set; }

    public bool FirstTimeBorrower { get; set; }

    public DateTime? EntranceInterviewDate { get; set; }

    public decimal TotalBudget { get; set; }

    public decimal TotalInstitutionalCosts { get; set; }

    public string? SourceSystemRecordId { get; set; }

    /// <summary>
    /// Nullable, unlike FundSources, though both start as empty lists.
    /// </summary>
    public List<StudentPaymentPeriodEditModel>? PaymentPeriods { get; set; } = new();

    public List<FundSourceEditModel> FundSources { get; set; } = new();
}
