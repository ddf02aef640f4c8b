using WelreVio.Sis.WebApp.Shared.Models.Facilities;

namespace WelreVio.Sis.WebApp.Shared.Services.Facilities;

/// <summary>
/// A person's housing profile and room assignment history.
/// </summary>
public interface IPeopleService
{
    Task<PersonHousingProfileModel> GetHousingProfileAsync(int personId);

    Task<HttpResponseMessage> SaveHousingProfileAsync(int personId, PersonHousingProfileModel model);

    Task<List<RoomAssignmentListModel>> GetRoomAssignmentHistory(int personId);
}
