/*
 * Mirrors the graduate edit fields for display, without StudentId or WaiverReason; CompletionDate
 * may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One row of the graduates grid.
/// </summary>
public class GraduateListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Program { get; set; }

    public string? CampusName { get; set; }

    public DateTime? CompletionDate { get; set; }

    public string? StudentStatusName { get; set; }

    public bool Waiver { get; set; }
}
