/*
 * Subject-area client that inherits every operation from CrudServiceBase, typed with the list and
 * edit models, and passes the injected factory through.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

using WelreVio.Sis.WebApp.Shared.Services.Academics; 

namespace WelreVio.Sis.WebApp.SPA.Services.Academics
{
    public class SubjectAreasService(IHttpClientFactory httpClientFactory): CrudServiceBase<SubjectAreaListModel, SubjectAreaEditModel>(httpClientFactory), ISubjectAreasService
    { }
}
