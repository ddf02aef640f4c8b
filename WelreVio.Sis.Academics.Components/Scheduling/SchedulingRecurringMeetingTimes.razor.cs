/*
 * Edits a course section's recurring weekly meeting times in a Telerik grid and expands them into
 * dated occurrences in the Calendar collection. Initialization loads localized meeting types, days
 * of the week, faculty, calendar items and schedule templates, and subscribes each existing
 * meeting time so that changed property names are recorded in DirtyFields. The grid add and edit
 * handlers stage an EditItem, and saving copies it into Model, replaces Model with a new list and
 * raises ModelChanged. Saving and removing both call RebuildSpecificTimes, which regenerates the
 * dated Calendar entries between the section's start and end dates.
 */
using System.Globalization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Facilities;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Scheduling;

public partial class SchedulingRecurringMeetingTimes : ComponentBase
{
    [Inject] private ISystemConfigurationConstantLists _configListService { get; set; } = null!;
    [Inject] private IScheduleTemplatesService _scheduleTemplateService { get; set; } = null!;
    [Inject] private ICalendarItemsService _calendarItemService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    /// <summary>
    /// The named "AcademicsAPI" client is created per call in OnInitializedAsync and disposed when
    /// that method ends.
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;

    /// <summary>
    /// Two-way bound with ModelChanged; save handlers reassign this property to a new list before
    /// raising the callback.
    /// </summary>
    [Parameter] public ICollection<TermCourseSectionMeetingTimeModel> Model { get; set; } = new List<TermCourseSectionMeetingTimeModel>();
    [Parameter] public ICollection<TermCourseSectionSpecificMeetingTimeModel> Calendar { get; set; } =
        new List<TermCourseSectionSpecificMeetingTimeModel>();

    [Parameter] public ICollection<TermCourseSectionFacultyModel> Faculty { get; set; } =
        new List<TermCourseSectionFacultyModel>();

    [Parameter] public EventCallback<ICollection<TermCourseSectionMeetingTimeModel>> ModelChanged { get; set; }
    [Parameter] public EventCallback<ICollection<TermCourseSectionSpecificMeetingTimeModel>> CalendarChanged { get; set; }
    [Parameter] public TermCourseSectionModel TermCourseSection { get; set; } = null!;
    [Parameter] public int? CampusId { get; set; }
    [Parameter] public EventCallback<int> CampusIdChanged { get; set; }
    // Dirty field tracking
    [Parameter] public List<string> DirtyFields { get; set; } = null!;
    [Parameter] public EventCallback<List<string>> DirtyFieldsChanged { get; set; }
    // Forms
    Dictionary<string, SchedulingMeetingTime> _forms = new();

    // Grid state
    private IEnumerable<FacultyListModel> _facultyList = Array.Empty<FacultyListModel>();
    private List<CalendarItemListModel> _calendarItems { get; set; } = new();
    private List<ScheduleTemplateListModel> _scheduleTemplates { get; set; } = new();
    private List<ScheduleTemplateListModel> _allScheduleTemplates { get; set; } = new();

    private TermCourseSectionMeetingTimeModel selectedItem { get; set; } = new();
    CultureInfo culture = CultureInfo.CurrentCulture;
    /// <summary>
    /// Temporary ids for rows added in the grid; the post-increment hands out -1000, then -999, and
    /// so on, so they stay distinct from each other.
    /// </summary>
    private int _nextMeetingTimeId = -1000;
    private int _nextCalendarMeetingTimeId = -100000;

    List<SelectOptionModel> _daysData { get; set; } = new();
    private IEnumerable<ReferenceItemModel> _meetingTypeList { get; set; } = Array.Empty<ReferenceItemModel>();
    [CascadingParameter] private bool isReadonly { get; set; }

    // Grid reference
    private TelerikGrid<TermCourseSectionMeetingTimeModel> GridRef { get; set; } = null!;

    private TermCourseSectionMeetingTimeModel EditItem { get; set; } = null!;
    private bool _isEdit { get; set; }
    /// <summary>
    /// Local copy of CampusId, kept in step by OnParametersSet.
    /// </summary>
    private int? campusId { get; set; } = null;

