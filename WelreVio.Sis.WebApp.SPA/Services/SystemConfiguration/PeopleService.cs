/*
 * Calls the people endpoints of the API through the "SystemConfigurationAPI" named client, which
 * each method creates from the factory on every call. Lookups return the deserialized models;
 * UpdateAsync and SyncSchoolEmailAccountAsync return the raw HttpResponseMessage for the caller to
 * check. Only UpdateAsync uses the user profile service, to stamp ModifiedBy.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public class PeopleService(IHttpClientFactory httpClientFactory, IUserProfileService userProfileService) : IPeopleService
{
    /// <summary>
    /// Ids are joined with commas into one route segment, for example [3, 7, 12] gives
    /// "People/3,7,12/List".
    /// </summary>
    public async Task<List<PersonListModel>?> GetListByIdAsync(List<int> personIds)
    {
        var client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        // An empty list gives an empty segment, so the route becomes "People//List".
        var people = string.Join<int>(",", personIds);
        return await client.GetFromJsonAsync<List<PersonListModel>?>($"People/{people}/List");
    }

    public async Task<PersonEditModel?> GetByIdAsync(int id)
    {
        var client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        // GetFromJsonAsync throws HttpRequestException on a non-success status instead of
        // returning null.
        return await client.GetFromJsonAsync<PersonEditModel>($"People/{id}");
    }

    /// <summary>
    /// UpdateAsync
    /// </summary>
    public async Task<HttpResponseMessage> UpdateAsync(int id, PersonEditModel model)
    {
        // If GetProfileAsync returns null, ModifiedBy is sent as null and the update still goes
        // out.
        var client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        // The model is wrapped with the signed-in user's full name as ModifiedBy.
        return await client.PutAsJsonAsync($"People/{id}", new
        {
            Model = model,
            ModifiedBy = (await userProfileService.GetProfileAsync())?.FullName
        });
    }

    /// <summary>
    /// The response is read without a status check, and studentsOnly is not sent to the server.
    /// </summary>
    public async Task<List<PersonListModel>?> SearchPeopleAsync(PersonSearchRequest request, bool studentsOnly, CancellationToken ct)
    {
        var client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        // The token can cancel the post; reading the body below does not receive it.
        var response = await client.PostAsJsonAsync("People/Search", request, ct);
        return await response.Content.ReadFromJsonAsync<List<PersonListModel>?>();
    }

    public async Task<List<PersonListModel>?> GetTopPeopleAsync(PersonTypes personType, int amount)
    {
        var client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        // The enum goes into the query by its ToString, so a defined member is sent by name, such
        // as "personType=Student".
        return await client.GetFromJsonAsync<List<PersonListModel>>($"People/Top/{amount}?personType={personType}");
    }

    public async Task<HttpResponseMessage> SyncSchoolEmailAccountAsync(int personId, string email, string password)
    {
        var client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        // The person id is sent twice, in the route and again in the body next to the email and
        // password.
        return await client.PutAsJsonAsync($"People/{personId}/AccountProvisioning/Sync",
            new
            {
                Email = email,
                Password = password,
                PersonId = personId
            });
    }
}
