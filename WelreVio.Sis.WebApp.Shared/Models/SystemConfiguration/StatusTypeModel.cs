namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One status type; IsCustomized marks types with their own next-status rules.
/// </summary>
public class StatusTypeModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public bool IsCustomized { get; set; }
}
