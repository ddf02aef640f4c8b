/*
 * Activity definition service that keeps the inherited CRUD calls and adds one lookup of the
 * students linked to an activity.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class ActivityDefinitionsService : CrudServiceBase<ActivityDefinitionListModel, ActivityDefinitionEditModel>, IActivityDefinitionsService
{
    public ActivityDefinitionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public async Task<List<StudentActivityModel>?> GetStudentsByActivityAsync(int activityId)
    {
        // The result is null when the response body is JSON null.
        return await HttpClient.GetFromJsonAsync<List<StudentActivityModel>>($"{ControllerName}/{activityId}/Students");
    }
}
