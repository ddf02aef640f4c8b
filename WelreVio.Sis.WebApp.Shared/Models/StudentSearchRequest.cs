namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The body of a student search (POST Students/Search); the server matches the filled fields.
/// </summary>
public class StudentSearchRequest
{
    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? SSN { get; set; }

    public string? EmailAddress { get; set; }

    public List<StudentSearchFilter> SearchFilters { get; set; } = new();
}
