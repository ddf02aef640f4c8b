namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionAssignmentModel
{
    public DateTime? SubmissionStartDate { get; set; }
}
