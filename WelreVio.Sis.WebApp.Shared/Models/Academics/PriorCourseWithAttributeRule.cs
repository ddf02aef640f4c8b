namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// COURSE_WITH_ATTRIBUTE: a course carrying an attribute (ItemId) passed with at least a status or grade.
/// </summary>
public class PriorCourseWithAttributeRule : CourseRule
{
    public PriorCourseWithAttributeRule()
    {
    }

    public PriorCourseWithAttributeRule(string name, int id, int? itemId, int? itemStatusId, decimal? minimumValue, bool allowConcurrent, bool allowInProgress) : base(name, id)
    {
        ItemId = itemId;
        ItemStatusId = itemStatusId;
        MinimumValue = minimumValue;
        AllowConcurrent = allowConcurrent;
        AllowInProgress = allowInProgress;
    }
}
