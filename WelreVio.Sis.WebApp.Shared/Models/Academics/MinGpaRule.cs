namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// MIN_GPA: a GPA (of the GPA type ItemId) of at least MinimumValue.
/// </summary>
public class MinGpaRule : CourseRule
{
    public MinGpaRule()
    {
    }

    public MinGpaRule(string name, int id, int? itemId, decimal? minimumValue) : base(name, id)
    {
        ItemId = itemId;
        MinimumValue = minimumValue;
    }
}
