/*
 * Ties the exam type list and edit models to CrudServiceBase and IExamTypesService. Every member
 * comes from the base class, which receives the injected HTTP client factory.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;


namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class ExamTypesService : CrudServiceBase<ExamTypeListModel, ExamTypeEditModel>, IExamTypesService
    {
        public ExamTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
              
        }
    }
}
