/*
 * Declares the SSCR process contract, which is not built on the CRUD service. It lists and fetches
 * processes, reads and writes their configurations, uploads, downloads, regenerates and deletes
 * process files, and handles error corrections by process id. Most members return raw HTTP
 * responses, so callers check the status themselves.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ISSCRProcessesService
{
    Task<List<SSCRProcessModel>?> GetListAsync();

    Task<SSCRProcessModel?> GetByIdAsync(int id);

    Task<SSCRConfigurationModel?> GetConfigurationByIdAsync(int id);

    /// <summary>
    /// When isActive is omitted it is false; callers set it to true explicitly when they want that
    /// filter.
    /// </summary>
    Task<List<SSCRConfigurationModel>?> GetConfigurationListAsync(bool isActive = false);

    Task<HttpResponseMessage> PostSSCRConfigurationAsync(SSCRConfigurationModel model);

    Task<HttpResponseMessage> PutSSCRConfigurationAsync(int id, SSCRConfigurationModel model);

    Task<HttpResponseMessage> PostSSCRProcess(SSCRProcessModel model);

    Task<HttpResponseMessage> DownloadSSCRFiles(int id);

    /// <summary>
    /// Takes multipart form content that the caller has already built, so the caller assembles the
    /// file parts before the call.
    /// </summary>
    Task<HttpResponseMessage> PostSSCRFileAsync(int id, MultipartFormDataContent content);

    Task<HttpResponseMessage> DeleteAsync(int id);

    Task<HttpResponseMessage> RegenerateSSCRProcess(int id);

    Task<List<SSCRErrorCorrectionModel>?> GetErrorCorrectionsByProcessIdAsync(int id);

    /// <summary>
    /// Sends a whole list of corrections for one process id in one call;
    /// PutSSCRErrorCorrectionAsync below sends a single correction.
    /// </summary>
    Task<HttpResponseMessage> BatchPutSSCRErrorCorrectionAsync(int id, List<SSCRErrorCorrectionModel> model);

    Task<HttpResponseMessage> GenerateSSCRErrorCorrectionFileAsync(int id);

    /// <summary>
    /// GetSSCRErrors is the only synchronous member and takes no id. It works on the error code
    /// list and correction model handed in and returns a list directly rather than a task.
    /// </summary>
    List<SSCRErrorCodeModel> GetSSCRErrors(List<SSCRErrorCodeModel> errors, SSCRErrorCorrectionModel model);

    Task<HttpResponseMessage> PutSSCRErrorCorrectionAsync(int id, SSCRErrorCorrectionModel model);

    Task<HttpResponseMessage> DeleteFileGeneratedByTheSystemAsync(int id);
}
