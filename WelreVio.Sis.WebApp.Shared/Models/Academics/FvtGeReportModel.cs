/*
 * Describes one FvtGe report file by its original file name and extension, institution name,
 * OPEID, report type and creation time.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FvtGeReportModel
{
    public int Id { get; set; }

    public string? OriginalFileName { get; set; }

    public string? InstitutionName { get; set; }

    public string? OPEID { get; set; }

    public DateTimeOffset? DateCreated { get; set; }

    public string? ReportType { get; set; }

    public string? Extension { get; set; }
}
