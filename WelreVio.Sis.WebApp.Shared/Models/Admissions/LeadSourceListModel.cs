/*
 * Carries a lead source's id, name, code and active flag for lists.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One lead source.
/// </summary>
public class LeadSourceListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
