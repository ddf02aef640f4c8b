/*
 * Holds a transfer institution's course with an optional equivalent course id, credit and clock
 * hours, and a minimum grade kept as text.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A transfer course being added or edited.
/// </summary>
public class TransferCourseEditModel
{
    public int Id { get; set; }

    public int TransferInstitutionId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int? CourseId { get; set; }

    public decimal? CreditHours { get; set; }

    public decimal? ClockHours { get; set; }

    public string? MinimumGrade { get; set; }
}
