/*
 * Describes one student hold for listing: the reason, the placement date and optional release
 * date, comments on placing and on release, and the held processes as one string.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentHoldListModel
{
    public DateTime DatePlacedOnHold { get; set; }

    public DateTime? DateReleased { get; set; }

    public string? HoldProcesses { get; set; }

    public int HoldReasonId { get; set; }

    public string? HoldReasonName { get; set; }

    public int Id { get; set; }

    public string? Comment { get; set; }

    public string? ReleaseComment { get; set; }
}
