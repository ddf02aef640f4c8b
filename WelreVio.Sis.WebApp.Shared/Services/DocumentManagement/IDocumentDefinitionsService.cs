/*
 * Extends ICrudService for the definitions themselves and adds per-definition reads of reviewers
 * and extensions. It also adds a save that sends a whole list of ExtensionModel for one
 * definition, returning the raw response.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;

namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// Document definitions with their required reviewers and allowed file extensions.
    /// </summary>
    public interface IDocumentDefinitionsService : ICrudService<DocumentDefinitionListModel, DocumentDefinitionEditModel>
    {
        Task<List<DocumentReviewerModel>> GetRequiredDocumentReviewers(int documentId);

        Task<List<DocumentDefinitionExtensionModel>> GetDocumentDefinitionExtensionsListAsync(int documentDefinitionId);

        Task<HttpResponseMessage> SaveDocumentDefinitionExtensionsAsync(int documentDefinitionId, List<ExtensionModel> model);
    }
}
