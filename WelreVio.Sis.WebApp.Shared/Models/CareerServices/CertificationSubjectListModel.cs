namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One certification subject as the settings list shows it.
/// </summary>
public class CertificationSubjectListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