    protected override async Task OnInitializedAsync()
    {
        // Ids 1 to 6 are fixed, while names come from the localizer, so the sort further down
        // orders the list by the current culture's translations.
        _meetingTypeList = new List<ReferenceItemModel>
        {
            new ReferenceItemModel { Name = _loc["LECTURE"], Id = 1 },
            new ReferenceItemModel { Name = _loc["LABORATORY"], Id = 2 },
            new ReferenceItemModel { Name = _loc["DISCUSSION"], Id = 3 },
            new ReferenceItemModel { Name = _loc["SEMINAR"], Id = 4 },
            new ReferenceItemModel { Name = _loc["RESEARCH"], Id = 5 },
            new ReferenceItemModel { Name = _loc["ACTIVITY"], Id = 6 },
        };

        campusId = CampusId;
        _daysData = _configListService.GetDaysOfWeek(true);
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        // Load faculty
        _facultyList = await client.GetFromJsonAsync<FacultyListModel[]>("Faculties");
        _meetingTypeList = _meetingTypeList.OrderBy(x => x.Name).ToArray();
        _calendarItems = await _calendarItemService.GetListAsync();
        _allScheduleTemplates = await _scheduleTemplateService.GetListAsync();

        // Process existing meeting times
        foreach (var item in Model)
        {
            item.SetFacultyNames(_facultyList);

            // Load days of week
            var daysOfWeek = item.GetDaysArray().ToList();
            item.DaysOfWeek = new List<int>();
            foreach (var section in daysOfWeek)
                item.DaysOfWeek.Add(section);
            // Only meeting times present at initialization are subscribed here; each change adds
            // the property name once, notifies the parent and re-renders.
            item.PropertyChanged += async (sender, e) =>
            {
                if (!DirtyFields.Contains(e.PropertyName!))
                    DirtyFields.Add(e.PropertyName!);
                await DirtyFieldsChanged.InvokeAsync(DirtyFields);
                StateHasChanged();
            };
        }
    }

    protected override void OnParametersSet()
    {
        if (CampusId != campusId)
            campusId = CampusId;
    }

    // Editing events
    private async Task HandleEditMeetingTimeClick(GridCommandEventArgs args)
    {
        _isEdit = true;
        var item = args.Item as TermCourseSectionMeetingTimeModel;

        // EditItem becomes the instance already held in Model with the same id, not the grid's own
        // item.
        EditItem = Model.FirstOrDefault(x => x.Id == item.Id);

        // Reloads the template picker and passes the item's current template id to the service.
        _scheduleTemplates = await _scheduleTemplateService.GetListAsync(true, EditItem.ScheduleTemplateId);
    }

    private async Task HandleCreateMeetingTimeClick()
    {
        // When adding, EditItem is the grid's inserted item with a temporary id from
        // HandleAddMeetingTimeClick; when editing, the values are copied onto the Model entry with
        // the same id.
        var editedItem = EditItem;
        if (!_isEdit)
        {
            Model.Add(editedItem);
        }
        else
        {
            // Update original item
            editedItem = Model.FirstOrDefault(x => x.Id == EditItem.Id);
            editedItem.MeetingTypeId = EditItem.MeetingTypeId;
            editedItem.FacultyIds = EditItem.FacultyIds;
            editedItem.BuildingId = EditItem.BuildingId;
            editedItem.RoomId = EditItem.RoomId;
            editedItem.IsOnline = EditItem.IsOnline;
            editedItem.OnSunday = EditItem.OnSunday;
            editedItem.OnMonday = EditItem.OnMonday;
            editedItem.OnTuesday = EditItem.OnTuesday;
            editedItem.OnWednesday = EditItem.OnWednesday;
            editedItem.OnThursday = EditItem.OnThursday;
            editedItem.OnFriday = EditItem.OnFriday;
            editedItem.OnSaturday = EditItem.OnSaturday;
            editedItem.Date = EditItem.Date;
            editedItem.ParentId = EditItem.ParentId;
        }

        // A chosen template supplies its own days and times through its patterns during the
        // rebuild, so the item's days are emptied and its times nulled; with no template, the
        // edited days and times are kept.
        editedItem.ScheduleTemplateId = EditItem.ScheduleTemplateId;
        editedItem.DaysOfWeek = editedItem.ScheduleTemplateId is not null ? new List<int>() : EditItem.DaysOfWeek;
        editedItem.StartTime = editedItem.ScheduleTemplateId is not null ? null : EditItem.StartTime;
        editedItem.EndTime = editedItem.ScheduleTemplateId is not null ? null : EditItem.EndTime;
        editedItem.SetFacultyNames(_facultyList);
        
        // Assigning a new list gives the parent binding a new reference.
        var clonedList = Model.ToArray();
        Model = clonedList.ToList();
        await ModelChanged.InvokeAsync(Model);
        // Brings the OnX flags in line with DaysOfWeek; for a template-based item the list is
        // empty, so every flag in _daysData becomes false.
        UpdateRecurringTimesModel(editedItem.DaysOfWeek, editedItem);

        // Exit edit mode
        _isEdit = false;
        // The grid leaves edit mode before the calendar is regenerated from the updated Model.
        await ExitEditAsync();
        await RebuildSpecificTimes();
    }

