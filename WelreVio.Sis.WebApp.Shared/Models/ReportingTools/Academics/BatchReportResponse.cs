/*
 * Overall batch result: success flag, message, and per-file items in Data, empty by default.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;

public class BatchReportResponse
{
    public bool IsSuccess { get; set; }

    public string? Message { get; set; }

    public List<BatchReportItemResponse> Data { get; set; } = new();
}
