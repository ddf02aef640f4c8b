/*
 * Pairs a campus id with its display name; CampusName may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionSharedCampusModel
{
    public int CampusId { get; set; }

    public string? CampusName { get; set; }
}
