using WelreVio.Sis.WebApp.Shared.Models.Facilities;

namespace WelreVio.Sis.WebApp.Shared.Services.Facilities;

/// <summary>
/// Rooms by usage, term and campus, and the assignment of people to rooms.
/// </summary>
public interface IRoomsService
{
    Task<IEnumerable<RoomListModel>> GetRoomsListAsync(string roomUsageType, int? termId, int? campusId);

    Task<HttpResponseMessage> AssignPersonToRoomAsync(int personId, int roomId, int termId);

    Task<HttpResponseMessage> UnassignRoomAsync(int roomId, int assignmentId);
}
