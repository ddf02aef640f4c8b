namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One applicant as lists and pickers show it.
/// </summary>
public class ApplicantListModel
{
    public int Id { get; set; }

    public string? FullName { get; set; }

    public string? StudentIdentifier { get; set; }
}
