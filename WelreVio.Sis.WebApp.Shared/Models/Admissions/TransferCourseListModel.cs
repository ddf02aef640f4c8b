/*
 * Lists a transfer course with its optional hours and the equivalent course's id, code and name,
 * all of which may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One course of a transfer institution.
/// </summary>
public class TransferCourseListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int? CourseId { get; set; }

    public decimal? CreditHours { get; set; }

    public decimal? ClockHours { get; set; }

    public string? EquivalentCourseCode { get; set; }

    public string? EquivalentCourseName { get; set; }
}
