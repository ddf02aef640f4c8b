/*
 * Handles a person and that person's documents and reviews through nested
 * People/{id}/Documents/{documentId}/Reviews routes of the "DocumentManagementAPI" client. Routes
 * are assembled from the collection-name constants, with the person id first and then, where
 * needed, the document id. Reads throw on a non-success status, while writes return the response.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
public class PeopleService : IPeopleService
{
    private const string ApiClientName = "DocumentManagementAPI";
    private const string ControllerName = "People";
    private const string DocumentsCollectionName = "Documents";
    private const string ReviewsCollectionName = "Reviews";
    private readonly HttpClient _httpClient;

    public PeopleService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient(ApiClientName);
    }

    public async Task<PersonModel> GetAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<PersonModel>($"{ControllerName}/{id}");
    }

    public async Task<HttpResponseMessage> UpdateAsync(int id, PersonModel model)
    {
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{id}", model);
    }

    public async Task<List<DocumentModel>> GetDocumentListAsync(int id)
    {
        // The interpolated bool formats as "True", so for person 5 the request is
        // People/5/Documents?includeAllDocuments=True.
        return await _httpClient.GetFromJsonAsync<List<DocumentModel>>($"{ControllerName}/{id}/{DocumentsCollectionName}?includeAllDocuments={true}");
    }

    public async Task<List<DocumentReviewModel>> GetDocumentReviewsAsync(int personId, int documentId)
    {
        // This route writes the literal "Reviews" instead of ReviewsCollectionName; both produce
        // the same segment.
        return await _httpClient.GetFromJsonAsync<List<DocumentReviewModel>>($"{ControllerName}/{personId}/{DocumentsCollectionName}/{documentId}/Reviews");
    }

    public async Task<HttpResponseMessage> UpdateDocumentAsync(int personId, DocumentModel model)
    {
        // The document id in the path comes from model.Id, so the model must carry its id; the
        // person id is passed separately.
        return await _httpClient.PutAsJsonAsync($"{ControllerName}/{personId}/{DocumentsCollectionName}/{model.Id}", model);
    }

    public async Task<HttpResponseMessage> AddDocumentAsync(int personId, DocumentModel model)
    {
        return await _httpClient.PostAsJsonAsync($"{ControllerName}/{personId}/{DocumentsCollectionName}", model);
    }

    public async Task<HttpResponseMessage> AddDocumentReviewAsync(int personId, int documentId, DocumentReviewModel model)
    {
        return await _httpClient.PostAsJsonAsync($"{ControllerName}/{personId}/{DocumentsCollectionName}/{documentId}/{ReviewsCollectionName}", model);
    }
}
