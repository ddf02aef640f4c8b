namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// REQUIRED_COURSE: a course (ItemId) passed with at least a status (ItemStatusId) or grade (MinimumValue).
/// </summary>
public class PriorCourseRule : CourseRule
{
    public PriorCourseRule()
    {
    }

    public PriorCourseRule(string name, int id, int? itemId, int? itemStatusId, decimal? minimumValue, bool allowConcurrent, bool allowInProgress) : base(name, id)
    {
        ItemId = itemId;
        ItemStatusId = itemStatusId;
        MinimumValue = minimumValue;
        AllowConcurrent = allowConcurrent;
        AllowInProgress = allowInProgress;
    }
}
