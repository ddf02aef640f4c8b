/*
 * Requests moving a student from one term course section to another, optionally as an audit.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentChangeSectionModel
{
    public int StudentId { get; set; }

    public int FromTermCourseSectionId { get; set; }

    public int ToTermCourseSectionId { get; set; }

    public bool IsAudit { get; set; }
}
