/*
 * A record to correct: its errors as strings and as code entries, its record type, two flags and
 * the new data.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCRErrorCorrectionModel
{
    public List<string>? ListOfErrors { get; set; }

    public List<SSCRErrorCodeModel> ListOfErrorsModel { get; set; } = new();

    public int Id { get; set; }

    public bool IsDataUpdated { get; set; }

    public string? RecordType { get; set; }

    /// <summary>
    /// Typed as the base SSCRModel, so any SSCR record subclass fits here.
    /// </summary>
    public SSCRModel? NewDataModel { get; set; }

    public string? StudentCurrentSSN { get; set; }

    public string? BundleRejectedFlag { get; set; }
}
