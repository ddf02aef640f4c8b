/*
 * One student and term course section offered by a registration template, with ids for each,
 * display names, availability and required status, a term order, and IsSelectedForRegistration
 * marking rows to register.
 */
namespace WelreVio.Sis.WebApp.Shared.Models;

public class TemplateRegistrationStudentSelectionModel
{
    public string? AvailabilityStatus { get; set; }

    public int CourseId { get; set; }

    public string? CourseSectionCode { get; set; }

    public int Id { get; set; }

    public bool IsSelectedForRegistration { get; set; }

    public int StudentId { get; set; }

    public int TermCourseSectionId { get; set; }

    public int TermId { get; set; }

    public string? TermName { get; set; }

    public int TermOrder { get; set; }

    public string? FullName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? CourseName { get; set; }

    public string? SectionCode { get; set; }

    public string? RequiredStatus { get; set; }
}
