/*
 * Keeps the CrudServiceBase contract for terms of use, but overrides each CRUD method so every
 * call targets "Institutions/TermsOfUse" instead of the base routes. Add posts and update puts to
 * the same collection route. Get and delete append the id, e.g. id 3 gives
 * "Institutions/TermsOfUse/3".
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;
public class TermsOfUseService :
    CrudServiceBase<TermOfUseListModel, TermOfUseDetailModel>,
    ITermsOfUseService
{
    public TermsOfUseService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }

    public override async Task<HttpResponseMessage> AddAsync(TermOfUseDetailModel item)
    {
        return await HttpClient.PostAsJsonAsync($"Institutions/TermsOfUse", item);
    }

    public override async Task<TermOfUseDetailModel> GetAsync(int id)
    {
        return await HttpClient.GetFromJsonAsync<TermOfUseDetailModel>($"Institutions/TermsOfUse/{id}");
    }

    /// <summary>
    /// Unlike the overload below, this sends no activeOnly value in the query.
    /// </summary>
    public override async Task<List<TermOfUseListModel>> GetListAsync()
    {
        return await HttpClient.GetFromJsonAsync<List<TermOfUseListModel>>($"Institutions/TermsOfUse");
    }

    public override async Task<List<TermOfUseListModel>> GetListAsync(bool activeOnly, int? id = null)
    {
        // The conditional writes lowercase "true" or "false" as the activeOnly query value.
        return await HttpClient.GetFromJsonAsync<List<TermOfUseListModel>>($"Institutions/TermsOfUse?activeOnly={(activeOnly ? "true" : "false")}");
    }

    public override async Task<HttpResponseMessage> UpdateAsync(TermOfUseDetailModel item)
    {
        return await HttpClient.PutAsJsonAsync($"Institutions/TermsOfUse", item);
    }

    public override async Task<HttpResponseMessage> DeleteAsync(int id)
    {
        return await HttpClient.DeleteAsync($"Institutions/TermsOfUse/{id}");
    }
}
