namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One lead application form.
/// </summary>
public class LeadApplicationListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
