/*
 * Policy service whose list calls return only policies with PolicyType "A", filtered on the client
 * after the base class fetches the list.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class AcademicStandingPoliciesService : CrudServiceBase<AcademicStandingPolicyListModel, AcademicStandingPolicyEditModel>, IAcademicStandingPoliciesService
{
    public AcademicStandingPoliciesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public override async Task<List<AcademicStandingPolicyListModel>> GetListAsync()
    {
        // With no arguments, inactive policies are fetched too, and the same type filter then
        // applies.
        return await GetListAsync(false);
    }

    public override async Task<List<AcademicStandingPolicyListModel>> GetListAsync(bool activeOnly, int? id = null)
    {
        var list = await base.GetListAsync(activeOnly, id);
        // The comparison is exact and case-sensitive, so "a" would be dropped.
        return list.Where(w => w.PolicyType == "A").ToList();
    }
}
