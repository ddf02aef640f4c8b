/*
 * Client for graduate records that adds calls for a graduate's exams and placements to the
 * inherited CRUD operations. Most exam routes are keyed by student id under a Student segment,
 * while placement reads use the id directly. The write methods return the raw HttpResponseMessage,
 * so callers must check the status themselves.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices;

public class GraduatesService : CrudServiceBase<GraduateListModel, GraduateEditModel>, IGraduatesService
{
    public GraduatesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
    /// <summary>
    /// The id here is placed under the Student segment, so it is read as a student id.
    /// </summary>
    public async Task<List<GraduateExamListModel>> GetExamsAsync(int id)
    {
        var result = await HttpClient.GetFromJsonAsync<GraduateExamListModel[]>($"{ControllerName}/Student/{id}/Exams");
        return result == null ? [] : result.ToList();
    }

    public async Task<List<PlacementModel>> GetPlacementsAsync(int id)
    {
        var result = await HttpClient.GetFromJsonAsync<PlacementModel[]>($"{ControllerName}/{id}/Placements");
        return result == null ? [] : result.ToList();
    }

    public async Task<HttpResponseMessage> AddGraduateExamAsync(int studentId, GraduateExamListModel model)
    {
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/Student/{studentId}/Exams", model);
    }

    public async Task<HttpResponseMessage> UpdatePlacementsAsync(int studentId, List<PlacementModel> placements)
    {
        // The route id is fixed at 0, and the student id travels in the body instead. The
        // anonymous object uses Item1 and Item2, the member names of a two-item tuple, and sends
        // the whole placement list in one request.
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/0/Placements", new { Item1 = studentId, Item2 = placements });
    }

    public async Task<HttpResponseMessage> UpdateGraduateExamAsync(int studentId, GraduateExamListModel model)
    {
        return await HttpClient.PutAsJsonAsync($"{ControllerName}/Student/{studentId}/Exams/{model.Id}", model);
    }

    public async Task<HttpResponseMessage> DeleteGraduateExamAsync(int id, int graduateExamId)
    {
        // Unlike the other exam routes, this one has no Student segment.
        return await HttpClient.DeleteAsync($"{ControllerName}/{id}/Exams/{graduateExamId}");
    }

    public async Task<GraduateEditModel> GetByStudentIdAsync(int id)
    {
        var model = await HttpClient.GetFromJsonAsync<GraduateEditModel>($"{ControllerName}/Student/{id}");
        // A null body yields a new empty GraduateEditModel, so this method does not return null.
        return model ?? new GraduateEditModel();
    }
}
