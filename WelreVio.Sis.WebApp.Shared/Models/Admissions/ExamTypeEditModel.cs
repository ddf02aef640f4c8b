namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An exam type being added or edited.
/// </summary>
public class ExamTypeEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public int? ExamAreaId { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }
}
