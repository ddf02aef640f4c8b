/*
 * Summarizes a student's status for a report, with a status count, a report path and an Explode
 * flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStatusReportSummaryModel
{
    public string? FullName { get; set; }

    public string? ReportPath { get; set; }

    public int StatusCount { get; set; }

    public string? StatusName { get; set; }

    public int StudentId { get; set; }

    public bool Explode { get; set; }
}
