namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// MIN_HOURS_COMPLETE: at least MinimumValue hours completed.
/// </summary>
public class MinHoursCompleteRule : CourseRule
{
    public MinHoursCompleteRule()
    {
    }

    public MinHoursCompleteRule(string name, int id, decimal? minimumValue) : base(name, id)
    {
        MinimumValue = minimumValue;
    }
}
