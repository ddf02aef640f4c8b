namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

public class StudentMergeModel
{
    public string? LookupMethod { get; set; }

    public string? MergeDirection { get; set; }

    public string? MergeScope { get; set; }

    public int PersonId { get; set; }

    public int StudentId { get; set; }

    public int StudentSourceId { get; set; }

    public int StudentTargetId { get; set; }
}
