/*
 * Mirrors the lead application service for program applications. On top of the CrudServiceBase
 * members it reads an application by program, and reads, adds and updates application pages. It
 * also reads page fields, fetches property names, and creates or updates through explicit Post and
 * Put routes. Paths nest under ControllerName as application id, then Pages/{pageId}, then
 * Fields/{fieldId}. Writes return the raw HttpResponseMessage, while reads throw from
 * GetFromJsonAsync on a non-success status.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class ProgramApplicationsService : CrudServiceBase<ProgramApplicationListModel, ProgramApplicationEditModel>, IProgramApplicationsService
    {
        public ProgramApplicationsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {

        }
        public async Task<ProgramApplicationEditModel> GetApplicationByProgramIdAsync(int programId)
        {
            // The program id sits after a Programs segment, and the application id position always
            // carries 0. Program 12 gives ControllerName/0/Programs/12.
            return await HttpClient.GetFromJsonAsync<ProgramApplicationEditModel>(ControllerName + $"/0/Programs/{programId}");
        }
        public async Task<ProgramApplicationPageEditModel> GetProgramApplicationPageAsync(int programApplicationId, int pageId)
        {
            // Application 3, page 1 gives ControllerName/3/Pages/1. A JSON null body is returned
            // as null.
            return await HttpClient.GetFromJsonAsync<ProgramApplicationPageEditModel>(ControllerName + $"/{programApplicationId}/Pages/{pageId}");
        }
        public async Task<List<ProgramApplicationPageListModel>> GetProgramApplicationPagesAsync(int programApplicationId)
        {
           return await HttpClient.GetFromJsonAsync<List<ProgramApplicationPageListModel>>(ControllerName + $"/{programApplicationId}/Pages");
        }
        public async Task<ProgramApplicationFieldModel> GetProgramApplicationFieldAsync(int programApplicationId, int pageId, int fieldId)
        {
            // Application 3, page 1, field 6 gives ControllerName/3/Pages/1/Fields/6.
            return await HttpClient.GetFromJsonAsync<ProgramApplicationFieldModel>(ControllerName + $"/{programApplicationId}/Pages/{pageId}/Fields/{fieldId}");
        }
        public async Task<List<ProgramApplicationFieldModel>> GetProgramApplicationFieldsAsync(int programApplicationId, int pageId)
        {
            return await HttpClient.GetFromJsonAsync<List<ProgramApplicationFieldModel>>(ControllerName + $"/{programApplicationId}/Pages/{pageId}/Fields");
        }
        public async Task<HttpResponseMessage> AddProgramApplicationPagesAsync(int programApplicationId, ProgramApplicationPageEditModel model)
        {
            // The new page is posted to the Pages collection without a page id. The update below
            // adds the page id to the path and also sends the model.
            return await HttpClient.PostAsJsonAsync(ControllerName + $"/{programApplicationId}/Pages", model);
        }
        public async Task<HttpResponseMessage> UpdateProgramApplicationPagesAsync(int programApplicationId, int pageId, ProgramApplicationPageEditModel model)
        {
            return await HttpClient.PutAsJsonAsync(ControllerName + $"/{programApplicationId}/Pages/{pageId}", model);
        }
        public async Task<List<ReferenceItemModel>> GetPropertyNames()
        {
            // The method takes no id, so the path always carries 0 in the application id position.
            return await HttpClient.GetFromJsonAsync<List<ReferenceItemModel>>(ControllerName + $"/0/PropertyNames");
        }
        public async Task<HttpResponseMessage> AddAsync(ProgramApplicationEditModel item)
        {
            // Creation uses ControllerName/Post and UpdateAsync below uses ControllerName/Put.
            // Each sends the whole edit model as JSON.
            return await HttpClient.PostAsJsonAsync(ControllerName + $"/Post", item);
        }
        public async Task<HttpResponseMessage> UpdateAsync(ProgramApplicationEditModel item)
        {
            return await HttpClient.PutAsJsonAsync(ControllerName + $"/Put", item);
        }
    }
}
