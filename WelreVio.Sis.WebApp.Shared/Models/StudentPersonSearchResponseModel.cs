namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// A person found by the global search, with each of their enrollments.
/// </summary>
public class StudentPersonSearchResponseModel
{
    public int PersonId { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? Name { get; set; }

    public string? StudentIdentifier { get; set; }

    public int? VisaStatusId { get; set; }

    public string? VisaStatusName { get; set; }

    public bool HasPendingRequests { get; set; }

    public List<StudentEnrollmentSearchResponseModel> Enrollments { get; set; } = new();
}
