namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// Which parts of an applicant's application are complete.
/// </summary>
public class ApplicationStatusModel
{
    public bool ProfileDone { get; set; }

    public bool AddressDone { get; set; }

    public bool EducationDone { get; set; }

    public bool ExamsDone { get; set; }

    public bool DocumentsDone { get; set; }
}
