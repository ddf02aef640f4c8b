namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An applicant search: the text is matched against first name, last name and student identifier,
/// and at most Take applicants come back.
/// </summary>
public class ApplicantSearchRequest
{
    public ApplicantSearchRequest()
    {
    }

    public ApplicantSearchRequest(string? firstName, string? lastName, string? studentIdentifier, int take)
    {
        FirstName = firstName;
        LastName = lastName;
        StudentIdentifier = studentIdentifier;
        Take = take;
    }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? StudentIdentifier { get; set; }

    public int Take { get; set; }
}
