/*
 * Client calls for clearing house reports: create, read and delete reports, keep their
 * configurations, generate report data and a file, download or delete that file, and remove
 * student or program rows from a report's data.
 */
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IClearingHouseReportsService
{
    Task<HttpResponseMessage> GenerateReportDataAsync(int id);

    Task<List<ClearingHouseReportModel>?> GetAsync();

    Task<ClearingHouseReportModel?> GetByIdAsync(int id);

    Task<HttpResponseMessage?> PostAsync(ClearingHouseReportModel model);

    Task<ClearingHouseConfigurationModel?> GetConfigurationByIdAsync(int id);

    Task<List<ClearingHouseConfigurationModel>?> GetConfigurationListAsync();

    Task<HttpResponseMessage> PostClearingHouseConfigurationAsync(ClearingHouseConfigurationModel model);

    Task<HttpResponseMessage> PutClearingHouseConfigurationAsync(int id, ClearingHouseConfigurationModel model);

    /// <summary>
    /// Pages, sorts and filters a report's student rows through a Telerik DataSourceRequest; the
    /// token lets the caller cancel the request.
    /// </summary>
    Task<HttpResponseMessage> ClearingHouseReportStudentQueryAsync(int id, DataSourceRequest request, CancellationToken ct);

    Task<HttpResponseMessage> GenerateReportFileAsync(int id);

    Task<HttpResponseMessage?> DeleteAsync(int id);

    Task<HttpResponseMessage?> DeleteSingleStudentDataAsync(int id, int studentDataId);

    Task<HttpResponseMessage?> DeleteAllStudentDataAsync(int id);

    Task<HttpResponseMessage> DownloadReportFileAsync(int id);

    Task<HttpResponseMessage?> DeleteReportFileAsync(int id);

    Task<List<ClearingHouseReportStudentModel>?> GetStudentDataByIdAsync(int id);

    /// <summary>
    /// Takes the report id, the student row id and the program row id, in that order.
    /// </summary>
    Task<HttpResponseMessage?> DeleteSingleStudentProgramDataAsync(int id, int studentDataId, int programDataId);
}
