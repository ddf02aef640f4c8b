/*
 * One file of a batch report result: success flag, message, and the file's name, MIME type and
 * Base64 content.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;

public class BatchReportItemResponse
{
    public bool IsSuccess { get; set; }

    public string? Message { get; set; }

    public string? FileName { get; set; }

    public string? DataBase64 { get; set; }

    public string? MimeType { get; set; }
}
