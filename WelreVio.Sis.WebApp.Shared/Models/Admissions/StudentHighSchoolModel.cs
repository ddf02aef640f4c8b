/*
 * Records one high school of a student. It has no Id of its own, only StudentId and HighSchoolId.
 * Its dates are DateOnly with no time part, unlike the DateTime fields elsewhere.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A high school an applicant attended.
/// </summary>
public class StudentHighSchoolModel
{
    public int StudentId { get; set; }

    public int HighSchoolId { get; set; }

    public string? HighSchoolName { get; set; }

    public bool Graduated { get; set; }

    public DateOnly? GraduationDate { get; set; }

    public decimal? GPA { get; set; }

    public bool GedAwarded { get; set; }

    public DateOnly? LastDateAttended { get; set; }

    public DateOnly? DateOfEnrollment { get; set; }

    public string? Notes { get; set; }
}
