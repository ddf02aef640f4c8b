/*
 * Binds CrudServiceBase to the certification subject list and edit models and exposes it as
 * ICertificationSubjectsService, adding nothing beyond passing the factory to the base
 * constructor.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices
{
    public class CertificationSubjectsService : CrudServiceBase<CertificationSubjectListModel, CertificationSubjectEditModel>, ICertificationSubjectsService
    {
        public CertificationSubjectsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }
    }
}
