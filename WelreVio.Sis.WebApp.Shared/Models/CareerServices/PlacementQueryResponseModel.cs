/*
 * One flat report row that can describe either a placement or an exam; IsPlacement and IsExam tell
 * which group of fields applies.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One row of the placements report: a graduate's placement or exam.
/// </summary>
public class PlacementQueryResponseModel
{
    public int StudentId { get; set; }

    public int? EmployerId { get; set; }

    public string? FullName { get; set; }

    public bool IsPlacement { get; set; }

    public bool IsExam { get; set; }

    public string? EmployerName { get; set; }

    public string? JobTitle { get; set; }

    public string? PlacementStatus { get; set; }

    public DateTime? PlacementDate { get; set; }

    public string? SalaryType { get; set; }

    public string? ExamName { get; set; }

    /// <summary>
    /// DateTimeOffset keeps the offset, unlike PlacementDate, which is a plain DateTime.
    /// </summary>
    public DateTimeOffset? DateTaken { get; set; }

    /// <summary>
    /// Nullable, so a row can hold neither pass nor fail.
    /// </summary>
    public bool? Passed { get; set; }

    public string? ProgramName { get; set; }

    public string? CampusName { get; set; }

    public string? StudentStatusName { get; set; }

    public string? AdvisorName { get; set; }
}
