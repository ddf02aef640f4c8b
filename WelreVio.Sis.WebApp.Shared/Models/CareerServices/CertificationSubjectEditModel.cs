namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// A certification subject being added or edited; DateObsolete is set when it is switched off.
/// </summary>
public class CertificationSubjectEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }
}
