namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentTermUsageModel
{
    public string? Code { get; set; }

    public DateTime? EndDate { get; set; }

    public string? Name { get; set; }

    public DateTime? StartDate { get; set; }

    public int TermId { get; set; }
}
