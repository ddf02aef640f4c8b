/*
 * One report card run in a grid: name, term and address type, start and end times, midterm,
 * processing and sent flags, and who last changed it.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;

public class ReportCardGridModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? TermName { get; set; }

    public string? AddressTypeName { get; set; }

    public DateTime? DateStarted { get; set; }

    public DateTime? DateEnded { get; set; }

    public bool IsMidtermReportCard { get; set; }

    public bool IsProcessing { get; set; }

    public bool IsSent { get; set; }

    public string? LastModifiedByPersonName { get; set; }
}
