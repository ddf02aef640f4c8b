namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Pairs an ActivityId with a list of StudentFinalActivityMessage entries.
/// </summary>
public class PostFinalActivitiesModel
{
    public int ActivityId { get; set; }

    public List<StudentFinalActivityMessage> StudentActivities { get; set; } = new();
}
