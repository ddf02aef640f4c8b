/*
 * Wraps the fee schedule endpoints of the "StudentAccountsAPI" named client, which is the only
 * state the methods share. Reads come back as arrays or lists of list models, or as one edit model
 * fetched by id. Writes return the raw HttpResponseMessage, so callers must check the status
 * themselves. Several methods repeat the same call in another shape, for example
 * GetFeeScheduleAsync and GetAsync.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Services.StudentAccounts;

public class FeeSchedulesService : IFeeSchedulesService
{
    private readonly HttpClient _httpClient;

    public FeeSchedulesService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("StudentAccountsAPI");
    }


    public async Task<FeeScheduleListModel[]> GetFeeSchedulesAsync(bool activeOnly = false, int? id = null)
    {
        // An id of 5 with activeOnly true gives "FeeSchedules?activeOnly=true&id=5". A null, zero
        // or negative id adds nothing.
        string q = id == null || id <= 0 ? string.Empty : $"&id={id}";
        // The flag is written in lowercase by hand rather than through bool formatting.
        return (await _httpClient.GetFromJsonAsync<IEnumerable<FeeScheduleListModel>>($"FeeSchedules?activeOnly={(activeOnly ? "true" : "false")}{q}")).ToArray();

    }

    public async Task<FeeScheduleEditModel?> GetFeeScheduleAsync(int scheduleId)
    {
        return await _httpClient.GetFromJsonAsync<FeeScheduleEditModel>($"FeeSchedules/{scheduleId}");
    }

    /// <summary>
    /// The route id comes from scheduleId, not from item, so the two can differ.
    /// </summary>
    public async Task<HttpResponseMessage> UpdateFeeScheduleAsync(int scheduleId, FeeScheduleEditModel item)
    {
        return await _httpClient.PutAsJsonAsync($"FeeSchedules/{scheduleId}", item);
    }

    public async Task<List<FeeScheduleListModel>?> GetListAsync()
    {
        // Asks for every schedule with no query string and spreads the result into a new List.
        return [.. await _httpClient.GetFromJsonAsync<IEnumerable<FeeScheduleListModel>>("FeeSchedules")];

    }

    public async Task<List<FeeScheduleListModel>?> GetListAsync(bool activeOnly, int? id = null)
    {
        // An id that is null, zero or negative adds no filter.
        string q = id == null || id <= 0 ? string.Empty : $"&id={id}";
        // The flag is formatted by bool.ToString, so the query holds "True" or "False".
        return [.. await _httpClient.GetFromJsonAsync<IEnumerable<FeeScheduleListModel>>($"FeeSchedules?activeOnly={activeOnly}{q}")];

    }

    /// <summary>
    /// MaybeNull tells callers the result can be null even though the declared type is not
    /// nullable.
    /// </summary>
    [return: MaybeNull]
    public async Task<FeeScheduleEditModel> GetAsync(int id)
    {
        return await _httpClient.GetFromJsonAsync<FeeScheduleEditModel>($"FeeSchedules/{id}");
    }

    /// <summary>
    /// Adding uses PUT on the collection route with no id, while UpdateAsync puts the id from
    /// item.Id into the route.
    /// </summary>
    public async Task<HttpResponseMessage> AddAsync(FeeScheduleEditModel item)
    {
        return await _httpClient.PutAsJsonAsync("FeeSchedules", item);
    }

    public async Task<HttpResponseMessage> UpdateAsync(FeeScheduleEditModel item)
    {
        return await _httpClient.PutAsJsonAsync($"FeeSchedules/{item.Id}", item);
    }

    public async Task<HttpResponseMessage> DeleteAsync(int id)
    {
        return await _httpClient.DeleteAsync($"FeeSchedules/{id}");
    }

}
