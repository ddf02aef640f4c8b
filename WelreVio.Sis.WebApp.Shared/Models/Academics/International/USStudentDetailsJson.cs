/*
 * Extends USStudentInternationalDetailsJson with student fields: English requirement status,
 * costs, and funding by source.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics.International;

/// <summary>
/// US details of a regular international student (I-20).
/// </summary>
public class USStudentDetailsJson : USStudentInternationalDetailsJson
{
    /// <summary>
    /// The constructor tags every new instance with USInternationalType.Student.
    /// </summary>
    public USStudentDetailsJson() => USInternationalType = USInternationalType.Student;

    public bool EnglishRequired { get; set; }
    public bool EnglishMet { get; set; }
    public string? EnglishRemarks { get; set; }
    /// <summary>
    /// Costs and funds are separate nullable decimals, and no total is computed here.
    /// </summary>
    public decimal? TuitionAndFees { get; set; }
    public decimal? LivingExpensees { get; set; }
    public decimal? ExpensesForDependents { get; set; }
    public decimal? OtherCosts { get; set; }
    public string? SpecifyOtherCosts { get; set; }
    public decimal? FundStudentPersonal { get; set; }
    public decimal? FundsFromSchool { get; set; }
    public string? FundSchoolType { get; set; }
    public decimal? FundFromOtherSources { get; set; }
    public string? FundOtherSourceType { get; set; }
    public decimal? FundOnSchoolEmployement { get; set; }
}
