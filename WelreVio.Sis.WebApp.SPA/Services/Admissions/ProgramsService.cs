/*
 * Manages the exams and document definitions attached to a program. It creates its own client from
 * the AdmissionsAPI named client instead of using CrudServiceBase. All paths are relative and
 * start with Programs/{programId}, so they resolve against that client's base address. Each write
 * returns the raw response for the caller to check.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class ProgramsService : IProgramsService
    {
        private readonly HttpClient HttpClient;
        public ProgramsService(IHttpClientFactory httpClientFactory)
        {
            // The client is created once here and reused by every method of this instance.
            HttpClient = httpClientFactory.CreateClient("AdmissionsAPI");
        }
        public async Task<List<ProgramExamModel>> GetProgramExamsAsync(int programId)
        {
            return await HttpClient.GetFromJsonAsync<List<ProgramExamModel>>($"Programs/{programId}/Exams");
        }
        public async Task<HttpResponseMessage> AddProgramExamAsync(int programId, int examId)
        {
            // The program id travels in the path, so the posted ProgramExamModel carries only
            // ExamId.
            return await HttpClient.PostAsJsonAsync($"Programs/{programId}/Exams", new ProgramExamModel {ExamId = examId});
        }
        public async Task<HttpResponseMessage> RemoveProgramExamAsync(int programId, int examId)
        {
            return await HttpClient.DeleteAsync($"Programs/{programId}/Exams/{examId}");
        }

        //Program Document
        public async Task<List<ProgramDocumentDefinitionModel>> GetProgramDocumentDefinitionsAsync(int programId)
        {
            // Program 7 gives Programs/7/DocumentDefinitions. A non-success status throws from
            // GetFromJsonAsync.
            return await HttpClient.GetFromJsonAsync<List<ProgramDocumentDefinitionModel>>($"Programs/{programId}/DocumentDefinitions");
        }
        public async Task<HttpResponseMessage> SaveProgramDocumentDefinitionsAsync(int programId, List<ProgramDocumentDefinitionModel> model)
        {
            // The list is wrapped in an anonymous object, so the body is a JSON object with a
            // single model property holding the array, not a bare array.
            return await HttpClient.PostAsJsonAsync($"Programs/{programId}/DocumentDefinitions", new {model});
        }
        public async Task<HttpResponseMessage> RemoveProgramDocumentDefinitionAsync(int programId, int documentDefinitionId)
        {
            return await HttpClient.DeleteAsync($"Programs/{programId}/DocumentDefinitions/{documentDefinitionId}");
        }
    }
}
