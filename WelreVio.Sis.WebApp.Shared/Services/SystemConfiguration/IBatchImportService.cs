/*
 * Contract for uploading multipart file content into a numbered batch under an import type.
 */
namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface IBatchImportService
    {
        Task<HttpResponseMessage> ImportFileAsync(int batchId, int importType, MultipartFormDataContent content);
    }
}
