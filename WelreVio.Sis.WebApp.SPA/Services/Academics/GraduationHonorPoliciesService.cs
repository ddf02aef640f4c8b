/*
 * Graduation honor policies, read from the list that GetControllerName names
 * AcademicStandingPolicies and narrowed to PolicyType "G".
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class GraduationHonorPoliciesService : CrudServiceBase<GraduationHonorPolicyListModel, GraduationHonorPolicyEditModel>, IGraduationHonorPoliciesService
{
    public GraduationHonorPoliciesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {}

    /// <summary>
    /// Ignores serviceType and returns the fixed name.
    /// </summary>
    protected override string GetControllerName(Type serviceType)
    {
        return "AcademicStandingPolicies";
    }

    public override async Task<List<GraduationHonorPolicyListModel>> GetListAsync()
    {
        return await GetListAsync(false);
    }

    public override async Task<List<GraduationHonorPolicyListModel>> GetListAsync(bool activeOnly, int? id = null)
    {
        // Filters the base list on the client, so 10 policies with 3 marked "G" yield those 3; the
        // parameterless overload passes activeOnly false.
        return (await base.GetListAsync(activeOnly, id)).Where(w => w.PolicyType == "G").ToList();
    }
}
