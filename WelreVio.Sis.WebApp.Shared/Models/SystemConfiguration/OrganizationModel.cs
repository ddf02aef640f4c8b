namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The organization: its name, defaults and student id numbering.
/// </summary>
public class OrganizationModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? PageHeading { get; set; }

    public string? Currency { get; set; }

    public string? DefaultLanguage { get; set; }

    public string? StudentIdFormat { get; set; }

    public int StudentIdNextValue { get; set; }
}
