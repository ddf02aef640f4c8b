namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// MIN_CREDITS_COMPLETE: at least MinimumValue credits completed.
/// </summary>
public class MinCreditsCompleteRule : CourseRule
{
    public MinCreditsCompleteRule()
    {
    }

    public MinCreditsCompleteRule(string name, int id, decimal? minimumValue) : base(name, id)
    {
        MinimumValue = minimumValue;
    }
}
