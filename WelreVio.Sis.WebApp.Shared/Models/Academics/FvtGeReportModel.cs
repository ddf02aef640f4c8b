namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FvtGeReportModel
{
    public int Id { get; set; }

    public string? OriginalFileName { get; set; }
}
