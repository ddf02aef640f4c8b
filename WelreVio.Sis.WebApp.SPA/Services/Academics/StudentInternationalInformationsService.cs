/*
 * Calls the StudentInternationalInformations endpoints through the AcademicsAPI named client,
 * handling one student's international record and the dependents nested under it. The record is
 * addressed by the student id, and each dependent by that id plus a dependent id. Reads return
 * deserialized models, and writes return the raw response for the caller to check.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class StudentInternationalInformationsService : IStudentInternationalInformationsService
{
    private readonly HttpClient _httpClient;
    public StudentInternationalInformationsService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("AcademicsAPI");
    }

    public async Task<StudentInternationalInformationModel?> GetByStudentIdAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<StudentInternationalInformationModel?>($"StudentInternationalInformations/{id}");
    }

    public async Task<HttpResponseMessage> PostOrPutAsync(int id, StudentInternationalInformationModel model)
    {
        // A single PUT to the student's route serves both the post and the put cases that the
        // method's name covers, so the caller never picks a verb.
        return await _httpClient.PutAsJsonAsync($"StudentInternationalInformations/{id}", model);
    }

    public async Task<HttpResponseMessage> PostDependentAsync(int id, StudentDependentModel model)
    {

        // This URL ends with a slash after Dependents; the other dependent routes append the
        // dependent id there instead.
        return await _httpClient.PostAsJsonAsync($"StudentInternationalInformations/{id}/Dependents/", model);
    }

    public async Task<HttpResponseMessage> PutDependentAsync(int id, int dependentId, StudentDependentModel model)
    {
        return await _httpClient.PutAsJsonAsync($"StudentInternationalInformations/{id}/Dependents/{dependentId}", model);
    }

    public async Task<HttpResponseMessage> DeleteDependentAsync(int id, int dependentId)
    {
        return await _httpClient.DeleteAsync($"StudentInternationalInformations/{id}/Dependents/{dependentId}");
    }

    public async Task<StudentDependentModel?> GetStudentDependentByIdAsync(int id, int studentDependentId)
    {
        return await _httpClient.GetFromJsonAsync<StudentDependentModel?>($"StudentInternationalInformations/{id}/Dependents/{studentDependentId}");
    }
}
