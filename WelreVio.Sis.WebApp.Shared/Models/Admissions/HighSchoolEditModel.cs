namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A high school being added or edited, with the institutions it belongs to.
/// </summary>
public class HighSchoolEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public string? Address { get; set; }

    public string? City { get; set; }

    public int? CountryId { get; set; }

    public int? StateId { get; set; }

    public int? CountyId { get; set; }

    public string? Zip { get; set; }

    public string? Email { get; set; }

    public string? Phone { get; set; }

    public List<int> InstitutionIds { get; set; } = [];

    public List<int>? HighSchoolInstitutions { get; set; }
}
