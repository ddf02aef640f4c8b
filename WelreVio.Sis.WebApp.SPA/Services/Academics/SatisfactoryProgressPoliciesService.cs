/*
 * CRUD service for satisfactory progress policies, with separate list and edit models and no
 * behaviour beyond the base class.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class SatisfactoryProgressPoliciesService ( IHttpClientFactory httpClientFactory ) : 
    CrudServiceBase<SatisfactoryProgressPolicyListModel, SatisfactoryProgressPolicyEditModel> (httpClientFactory), 
    ISatisfactoryProgressPoliciesService;
