/*
 * Uploads an import file through the "SystemConfigurationAPI" named client and returns the raw
 * response, leaving status checks to the caller.
 */
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class BatchImportService : IBatchImportService
    {
        #region Constructors

        private readonly HttpClient _httpClient;
        public BatchImportService(IHttpClientFactory httpClientFactory)
        {
            _httpClient = httpClientFactory.CreateClient("SystemConfigurationAPI");
        }

        #endregion

        #region CRUD Methods

        public async Task<HttpResponseMessage> ImportFileAsync(int batchId, int importType, MultipartFormDataContent content)
        {
            // Example: batchId 5 and importType 2 post the multipart content to
            // BatchImport/5/Type/2.
            return await _httpClient.PostAsync($"BatchImport/{batchId}/Type/{importType}", content);
        }

        #endregion
    }
}
