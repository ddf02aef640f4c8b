/*
 * Loads a room-listing page for housing: terms (minus type "A", by start date) and campuses are
 * fetched first, then the user's saved campus and term preferences pick the initial selection.
 * RefreshList then fetches housing-type rooms and the room assignments for that term and campus.
 * The two dropdown handlers change the shared selection ids and call RefreshList again. Clicking a
 * student name opens that student's housing page in the browser.
 */
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using ITermsService = WelreVio.Sis.WebApp.Shared.Services.Facilities.ITermsService;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Facilities.Components.Housing
{
    [Route("/facilities/housing/incidents")]
    public partial class Incidents
    {
        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        [Inject] IUserProfileService _userProfileService { get; set; } = null!;

        [Inject] IJSRuntime jsRuntime { get; set; } = null!;

        private List<TermListModel> _termList = new();
        private List<RoomListModel> _roomList = new();
        private List<CampusListModel> _campusList = new();
        private List<RoomAssignmentListModel> _roomAssignments { get; set; } = new List<RoomAssignmentListModel>();
        private IEnumerable<RoomListModel> selectedRooms { get; set; } = new List<RoomListModel>();
        private int roomsPageSize { get; set; } = 15;
        private bool showRoomsWithVacancyOnly { get; set; } = true;

        private bool roomsPageable { get; set; } = false;


        private int? _selectedTermId { get; set; }
        private int? _selectedCampusId { get; set; }
        [Inject] ICampusesService _campusService { get; set; } = null!;
        [Inject] IRoomsService _roomService { get; set; } = null!;
        [Inject] IStudentsService _studentService { get; set; } = null!;
        [Inject] ITermsService _termService { get; set; } = null!;
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        private const string HousingRoomType = "H"; // Define the housing room type constant

        private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };

        protected override async Task OnInitializedAsync()
        {
            // get terms list
            var terms = await _termService.GetListAsync();
            // Terms whose TermType is "A" are left out, and the rest are sorted by StartDate so
            // the dropdown lists them in date order.
            _termList = terms.Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();
            _campusList = await _campusService.GetListAsync();

            // Preload preferences
            var preference = await _userProfileService.GetPreferenceAsync("Campus", "0");
            if (preference != null)
            {
                // A preference with no int value becomes 0, which RefreshList treats as no
                // selection, so nothing is fetched.
                _selectedCampusId = preference.GetIntValue() ?? 0;
            }
            preference = await _userProfileService.GetPreferenceAsync("Term", "0");
            if (preference != null)
            {
                _selectedTermId = preference.GetIntValue() ?? 0;
            }

            // Runs after both preferences are applied, so a saved term and campus load their rooms
            // on first render.
            await RefreshList();
        }

        private async Task HandleTermDropDownChange(object value)
        {
            // A null value keeps the previous selection and leaves the lists unchanged.
            if (value is not null)
            {
                _selectedTermId = Convert.ToInt32(value);
                await RefreshList();
            }
        }

        private async Task HandleCampusDropDownChange(object value)
        {
            if (value is not null)
            {
                _selectedCampusId = Convert.ToInt32(value);
                await RefreshList();
            }
        }

        private async Task HandleStudentNameClick(int studentId)
        {
            string url = $"/students/{studentId}/housing";

            // Calls the browser's window.open with "_blank", so the student page opens in a new
            // tab or window and this page keeps its state.
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        private async Task RefreshList()
        {
            // Both ids must be positive, and a null id compares false, so with either one unset
            // the room and assignment lists keep their previous contents.
            if (_selectedTermId > 0 && _selectedCampusId > 0)
            {
                // With showRoomsWithVacancyOnly true, a room with VacancyCount 0 is dropped and
                // one with 2 is kept; with it false, every room is kept.
                _roomList = (await _roomService.GetRoomsListAsync(HousingRoomType, _selectedTermId, _selectedCampusId)).Where(w => !showRoomsWithVacancyOnly || w.VacancyCount > 0).ToList();
                _roomAssignments = await _termService.GetRoomAssignmentsListAsync(_selectedTermId!.Value, _selectedCampusId!.Value);

                // Set roomsPageable based on the room list count
                roomsPageable = _roomList.Count > 15;
            }
            // Cleared on every call, even when nothing was fetched, so no selection is left
            // pointing at rooms from an earlier term or campus.
            selectedRooms = Enumerable.Empty<RoomListModel>();
        }
    }
}