    private async Task OnCancelEdit()
    {
        await ExitEditAsync();
    }

    private async Task ExitEditAsync()
    {
        var gridState = GridRef?.GetState();
        // Clearing the original, edited and inserted items in the grid state takes the grid out of
        // edit or insert mode.
        gridState.OriginalEditItem = null;
        gridState.EditItem = null;
        gridState.InsertedItem = null;
        if (GridRef != null)
            await GridRef.SetStateAsync(gridState);
    }

    private async Task HandleAddMeetingTimeClick(GridCommandEventArgs args)
    {
        _isEdit = false;
        _scheduleTemplates = await _scheduleTemplateService.GetListAsync(true, null);
        EditItem = args.Item as TermCourseSectionMeetingTimeModel;
        // Gives the new row a temporary negative id, which later lets save, edit and remove find
        // it by id.
        EditItem.Id = _nextMeetingTimeId++;
    }

    private async Task HandleRemoveMeetingTime(GridCommandEventArgs args)
    {
        var item = (TermCourseSectionMeetingTimeModel)args.Item;
        // Rows are matched by id, and a row with no match is ignored; the calendar is rebuilt
        // either way.
        var gridItem = Model.FirstOrDefault(w => w.Id == item.Id);
        if (gridItem != null)
            Model.Remove(gridItem);

        await RebuildSpecificTimes();
    }

    /// <summary>
    /// Drops the generated entries (those with a ParentId) that have no posted attendance, then
    /// regenerates occurrences from every item in Model and assigns Calendar a new list for the
    /// parent.
    /// </summary>
    private async Task RebuildSpecificTimes()
    {
        // Remove all non parent items, they'll be recalculated in the next step
        foreach (var previousCalendarTime in Calendar.Where(w =>
                     w.ParentId != null).ToList())
        {
            // Don't remove meetings with attendance posted, or they'll break the database calculations
            if (previousCalendarTime.NbOfPostedAttendances is null or <= 0)
                Calendar.Remove(previousCalendarTime);
        }
        // Any parent-linked entry still present here survived only because it has posted
        // attendance.
        var keptMeetings = Calendar.Where(w => w.ParentId != null).ToList();

        // If no dates for dateTimeRange provided, then return the model as-is
        if (TermCourseSection.StartDate <= TermCourseSection.EndDate)
        {
            // Recurring meeting times contains meetings on a recurring weekly basis. For these,
            // we need to add individual dates for each and every occurrence to the Calendar list.
            List<TermCourseSectionSpecificMeetingTimeModel> specificMeetingTimes = new();
            foreach (var recurringTime in Model)
            {
                if (recurringTime.ScheduleTemplateId.HasValue)
                {
                    // The template is fetched for each meeting time that uses it, and every
                    // pattern in the template produces its own occurrences tied to that meeting
                    // time.
                    var scheduleTemplate = await _scheduleTemplateService.GetAsync(recurringTime.ScheduleTemplateId.Value);

                    foreach (var pattern in scheduleTemplate.ScheduleTemplatePatterns)
                    {
                        var listOfDays = pattern.GetDaysArray();
                        var items = pattern.GetCalendarItems(TermCourseSection.StartDate, TermCourseSection.EndDate,
                            listOfDays.ToList(), recurringTime);

                        foreach (var item in items)
                        {
                            specificMeetingTimes.Add(item);
                        }
                    }
                }
                else
                {
                    // Occurrences without a template come from the item's own DaysOfWeek within
                    // the section's dates.
                    var items = recurringTime.GetCalendarItems(TermCourseSection.StartDate,
                        TermCourseSection.EndDate, recurringTime.DaysOfWeek);

                    foreach (var item in items)
                    {
                        specificMeetingTimes.Add(item);
                    }
                }
            }

            foreach (var mt in specificMeetingTimes)
            {
                // Skip days that fall within a no-classes calendar item
                bool isNoClassesDate = _calendarItems.Any(w => mt.Date >= w.StartDate.Date
                    && mt.Date <= w.EndDate.Date
                    && w.NoClasses == true);
                // Keeps a regenerated occurrence from duplicating a kept meeting that has the same
                // ParentId and date.
                bool isKeptMeeting = keptMeetings.Any(k => k.ParentId == mt.ParentId && k.Date == mt.Date);
                if (!isNoClassesDate && !isKeptMeeting)
                {
                    mt.SetFacultyNames(_facultyList);
                    Calendar.Add(mt);
                }
            }
        }

        // Update model
        var clonedList = Calendar.ToArray();
        // A new list reference, raised through CalendarChanged, so the parent sees the change.
        Calendar = clonedList.ToList();
        await CalendarChanged.InvokeAsync(Calendar);
    }

