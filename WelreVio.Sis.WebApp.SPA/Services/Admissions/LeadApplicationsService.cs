/*
 * Wraps the lead application endpoints on top of the members inherited from CrudServiceBase. It
 * reads an application by institution, reads, adds and updates its pages, reads page fields and
 * fetches property names. Paths nest under ControllerName as application id, then Pages/{pageId},
 * then Fields/{fieldId}. Each write returns the raw HttpResponseMessage, so callers must inspect
 * the status themselves. Each read throws from GetFromJsonAsync on a non-success status.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class LeadApplicationsService : CrudServiceBase<LeadApplicationListModel, LeadApplicationEditModel>, ILeadApplicationsService
    {
        public LeadApplicationsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {

        }
        public async Task<LeadApplicationEditModel> GetApplicationByInstitutionIdAsync(int institutionId)
        {
            // The institution id is the last path segment: institution 4 gives
            // ControllerName/Institution/4.
            return await HttpClient.GetFromJsonAsync<LeadApplicationEditModel>(ControllerName + $"/Institution/{institutionId}");
        }
        public async Task<LeadApplicationPageEditModel> GetLeadApplicationPageAsync(int leadApplicationId, int pageId)
        {
            // Application 5, page 2 gives ControllerName/5/Pages/2. A JSON null body is returned
            // as null.
            return await HttpClient.GetFromJsonAsync<LeadApplicationPageEditModel>(ControllerName + $"/{leadApplicationId}/Pages/{pageId}");
        }
        public async Task<List<LeadApplicationPageListModel>> GetLeadApplicationPagesAsync(int leadApplicationId)
        {
           return await HttpClient.GetFromJsonAsync<List<LeadApplicationPageListModel>>(ControllerName + $"/{leadApplicationId}/Pages");
        }
        public async Task<LeadApplicationFieldModel> GetLeadApplicationFieldAsync(int leadApplicationId, int pageId, int fieldId)
        {
            // The field is addressed through both its application and its page. Application 5,
            // page 2, field 9 gives ControllerName/5/Pages/2/Fields/9.
            return await HttpClient.GetFromJsonAsync<LeadApplicationFieldModel>(ControllerName + $"/{leadApplicationId}/Pages/{pageId}/Fields/{fieldId}");
        }
        public async Task<List<LeadApplicationFieldModel>> GetLeadApplicationFieldsAsync(int leadApplicationId, int pageId)
        {
            return await HttpClient.GetFromJsonAsync<List<LeadApplicationFieldModel>>(ControllerName + $"/{leadApplicationId}/Pages/{pageId}/Fields");
        }
        public async Task<HttpResponseMessage> AddLeadApplicationPagesAsync(int leadApplicationId, LeadApplicationPageEditModel model)
        {
            // The new page is posted to the Pages collection with no page id in the path. The
            // update below puts the page id in the path and also sends the model.
            return await HttpClient.PostAsJsonAsync(ControllerName + $"/{leadApplicationId}/Pages", model);
        }
        public async Task<HttpResponseMessage> UpdateLeadApplicationPagesAsync(int leadApplicationId, int pageId, LeadApplicationPageEditModel model)
        {
            return await HttpClient.PutAsJsonAsync(ControllerName + $"/{leadApplicationId}/Pages/{pageId}", model);
        }
        public async Task<List<ReferenceItemModel>> GetPropertyNames()
        {
            // The method takes no id, so the path always carries 0 in the application id position.
            return await HttpClient.GetFromJsonAsync<List<ReferenceItemModel>>(ControllerName + $"/0/PropertyNames");
        }
        public async Task<HttpResponseMessage> AddAsync(LeadApplicationEditModel item)
        {
            // Creation posts to the explicit ControllerName/Post route, and UpdateAsync below puts
            // to ControllerName/Put. Both send the whole edit model as the JSON body.
            return await HttpClient.PostAsJsonAsync(ControllerName + $"/Post", item);
        }
        public async Task<HttpResponseMessage> UpdateAsync(LeadApplicationEditModel item)
        {
            return await HttpClient.PutAsJsonAsync(ControllerName + $"/Put", item);
        }
    }
}
