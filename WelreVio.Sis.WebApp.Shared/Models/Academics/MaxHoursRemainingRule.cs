namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// MAX_HOURS_REMAINING: at most MaximumValue hours left.
/// </summary>
public class MaxHoursRemainingRule : CourseRule
{
    public MaxHoursRemainingRule()
    {
    }

    public MaxHoursRemainingRule(string name, int id, decimal? maximumValue) : base(name, id)
    {
        MaximumValue = maximumValue;
    }
}
