/*
 * Links a student to an organization over a date range; Comment defaults to empty rather than
 * null, and EndDate is optional.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStudentOrganizationModel
{
    public int Id { get; set; }

    public string Comment { get; set; } = string.Empty;

    public DateOnly? EndDate { get; set; }

    public DateOnly StartDate { get; set; }

    public int StudentId { get; set; }

    public int StudentOrganizationId { get; set; }

    public string? StudentOrganizationName { get; set; }

    public string? StudentOrganizationTypeName { get; set; }
}
