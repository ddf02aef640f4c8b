/*
 * Shares its name with the Communication IPeopleService but sits in another namespace, so callers
 * must import the right one. Document calls take personId, and reviews are scoped to one document
 * of one person.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;

namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// A person's document details, documents and document reviews.
    /// </summary>
    public interface IPeopleService
    {
        Task<PersonModel> GetAsync(int id);

        Task<HttpResponseMessage> UpdateAsync(int id, PersonModel model);

        Task<List<DocumentModel>> GetDocumentListAsync(int id);

        Task<List<DocumentReviewModel>> GetDocumentReviewsAsync(int personId, int documentId);

        Task<HttpResponseMessage> UpdateDocumentAsync(int personId, DocumentModel model);

        Task<HttpResponseMessage> AddDocumentAsync(int personId, DocumentModel model);

        /// <summary>
        /// Needs both the person id and the document id to attach a review.
        /// </summary>
        Task<HttpResponseMessage> AddDocumentReviewAsync(int personId, int documentId, DocumentReviewModel model);
    }
}
