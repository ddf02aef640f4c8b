namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStatusReportDetailModel
{
    public string? FullName { get; set; }

    public string? StatusName { get; set; }

    public int StudentId { get; set; }

    // Grouped and filtered on by name (AcademicsSummary's secondary chart options), as strings.
    public string? StartTermName { get; set; }

    public string? EnrollmentLevelName { get; set; }

    public string? ProgramName { get; set; }

    public string? CampusName { get; set; }

    public string? StudentIdentifier { get; set; }
}
