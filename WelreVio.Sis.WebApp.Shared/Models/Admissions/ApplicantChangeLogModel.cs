namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One changed value of a status change.
/// </summary>
public class ApplicantChangeLogModel
{
    public int Id { get; set; }

    public string? PropertyName { get; set; }

    public string? PreviousValue { get; set; }

    public string? NewValue { get; set; }
}
