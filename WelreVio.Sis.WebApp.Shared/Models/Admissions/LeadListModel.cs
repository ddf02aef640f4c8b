namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One lead.
/// </summary>
public class LeadListModel
{
    public int Id { get; set; }
}
