using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public partial class InstitutionsService(IHttpClientFactory httpClientFactory) : CrudServiceBase<InstitutionModel, InstitutionModel>(httpClientFactory), IInstitutionsService
{
    /// <summary>
    /// Retrieves the institution settings asynchronously from the server.
    /// </summary>
    /// <returns>Returns a list of SystemSettingModel objects representing the institution settings.</returns>
    public async Task<List<SystemSettingModel>?> GetInstitutionSettingsAsync() =>
        await HttpClient.GetFromJsonAsync<List<SystemSettingModel>>("Institutions/Settings");

    /// <summary>
    /// Saves the institution settings asynchronously using HTTP PUT request.
    /// </summary>
    /// <param name="model">The list of SystemSettingModel representing the institution settings to be saved.</param>
    /// <returns>The response message indicating the success or failure of the operation.</returns>
    public async Task<HttpResponseMessage> SaveInstitutionSettingsAsync(List<SystemSettingModel> model)
    {
        // Settings are always saved under the "S1S" application name, matching the AppName given
        // to settings created in OrganizationsService.
        return await HttpClient.PutAsJsonAsync("Institutions/Settings", new SaveSettingsRequestModel
        {
            AppName = "S1S",
            Settings = model
        });
    }

    public override async Task<InstitutionModel?> GetAsync(int id)
    {
        // Id 0 is treated as "no institution", so null comes back without a request being sent.
        if (id == 0)
            return null;
        return await base.GetAsync(id);
    }

    /// <summary>
    /// Posts to the fixed "Institutions" route rather than going through the base class.
    /// </summary>
    public override async Task<HttpResponseMessage> AddAsync(InstitutionModel item)
    {
        return await HttpClient.PostAsJsonAsync("Institutions", item);
    }

    /// <summary>
    /// The route id is taken from item.Id, so the item must carry its id before this is called.
    /// </summary>
    public override async Task<HttpResponseMessage> UpdateAsync(InstitutionModel item)
    {
        return await HttpClient.PutAsJsonAsync($"Institutions/{item.Id}", item);
    }

    /// <summary>
    /// Asynchronously retrieves a list of Announcements.
    /// </summary>
    /// <returns>List of AnnouncementModel</returns>
    public async Task<List<AnnouncementModel>?> GetAnnouncementsAsync() =>
        await HttpClient.GetFromJsonAsync<List<AnnouncementModel>?>("Institutions/Announcements");

    /// <summary>
    /// Asynchronously retrieves calendar items.
    /// </summary>
    /// <returns>Returns a list of CalendarItemListModel representing the calendar items.</returns>
    public async Task<List<CalendarItemListModel>?> GetCalendarItemsAsync() =>
        await HttpClient.GetFromJsonAsync<List<CalendarItemListModel>?>("Institutions/CalendarItems");

    /// <summary>
    /// Retrieves the student portal content element asynchronously from the server.
    /// </summary>
    /// <param name="id">The unique identifier of the student portal content element.</param>
    /// <returns>Returns the StudentPortalContentElementEditModel object representing the content element.</returns>
    public async Task<StudentPortalContentElementEditModel?> GetStudentPortalContentElementAsync(int id)
    {
        var content = await HttpClient.GetFromJsonAsync<StudentPortalContentElementEditModel?>(
            $"Institutions/StudentPortalContentElements/{id}");

        // The StatusList string is turned back into the SelectedStatuses list used by the editor;
        // the save methods build that string again from SelectedStatuses.
        if (content.StatusList != null)
        {
            var jsonDataResponse = content.StatusList.ToJsonValues();
            content.SelectedStatuses = jsonDataResponse.Data.ToList();
        }

        return content;
    }

    /// <summary>
    /// Asynchronously retrieves a list of student portal content elements for a particular status ID.
    /// </summary>
    /// <param name="studentStatusId">The status ID of the content element.</param>
    /// <returns>List of StudentPortalContentElementListModel</returns>
    public async Task<List<StudentPortalContentElementListModel>?> GetStudentPortalContentElementsAsync(
        int studentStatusId) =>
        await HttpClient.GetFromJsonAsync<List<StudentPortalContentElementListModel>?>(
            $"Institutions/StudentPortalContentElements?statusId={studentStatusId}");

    /// <summary>
    /// Asynchronously retrieves a list of StudentPortalContentElementListModel.
    /// </summary>
    /// <returns>Task representing the asynchronous operation. The task result is a list of StudentPortalContentElementListModel.</returns>
    public async Task<List<StudentPortalContentElementListModel>?> GetStudentPortalContentElementsAsync() =>
        await GetStudentPortalContentElementsAsync(0);

    /// <summary>
    /// Asynchronously adds a new student portal content element.
    /// </summary>
    /// <param name="item">The student portal content element to be added.</param>
    /// <returns>The HttpResponseMessage containing the response from the server.</returns>
    public async Task<HttpResponseMessage> AddStudentPortalContactElementAsync(
        StudentPortalContentElementEditModel item)
    {
        // Only bodies with format "H" are HTML-encoded before sending; other formats go out as
        // entered.
        var originalBody = item.Body;
        if (item.BodyFormat == "H")
        {
            item.Body = HttpUtility.HtmlEncode(item.Body);
        }

        // Rebuilds StatusList from SelectedStatuses on every save, so edits made only to
        // StatusList are overwritten.
        item.StatusList = new JsonDataValues { Data = item.SelectedStatuses.ToArray() }.ToString();

        try
        {
            return await HttpClient.PostAsJsonAsync("Institutions/StudentPortalContentElements", item);
        }
        finally
        {
            item.Body = originalBody;
        }
    }

    /// <summary>
    /// Updates a student portal content element.
    /// </summary>
    /// <param name="item">The student portal content element to be updated.</param>
    /// <returns>The HttpResponseMessage indicating the result of the update operation.</returns>
    public async Task<HttpResponseMessage> UpdateStudentPortalContactElementAsync(
        StudentPortalContentElementEditModel item)
    {
        // Same encoding rule as on add; the body is encoded only for the request and restored
        // afterwards.
        var originalBody = item.Body;
        if (item.BodyFormat == "H")
        {
            item.Body = HttpUtility.HtmlEncode(item.Body);
        }

        item.StatusList = new JsonDataValues { Data = item.SelectedStatuses.ToArray() }.ToString();

        try
        {
            return await HttpClient.PutAsJsonAsync("Institutions/StudentPortalContentElements", item);
        }
        finally
        {
            item.Body = originalBody;
        }
    }

    /// <summary>
    /// Asks the server to clone the institution with this id; the id travels in both the route and
    /// the body.
    /// </summary>
    public async Task<HttpResponseMessage> Copy(int id)
    {
        return await HttpClient.PostAsJsonAsync($"Institutions/{id}/Clone", new { id });
    }
    
    /// <summary>
    /// Uses the base class ControllerName to build the route, unlike the other methods in this
    /// class, which use the literal "Institutions".
    /// </summary>
    public async Task<InstitutionModel?> GetDefaultAsync() =>
        await HttpClient.GetFromJsonAsync<InstitutionModel>($"{ControllerName}/DefaultInstitution");
}
