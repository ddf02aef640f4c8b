namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>The result of one prerequisite rule group of a course for a student.</summary>
public class PrerequisiteGroupResult
{
    public int GroupNumber { get; set; }

    public List<RuleResult> RuleResults { get; set; } = new List<RuleResult>();
}
