/*
 * Reads return StateBoardDocumentModel values. Create, update, delete, generate and download all
 * return the raw HttpResponseMessage, so the caller reads even a download's body from that
 * response.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;

namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// State board documents: read, save, generate and download.
    /// </summary>
    public interface IStateBoardDocumentsService
    {
        Task<StateBoardDocumentModel> GetAsync(int id);

        Task<List<StateBoardDocumentModel>> GetListAsync();

        Task<HttpResponseMessage> DeleteStateBoardDocumentAsync(int documentId);

        Task<HttpResponseMessage> GenerateStateBoardDocumentAsync(int documentId);

        Task<HttpResponseMessage> PostStateBoardDocumentAsync(StateBoardDocumentModel model);

        /// <summary>
        /// Takes the document id separately from the model it updates.
        /// </summary>
        Task<HttpResponseMessage> PutStateBoardDocumentAsync(int documentId, StateBoardDocumentModel model);

        Task<HttpResponseMessage> DownloadStateBoardDocumentAsync(int documentId);
    }
}
