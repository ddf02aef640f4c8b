/*
 * Declares the FvtGe report contract, which is CRUD on FvtGeReportModel, plus a call that
 * generates a report from a preferences model and a download call by id. The download returns the
 * raw response, so callers read the file from its content.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IFvtGeReportsService : ICrudService<FvtGeReportModel, FvtGeReportModel>
{
    Task<HttpResponseMessage> GenerateReportAsync(FvtGeReportPreferencesModel item);

    Task<HttpResponseMessage> DownloadReportAsync(int id);
}
