namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One changed value of a status change.
/// </summary>
public class ApplicantChangeLogModel
{
    public int Id { get; set; }
}
