/*
 * A download result: success flag, message and the system-generated output document as a string.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCRDownloadFilesResponseModel
{
    public bool IsSuccess { get; set; }

    public string? Message { get; set; }

    public string? OutputDocumentGeneratedBySytem { get; set; }
}
