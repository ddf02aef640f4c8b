/*
 * Reads return DocumentModel values, and content comes back as raw byte arrays. Signed documents
 * are searched by person id and then fetched by an account id and document id pair, both given as
 * strings.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// Documents, their content and signed documents.
    /// </summary>
    public interface IDocumentsService
    {
        Task<DocumentModel> GetAsync(int id);

        Task<List<DocumentModel>> GetListAsync();

        /// <summary>
        /// Filters by module name, process name and entity id together.
        /// </summary>
        Task<List<DocumentModel>> GetListAsync(string moduleName, string processName, int entityId);

        Task<HttpResponseMessage> SaveDocumentImageAsync(int documentId, MultipartFormDataContent content);

        Task<byte[]> GetDocumentContentAsync(int id);

        Task<List<SignedDocumentSearchResultModel>> SearchSignedDocuments(int personId);

        Task<byte[]> GetSignedDocumentContentAsync(string accountId, string documentId);

        Task<List<IntegrationPreferenceModel>> GetProviderInfo();

        Task<HttpResponseMessage> DeleteDocumentAsync(int id);
    }
}
