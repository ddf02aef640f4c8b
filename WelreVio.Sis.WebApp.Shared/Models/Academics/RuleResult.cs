namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>Whether a student meets one prerequisite rule (CourseRule.Id) of a course.</summary>
public class RuleResult
{
    public int RuleId { get; set; }

    public bool IsOk { get; set; }

    public string? Message { get; set; }
}
