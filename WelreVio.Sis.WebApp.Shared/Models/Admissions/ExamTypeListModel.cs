namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One exam type as the settings list shows it.
/// </summary>
public class ExamTypeListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
