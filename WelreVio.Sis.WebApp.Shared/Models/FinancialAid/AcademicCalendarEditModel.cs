/*
 * Form data for a program's academic calendar. Only ProgramId is validated, and it must be 1 or
 * more; the per-year breakdown lives in AcademicCalendarYears, which starts empty.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AcademicCalendarEditModel
{
    public int Id { get; set; }

    [Range(1, int.MaxValue)]
    public int ProgramId { get; set; }

    public string? ProgramName { get; set; }

    public string? ProgramCode { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int? DefaultBudgetId { get; set; }

    public int? AcademicCalendarTypeId { get; set; }

    public int? PaymentMethodologyTypeId { get; set; }

    /// <summary>
    /// Decimal, so a full year can hold fractional credits such as 22.5, while the week and term
    /// counts are whole numbers.
    /// </summary>
    public decimal FullAcademicYearCredits { get; set; }

    public int FullAcademicYearWeeks { get; set; }

    public int TermsInAcademicYear { get; set; }

    public bool TitleIvEligible { get; set; }

    public bool TitleIVProgramRevenue9010 { get; set; }

    public List<AcademicCalendarYearModel> AcademicCalendarYears { get; set; } = new();

    public string? SourceSystemRecordId { get; set; }

    public bool IsActive { get; set; }
}
