namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// REQUIRED_TEST: an entrance test (ItemId) taken with at least a status or score.
/// </summary>
public class RequiredEntraceTestRule : CourseRule
{
    public RequiredEntraceTestRule()
    {
    }

    public RequiredEntraceTestRule(string name, int id, int? itemId, int? itemStatusId, decimal? minimumValue) : base(name, id)
    {
        ItemId = itemId;
        ItemStatusId = itemStatusId;
        MinimumValue = minimumValue;
    }
}
