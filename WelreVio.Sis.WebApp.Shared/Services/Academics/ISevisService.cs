/*
 * Declares the Sevis contract, which is not built on the CRUD service: configuration reads and
 * writes, plus the I20 initial report and its XML file. Reports are fetched, posted or put as
 * models. Their data and XML file are generated, downloaded or deleted by report id, each
 * returning a raw HTTP response that callers check.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ISevisService
{
    Task<SevisConfigurationModel?> GetConfigurationByIdAsync(int id);

    Task<List<SevisConfigurationModel>?> GetConfigurationListAsync();

    Task<HttpResponseMessage> PostSevisConfigurationAsync(SevisConfigurationModel model);

    Task<HttpResponseMessage> PutSevisConfigurationAsync(int id, SevisConfigurationModel model);

    Task<List<SevisI20InitialReportModel>?> GetSevisI20InitialReportListAsync();

    Task<SevisI20InitialReportModel?> GetSevisI20InitialReportByIdAsync(int id);

    Task<HttpResponseMessage> PostSevisI20InitialReportAsync(SevisI20InitialReportModel model);

    Task<HttpResponseMessage> PutSevisI20InitialReportAsync(int id, SevisI20InitialReportModel model);

    Task<HttpResponseMessage> GenerateSevisI20InitialDataAsync(int id);

    Task<HttpResponseMessage> DeleteSevisI20InitialReportAsync(int id);

    /// <summary>
    /// Takes the same report id as DeleteSevisI20InitialReportAsync but is a separate call aimed at
    /// the report's XML file.
    /// </summary>
    Task<HttpResponseMessage> DeleteSevisI20InitialReportXMLFileAsync(int id);

    Task<HttpResponseMessage> GenerateSevisI20InitialXMLFileAsync(int id);

    /// <summary>
    /// The download comes back as the raw response, so callers read the XML from its content.
    /// </summary>
    Task<HttpResponseMessage> DownloadSevisI20InitialXMLFileAsync(int id);
}
