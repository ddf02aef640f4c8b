namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// A support ticket and the contact who raises it; Id holds the contact id.
/// </summary>
public class SupportModel
{
    public int Id { get; set; }

    public string? EmailAddress { get; set; }

    public string? InstitutionName { get; set; }

    public string? Subject { get; set; }

    public string? Description { get; set; }
}
