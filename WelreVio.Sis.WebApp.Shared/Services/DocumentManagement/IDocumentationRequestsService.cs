/*
 * Generic over the request model T, so one contract serves different request shapes. Add and
 * update take lists of T, while upload, generate, clear and delete act on one request id.
 */
namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// Documentation requests of students, typed by the request model <typeparamref name="T"/>.
    /// </summary>
    public interface IDocumentationRequestsService<T>
    {
        Task<List<T>> GetListAsync();

        Task<List<T>> GetListByIdAsync(int studentId);

        Task<HttpResponseMessage> AddDocumentationRequests(List<T> documentRequests);

        Task<HttpResponseMessage> UpdateDocumentationRequests(List<T> documentRequests);

        /// <summary>
        /// The file goes as multipart form content that the caller builds.
        /// </summary>
        Task<HttpResponseMessage> UploadDocumentationAsync(int id, MultipartFormDataContent content);

        /// <summary>
        /// documentParameters is a name-to-value map of strings passed along for the generation.
        /// </summary>
        Task<HttpResponseMessage> GenerateRequestedDocumentationAsync(int id, Dictionary<string, string> documentParameters);

        Task<HttpResponseMessage> ClearRequestedDocumentationAsync(int id);

        Task<HttpResponseMessage> DeleteDocumentationRequestAsync(int id);
    }
}
