/*
 * Binds the exam list and edit models to CrudServiceBase and adds one call. That call posts a
 * Telerik DataSourceRequest to the Applicants route and hands back the raw response.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class ExamsService : CrudServiceBase<ExamListModel, ExamEditModel>, IExamsService
    {
        public ExamsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {

        }
        public async Task<HttpResponseMessage> GetExamApplicants(DataSourceRequest request)
        {
            // The grid request (paging, sorting, filtering) travels in the POST body. The caller
            // must check the status and read the content itself.
            return await HttpClient.PostAsJsonAsync(ControllerName + "/Applicants", request);
        }
    }
}
