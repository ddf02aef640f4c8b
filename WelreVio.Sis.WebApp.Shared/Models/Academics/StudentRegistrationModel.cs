/*
 * Requests registering a student in a term course section, with retake, audit and override flags,
 * an optional comment and an optional grade scale id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentRegistrationModel
{
    public int StudentId { get; set; }

    public int TermCourseSectionId { get; set; }

    public bool IsRetake { get; set; }

    public bool IsAudit { get; set; }

    public bool OverrideRegistrationHold { get; set; }

    public bool OverrideRequisteChecks { get; set; }

    public string? Comment { get; set; }

    public int? GradeScaleId { get; set; }
}
