namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// MAX_CREDITS_REMAINING: at most MaximumValue credits left.
/// </summary>
public class MaxCreditsRemainingRule : CourseRule
{
    public MaxCreditsRemainingRule()
    {
    }

    public MaxCreditsRemainingRule(string name, int id, decimal? maximumValue) : base(name, id)
    {
        MaximumValue = maximumValue;
    }
}
