/*
 * Extends the generic CRUD base for document definitions with three calls under
 * "DocumentDefinitions/{id}": reading required reviewers, reading extensions and posting
 * extensions. All three use the HttpClient property inherited from CrudServiceBase, which the
 * constructor sets up by passing the client factory to the base.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement
{
    public class DocumentDefinitionsService : CrudServiceBase<DocumentDefinitionListModel, DocumentDefinitionEditModel>, IDocumentDefinitionsService
    {
        public DocumentDefinitionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }

        public async Task<List<DocumentReviewerModel>> GetRequiredDocumentReviewers(int documentId)
        {
            return await HttpClient.GetFromJsonAsync<List<DocumentReviewerModel>>($"DocumentDefinitions/{documentId}/Reviewers");
        }

        public async Task<List<DocumentDefinitionExtensionModel>> GetDocumentDefinitionExtensionsListAsync(int documentDefinitionId)
        {
            return await HttpClient.GetFromJsonAsync<List<DocumentDefinitionExtensionModel>>($"DocumentDefinitions/{documentDefinitionId}/Extensions");
        }

        public async Task<HttpResponseMessage> SaveDocumentDefinitionExtensionsAsync(int documentDefinitionId, List<ExtensionModel> model)
        {
            // The list is wrapped in an anonymous object, so the JSON body is {"extensions":[...]}
            // rather than a bare array.
            return await HttpClient.PostAsJsonAsync($"DocumentDefinitions/{documentDefinitionId}/Extensions", new { extensions = model });
        }
    }
}
