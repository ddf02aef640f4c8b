/*
 * One error entry: a code, the field it concerns and its message.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCRErrorCodeModel
{
    public string? Code { get; set; }
    public string? FieldName { get; set; }
    public string? ErrorMessage { get; set; }
}
