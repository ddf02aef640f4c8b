namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One applicant group; DisplayName and ApplicantGroupTypeText are filled in by the client for
/// lists.
/// </summary>
public class ApplicantGroupListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public DateTime? SnapshotDateTime { get; set; }

    public string? DisplayName { get; set; }

    public string? ApplicantGroupTypeText { get; set; }

    public ApplicantGroupType ApplicantGroupType { get; set; }
}
