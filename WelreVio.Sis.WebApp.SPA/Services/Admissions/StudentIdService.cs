/*
 * Saves the student id format of an institution by posting to StudentId/Config on the
 * AdmissionsAPI named client.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class StudentIdService : IStudentIdService
    {
        private readonly HttpClient HttpClient;
        public StudentIdService(IHttpClientFactory httpClientFactory)
        {
            HttpClient = httpClientFactory.CreateClient("AdmissionsAPI");
        }

        public async Task<HttpResponseMessage> SaveStudentIdConfigAsync(InstitutionModel model)
        {
            // Only Id and StudentIdFormat are copied into an anonymous object and sent. Every
            // other member of the InstitutionModel stays out of the request body.
            return await HttpClient.PostAsJsonAsync("StudentId/Config", new {model.Id, model.StudentIdFormat});
        }
    }
}
