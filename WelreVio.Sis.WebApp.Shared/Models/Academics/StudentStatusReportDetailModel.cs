namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStatusReportDetailModel
{
    public string? FullName { get; set; }

    public string? StatusName { get; set; }

    public int StudentId { get; set; }
}
