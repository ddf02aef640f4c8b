/*
 * Drives a Blazor page that shows and posts student attendance for one course section, picked by
 * the route id. On load it fetches the section, then its meeting times sorted by date, and picks a
 * calendar date. For that date it loads each meeting time's attendance list and shows the first
 * non-empty list in a Telerik grid. Previous and next buttons move an index through those lists,
 * and _currentMeetingTime follows the index. Saving posts the grid rows for _currentMeetingTime
 * and then reloads the data for the same date.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.Academics.Components.Attendance;

[Route("/academics/attendance/{id:int}")] public partial class AttendanceStudentListNew
{
    [Parameter] public int id { get; set; }
    private WelreVio.Sis.WebApp.Shared.Models.Academics.TermCourseSectionModel _termCourseSection { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.Academics.TermCourseSectionModel();
    [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }
    private int gridTotalRows { get; set; }

    [CascadingParameter] private bool isReadonly { get; set; }

    private Telerik.Blazor.Components.TelerikGrid<SpecificMeetingTimesStudentAttendancesModel> attendanceGridRef { get; set; }

    private IEnumerable<SpecificMeetingTimesStudentAttendancesModel> _selectedItems { get; set; } = Enumerable.Empty<SpecificMeetingTimesStudentAttendancesModel>();

    private bool _pageable { get; set; } = false;
    private int _pageSize { get; set; } = 15;
    private bool _inEditMode { get; set; } = false;


    // injections
    [Inject] private IJSRuntime jsRuntime { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private ITermCourseSectionsService _termCourseSectionService { get; set; }
    [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Kept sorted by Date in RefreshData; SetUpCalendarDates reads its first and last entries as
    /// the calendar bounds.
    /// </summary>
    private List<TermCourseSectionSpecificMeetingTimeModel> _meetingTimes = new();
    private List<TermCourseSectionSpecificMeetingTimeModel> _meetingTimesSelected = new();
    /// <summary>
    /// The meeting time whose rows fill the grid; SaveHandler posts to its Id.
    /// </summary>
    private TermCourseSectionSpecificMeetingTimeModel _currentMeetingTime = new();
    public DateTime CalendarDateSelected { get; set; } = DateTime.MinValue;
    private DateTime CalendarMin { get; set; } = DateTime.MinValue;
    private DateTime CalendarMax { get; set; } = DateTime.MinValue;

    private List<List<SpecificMeetingTimesStudentAttendancesModel>> _attendancesFromSelectedDate { get; set; } = new(); // grouped by specificmeetingtime of the same day
    private List<SpecificMeetingTimesStudentAttendancesModel> _currentGridAttendances { get; set; } = new();
    /// <summary>
    /// Position in _attendancesFromSelectedDate of the list shown in the grid; -1 means no list is
    /// loaded.
    /// </summary>
    private int _currentListIndexFromAttendanceDate { get; set; } = -1;

    /// <summary>
    /// The section is loaded first, then the meeting times and the attendance grid.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await InitializeList();

        await RefreshData();
    }

    public async Task InitializeList()
    {
        _termCourseSection = await _termCourseSectionService.GetSimplifiedVersionByIdAsync(id);
        StateHasChanged();
    }

    private void HandleCloseClick()
    {
        // Navigates inside the app without a full page load, and adds a history entry instead of
        // replacing the current one.
        _navigationManager.NavigateTo("/academics/attendance", false, false);
    }

    #region data
    private async Task RefreshData()
    {
        var data = await _termCourseSectionService.GetSpecificMeetingTimesBySectionAsync(id);
        _meetingTimes = data.OrderBy(x => x.Date).ToList();

        // Only the first load picks a date; after a save the chosen date is kept and only its grid
        // is reloaded.
        if (CalendarDateSelected == DateTime.MinValue)
        {
            SetUpCalendarDates();
        }

        if (CalendarDateSelected != DateTime.MinValue)
        {
            await HandleCalendarDateChanged();
        }
    }

    /// <summary>
    /// If today falls between the first and last meeting date it is selected, otherwise the first
    /// meeting date is. With no meeting times it returns and the date stays MinValue, so
    /// RefreshData loads no grid.
    /// </summary>
    public void SetUpCalendarDates()
    {
        if (_meetingTimes.Count == 0)
            return;

        CalendarMin = _meetingTimes.First().Date;
        CalendarMax = _meetingTimes.Last().Date;
        if (DateTime.Today >= CalendarMin && DateTime.Today <= CalendarMax)
            CalendarDateSelected = DateTime.Today;
        else
            CalendarDateSelected = CalendarMin;
        StateHasChanged();
    }

    private async void OnCalendarDateChanged(DateTime newValue)
    {
        // Dates without a meeting time are rejected with an error notice and the selection stays
        // as it was.
        if (!_meetingTimes.Exists(x => x.Date == newValue))
        {
            notifier.ShowError("NO_COURSE_SELECT_NEW_DATE");
            return;
        }

        if (CalendarDateSelected == newValue)
            return; //ignore same value

        CalendarDateSelected = newValue;
        await HandleCalendarDateChanged();
    }

    /// <summary>
    /// Rebuilds all per-date state, so after a save the grid goes back to the first list of the
    /// day. Meeting times whose attendance list is empty are skipped, so list indexes need not
    /// match _meetingTimesSelected; the navigation handlers find the meeting time by Id for that
    /// reason.
    /// </summary>
    public async Task HandleCalendarDateChanged()
    {
        // reinit
        _attendancesFromSelectedDate = new();
        _currentListIndexFromAttendanceDate = -1;
        _currentGridAttendances = new();

        _meetingTimesSelected = _meetingTimes.Where(x => x.Date == CalendarDateSelected).ToList();

        if (_meetingTimesSelected == null || _meetingTimesSelected.Count == 0)
            return;

        bool isFirst = true;
        foreach (var mt in _meetingTimesSelected)
        {
            var meetingTimeAttendance = await _termCourseSectionService.GetSpecificMeetingStudentAttendanceAsync(id, mt.Id);
            if (meetingTimeAttendance.Count() != 0)
            {
                _attendancesFromSelectedDate.Add(meetingTimeAttendance.ToList());

                // Only the first non-empty list fills the grid; later lists are stored for the
                // previous and next buttons.
                if (isFirst)
                {
                    _currentGridAttendances = new();
                    meetingTimeAttendance.ToList().ForEach(item =>
                    {
                        //filter out students in the roster that have a drop reason and they were dropped on that class day. They shouldn't be shown in that attendance record
                        var keepStudentInRoster = true;
                        if (item.Status == "IW" || item.Status == "ID")
                        {
                            if (item.StatusDate != null)
                            {
                                // A student with status IW or ID is kept only when the date part
                                // of StatusDate is after the meeting Date: a status date one day
                                // later keeps the row, the same day hides it.
                                keepStudentInRoster = DateOnly.FromDateTime(item.StatusDate.Value.DateTime).CompareTo(item.Date) == 1 ? true : false;
                            }
                            else
                            {
                                keepStudentInRoster = false;
                            }
                        }

                        if (keepStudentInRoster == true)
                        {
                            _currentGridAttendances.Add(new SpecificMeetingTimesStudentAttendancesModel(item));
                        }
                    });
                    _currentListIndexFromAttendanceDate = 0;
                    _currentMeetingTime = mt;
                }
                isFirst = false;
            }
        }

        StateHasChanged();
    }

    private bool HasMeetingTime(DateTime dateTime)
    {
        return _meetingTimes.Exists(x => x.Date == dateTime);
    }    

    /// <summary>
    /// Only meeting times with both counts set are counted. A fully posted one marks green. One
    /// with some but not all rows posted returns orange at once. Any other marks red. Example: 20
    /// of 20 and 0 of 20 on one day gives green and red, so orange. With no counted meeting times
    /// the result is red.
    /// </summary>
    private string GetCalendarBackgroundColor(DateTime dateTime)
    {
        var greenCase = false;
        var redCase = false;

        foreach (var mt in _meetingTimes.Where(x => x.Date == dateTime).ToList())
        {            
            if (mt.NbOfPostedAttendances != null && mt.NbOfStudents != null)
            {

                if(mt.NbOfStudents != null && mt.NbOfStudents <= mt.NbOfPostedAttendances)
                {
                    greenCase = true;
                    continue;
                }
                
                if(mt.NbOfPostedAttendances > 0 && mt.NbOfStudents - mt.NbOfPostedAttendances > 0)
                {
                    return "orange";
                }

                redCase = true;
            }            
        }

        if (greenCase && redCase)
            return "orange";
        else if (greenCase)
            return "green";
            
        return "red";
       
    } 
    #endregion

    private async Task HandleStudentNameClick(int studentId)
    {
        // Use JavaScript to open a new tab with the desired URL
        var url = $"/students/{studentId}/attendance";
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    #region Add Edit
    private void HandleEditAttendanceRoster()
    {
        // Rows that have no StudentAttendanceId yet start with UnitsAttended equal to UnitsTotal,
        // so unposted students are marked fully present by default.
        _inEditMode = true;
        // Check if the student already existed for an attendance, if so, keep the old values instead. Otherwise default the all the values to the total units 
        foreach (var record in _currentGridAttendances)
        {
            if (record.StudentAttendanceId == null)
            {
                record.UnitsAttended = record.UnitsTotal;
            }
        }
    }

    private void HandleEditSingleAttendance(Telerik.Blazor.Components.GridCommandEventArgs args)
    {
        var updatedLine = args.Item as SpecificMeetingTimesStudentAttendancesModel;

        // The row is matched on both StudentId and StudentAttendanceId; if no row matches, the
        // edit is dropped.
        var gridItem = _currentGridAttendances.FirstOrDefault(x => x.StudentId == updatedLine.StudentId &&
                                                                x.StudentAttendanceId == updatedLine.StudentAttendanceId);

        if (gridItem == null)
            return;

        gridItem.UnitsAttended = updatedLine.UnitsAttended;
        // Absence is derived from the edited value: 3 total units with 2 attended gives 1 absent.
        gridItem.UnitsAbsent = updatedLine.UnitsTotal - updatedLine.UnitsAttended;

    }

    private void ClearHandler() // clear 
    {
        _currentGridAttendances = new();

        // Rebuilds the grid from the stored list at the current index, which drops unsaved edits,
        // and leaves edit mode. The drop-status filter is applied only when the index is 0, as it
        // is in HandleGoBackToPreviousSpecificMeetingTime.
        _attendancesFromSelectedDate[_currentListIndexFromAttendanceDate].ToList().ForEach(item =>
        {
            if (_currentListIndexFromAttendanceDate != 0 || KeepStudentInRoster(item))
                _currentGridAttendances.Add(new SpecificMeetingTimesStudentAttendancesModel(item));
        });
        _inEditMode = false;
        StateHasChanged();
    }

    /// <summary>
    /// Holds the same IW and ID rule as the inline check in HandleCalendarDateChanged.
    /// </summary>
    private static bool KeepStudentInRoster(SpecificMeetingTimesStudentAttendancesModel item)
    {
        if (item.Status != "IW" && item.Status != "ID")
            return true;
        return item.StatusDate != null && DateOnly.FromDateTime(item.StatusDate.Value.DateTime).CompareTo(item.Date) == 1;
    }

    private async Task SaveHandler()
    {
        // Sends every row in the grid, not only the edited ones, for the current meeting time.
        var response = await _termCourseSectionService.PostAttendanceBySpecificMeetingTimeAsync(id, _currentMeetingTime.Id, _currentGridAttendances);

        if (response.IsSuccessStatusCode)
        {
            _inEditMode = false;
            StateHasChanged();
            notifier.ShowSuccess(_loc["ATTENDANCES_POSTED_MESSAGE"]);
            await RefreshData();
        }
        else
        {
            // On failure the grid stays in edit mode and the response body is shown next to the
            // localized error text.
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["ATTENDANCE_FAILED_MESSAGE"], errorMessage);
        }
    }
    #endregion

    #region Navigations
    public void HandleGoBackToPreviousSpecificMeetingTime()
    {
        // Already at the first list, or no list loaded: nothing to go back to.
        if (_currentListIndexFromAttendanceDate <= 0)
            return;

        // Set from the Id of the first item in the list and then used to find the matching meeting
        // time among _meetingTimesSelected.
        int? newMeetingTimeId = 0;

        _currentGridAttendances = new();
        // The index is decremented before it is read, so this loads the previous list.
        _attendancesFromSelectedDate[--_currentListIndexFromAttendanceDate].ToList().ForEach(item =>
        {
            if (newMeetingTimeId == 0)
            {
                newMeetingTimeId = item.Id;
            }
            if (_currentListIndexFromAttendanceDate != 0 || KeepStudentInRoster(item))
                _currentGridAttendances.Add(new SpecificMeetingTimesStudentAttendancesModel(item));
        });

        _currentMeetingTime = _meetingTimesSelected.FirstOrDefault(x => x.Id == newMeetingTimeId);

        StateHasChanged();
    }

    public void HandleGoToNextSpecificMeetingTime()
    {
        // Returns at the last list; with no lists Count minus 1 is -1, so an index of -1 also
        // returns.
        if (_currentListIndexFromAttendanceDate >= _attendancesFromSelectedDate.Count() - 1)
            return;

        int? newMeetingTimeId = 0;

        _currentGridAttendances = new();
        // The index is incremented before it is read; rows from this list are added without the
        // drop-status filter.
        _attendancesFromSelectedDate[++_currentListIndexFromAttendanceDate].ToList().ForEach(item =>
        {
            if (newMeetingTimeId == 0)
            {
                newMeetingTimeId = item.Id;
            }            
            _currentGridAttendances.Add(new SpecificMeetingTimesStudentAttendancesModel(item));
        });

        _currentMeetingTime = _meetingTimesSelected.FirstOrDefault(x => x.Id == newMeetingTimeId);

        StateHasChanged();
    }
    #endregion
}
