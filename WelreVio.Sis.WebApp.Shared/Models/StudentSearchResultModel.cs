namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One student found by a student search (POST Students/Search with SearchFilters).
/// </summary>
public class StudentSearchResultModel
{
    public int id { get; set; }

    public int personId { get; set; }

    public string? name { get; set; }

    public string? studentIdentifier { get; set; }

    public string? campusName { get; set; }

    public string? programName { get; set; }

    public string? statusName { get; set; }
}
