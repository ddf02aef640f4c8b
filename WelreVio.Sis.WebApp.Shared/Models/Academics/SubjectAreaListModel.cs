/*
 * Carries a subject area's id, name, code and active flag for listing.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SubjectAreaListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