    /// <summary>
    /// Day ids map 0 to Sunday and 1 to 6 to Monday through Saturday; every day in _daysData is
    /// set, so [1, 3] gives Monday and Wednesday true and the others false, while days missing from
    /// _daysData are left untouched.
    /// </summary>
    private void UpdateRecurringTimesModel(List<int> listOfDays, TermCourseSectionMeetingTimeModel item)
    {
        if (item == null) return;
        foreach (var day in _daysData)
        {
            // check if this day is any of the days upon we should calculate
            var thisDay = listOfDays.Any(x => x == day.Id);

            // Treet in the proper item in the model
            if (day.Id == 1) item.OnMonday = thisDay;
            if (day.Id == 2) item.OnTuesday = thisDay;
            if (day.Id == 3) item.OnWednesday = thisDay;
            if (day.Id == 4) item.OnThursday = thisDay;
            if (day.Id == 5) item.OnFriday = thisDay;
            if (day.Id == 6) item.OnSaturday = thisDay;
            if (day.Id == 0) item.OnSunday = thisDay;
        }
    }

    /// <summary>
    /// Joins localized abbreviations with ", " and strips the last separator: [1, 3] becomes "MON,
    /// WED, " and then "MON, WED". An empty list returns an empty string, and an id outside 0 to 6
    /// adds only a separator.
    /// </summary>
    public string GetDaysString(TermCourseSectionMeetingTimeModel mt)
    {
        string daysString = string.Empty;

        foreach (var day in mt.DaysOfWeek)
        {
            if (day == 0) daysString += _loc["SUN"];
            if (day == 1) daysString += _loc["MON"];
            if (day == 2) daysString += _loc["TUE"];
            if (day == 3) daysString += _loc["WED"];
            if (day == 4) daysString += _loc["THU"];
            if (day == 5) daysString += _loc["FRI"];
            if (day == 6) daysString += _loc["SAT"];
            daysString += ", ";
        }

        if (daysString != string.Empty)
            daysString = daysString.Remove(daysString.Length - 2, 2);

        return daysString;
    }

    private List<string> GetMeetingTimeDaysOfWeek(List<int> item)
    {
        // Each id is mapped to its _daysData name; an id with no match becomes a null entry
        // instead of being dropped.
        return item.Select(obj => _daysData.FirstOrDefault(x => x.Id == obj)?.Name).ToList();
    }

    /// <summary>
    /// True when no form reports invalid, including when the dictionary is null or empty; the first
    /// invalid form ends the loop.
    /// </summary>
    public bool IsValid()
    {
        if (_forms == null) return true;
        foreach (var form in _forms)
            if (form.Value.IsValid() == false)
                return false;
        return true;
    }

    private const int StatusScheduled = 1;
    private const int StatusCancelled = 2;
}
