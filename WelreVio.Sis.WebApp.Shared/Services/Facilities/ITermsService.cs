using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;

namespace WelreVio.Sis.WebApp.Shared.Services.Facilities;

/// <summary>
/// Terms as the facilities API lists them, and the room assignments of a term at a campus.
/// </summary>
public interface ITermsService
{
    Task<List<RoomAssignmentListModel>> GetRoomAssignmentsListAsync(int termId, int campusId);

    Task<List<TermListModel>> GetListAsync();
}
