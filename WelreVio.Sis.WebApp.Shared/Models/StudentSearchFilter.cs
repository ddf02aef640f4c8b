namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One criterion of a student search: the property it narrows (e.g. "CAMPUSES", "STARTDATE") and
/// the ids or text it must match.
/// </summary>
public class StudentSearchFilter
{
    public string? PropertyName { get; set; }

    public List<int> Values { get; set; } = new();

    public string? TextValue { get; set; }
}
