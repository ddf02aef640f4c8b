/*
 * A term row for lists, with non-nullable start and end dates, optional scheduled break dates and
 * a StudentCount.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermListModel
{
    public string? Code { get; set; }

    public DateTime EndDate { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public DateTime StartDate { get; set; }

    public int StudentCount { get; set; }

    public DateTime? ScheduledBreakStartDate { get; set; }

    public DateTime? ScheduledBreakEndDate { get; set; }

    public string? TermType { get; set; }
}
