/*
 * Carries only the report card log Id returned for a request.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ReportCard;

public class ReportCardResponseModel
{
    public int ReportCardLogId { get; set; }
}
