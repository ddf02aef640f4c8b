namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>How a student stands against the prerequisites of a course: the result of each rule group.</summary>
public class PrerequisiteModel
{
    public bool IsOk { get; set; }

    public string? Message { get; set; }

    public List<PrerequisiteGroupResult> GroupResults { get; set; } = new List<PrerequisiteGroupResult>();
}
