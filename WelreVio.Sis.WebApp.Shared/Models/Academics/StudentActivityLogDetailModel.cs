namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// One change in a student's change log (People/{personId}/ActivityLogs/AllDetails): which
/// property changed, from what to what, when and by whom.
/// </summary>
public class StudentActivityLogDetailModel
{
    public int Id { get; set; }

    public DateTime ActivityDate { get; set; }

    public string? PropertyName { get; set; }

    public string? PreviousValue { get; set; }

    public string? NewValue { get; set; }

    public string? ActivityType { get; set; }

    public string? Comment { get; set; }

    public string? ByUserName { get; set; }
}
