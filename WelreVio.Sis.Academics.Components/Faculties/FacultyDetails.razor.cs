/*
 * Loads one faculty record, or a blank one when the route id is 0, along with its schedule rows
 * and lookup lists, then checks, cleans and saves it through the faculty service.
 * OnInitializedAsync must set _entity before the lookups, because the campus, faculty type and
 * subject area lists are fetched with the entity's current ids. Grid handlers keep
 * _facultyScheduleData up to date: new rows get negative temporary ids, and edited rows are
 * matched by Id. SaveItem runs three checks, copies schedule rows from _scheduleTimesForm into the
 * entity and cleans the SMS number. It then updates or adds, and either navigates up or shows the
 * response body through notifier.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Grid;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Faculties;

[Route("/academics/faculty/{id:int}")]
public partial class FacultyDetails : ComponentBase
{
    [Inject] private IUsersService                      _usersService           { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc                   { get; set; }
    [Inject] private IHttpClientFactory                 _httpClientFactory      { get; set; }
    [Inject] private IFacultyTypesService _facultyTypeService { get; set; }
    [Inject] private ISubjectAreasService               _subjectAreaService     { get; set; }
    [Inject] private ICampusesService                   _campusService          { get; set; }
    [Inject] private IBuildingsService                  _buildingService        { get; set; }
    [Inject] private IFacultiesService _facultyService { get; set; }
    [Inject] private NavigationManager                  _navigationManager      { get; set; }
    private          FacultyEditModel                    _entity                 { get; set; } = new();
    private          List<CampusListModel> _campusesData { get; set; } = [];
    private          List<RoomListModel>                 _roomsData              { get; set; } = [];
    private          List<FacultyTypeListModel> _facultyTypeData { get; set; } = [];
    private          List<SubjectAreaListModel> _subjectAreaData { get; set; } = [];
    private          List<FacultyScheduleModel> _facultyScheduleData { get; set; } = [];
    private          FacultyScheduleTimes                _scheduleTimesForm      { get; set; } = new();
    private          List<ReferenceItemModel> _jobTitles { get; set; } = [];
    private          List<ReferenceItemModel> _departments { get; set; } = [];
    /// <summary>
    /// SaveItem rejects any AdjunctOrFullTime value whose Code is not in this array, so a load type
    /// added here also becomes valid.
    /// </summary>
    private SelectOptionModel[] _scopeOptions = [new SelectOptionModel()
        {
            Name = "Adjunct",
            Code = "A"
        },
        new SelectOptionModel()
        {
            Name = "Full Time",
            Code = "F"
        }
    ];
    /// <summary>
    /// Temporary ids for rows added on the page: the first new row gets -100, the next -99, and so
    /// on.
    /// </summary>
    private int _nextScheduleTimeId = -100;
    private const string Adjunct = "A";
    private const string FullTime = "F";
    [Parameter] public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [CascadingParameter] private bool isReadonly { get; set; }
    /// <summary>
    /// SaveItem sets these flags when a check fails and clears them at the start of every attempt.
    /// </summary>
    private bool isFacultyTypeInvalid { get; set; }
    private bool isSmsPhoneInvalid { get; set; }
    private bool isLoadTypeInvalid { get; set; }

    private TelerikForm FacultyForm { get; set; }

    /// <summary>
    /// Leaves without saving, so unsaved edits are dropped.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        // Id 0 means a new faculty: nothing is fetched, and the entity and schedule start empty.
        if (id == 0)
        {
            _entity = new FacultyEditModel();
            _facultyScheduleData = new List<FacultyScheduleModel>();
        }
        else
        {
            _entity = await _facultyService.GetAsync(id);
            _facultyScheduleData = await _facultyService.GetScheduleTimeListAsync(id);
        }
        // The job-title and department paths below are relative, so they resolve against the base
        // address of this named client.
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

        // These calls pass ids read from _entity, so they must run after it is loaded or created.
        _campusesData = await _campusService.GetListAsync(true, _entity.CampusId);
        _facultyTypeData = await _facultyTypeService.GetListAsync(true, _entity.FacultyTypeId);
        _subjectAreaData = await _subjectAreaService.GetListAsync(true, _entity.SubjectAreaId);
        // GetFromJsonAsync throws on a non-success status, which ends initialization before the
        // department list loads.
        _jobTitles = await client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/JobTitles?activeOnly=true");
        _departments = await client.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/Departments?activeOnly=true");
    }

    private string _serverMessage { get; set; }

    private async Task SaveItem()
    {
        // Each check runs before the early return, so every failing field is flagged in the same
        // attempt.
        isFacultyTypeInvalid = false;
        isSmsPhoneInvalid = false;
        isLoadTypeInvalid = false;

        if (_entity.AllowSms.GetValueOrDefault())
        {
            // Length counts every character after trimming, punctuation included: " 555-1234 "
            // gives 8 and fails, while "(555) 123-4567" gives 14 and passes.
            if (string.IsNullOrWhiteSpace(_entity.SmsPhoneNumber?.Trim()) || _entity.SmsPhoneNumber?.Trim().Length < 10)
            {
                isSmsPhoneInvalid = true;
            }
        }

        if (string.IsNullOrWhiteSpace(_entity.AdjunctOrFullTime) || !_scopeOptions.Any(x => x.Code == _entity.AdjunctOrFullTime))
        {
            isLoadTypeInvalid = true;
        }

        if (!_entity.FacultyTypeId.HasValue)
        {
            isFacultyTypeInvalid = true;
        }

        if (isSmsPhoneInvalid || isLoadTypeInvalid || isFacultyTypeInvalid)
        {
            return;
        }

        // The list is rebuilt from _scheduleTimesForm.Model, not from _facultyScheduleData. Ids
        // are copied as they are, negative temporary ones included, and FacultyId is not copied.
        _entity.ScheduleTimes = new List<FacultyScheduleModel>();

        foreach (var f in _scheduleTimesForm.Model)
        {
            _entity.ScheduleTimes.Add(new FacultyScheduleModel()
            {
                StartTime = f.StartTime,
                EndTime = f.EndTime,
                ScheduleTime = f.ScheduleTime,
                OnSunday = f.OnSunday,
                OnMonday = f.OnMonday,
                OnTuesday = f.OnTuesday,
                OnWednesday = f.OnWednesday,
                OnThursday = f.OnThursday,
                OnFriday = f.OnFriday,
                OnSaturday = f.OnSaturday,
                Id = f.Id
            });
        }

        // The prefix is added before stripping, so "(555) 123-4567" gets "+1" because it starts
        // with "(", then becomes "+15551234567". "+44 20 7946" keeps its own prefix and becomes
        // "+44207946".
        if (!string.IsNullOrWhiteSpace(_entity.SmsPhoneNumber) && !_entity.SmsPhoneNumber.StartsWith("+"))
        {
            _entity.SmsPhoneNumber = "+1" + _entity.SmsPhoneNumber;
        }

        if (!string.IsNullOrWhiteSpace(_entity.SmsPhoneNumber))
        {
            _entity.SmsPhoneNumber = Regex.Replace(_entity.SmsPhoneNumber, "[^0-9+]", "");
        }

        HttpResponseMessage response;

        // A positive Id updates an existing record; 0 or less adds a new one.
        if (_entity.Id > 0)
        {
            response = await _facultyService.UpdateAsync(_entity);
        }
        else
        {
            response = await _facultyService.AddFacultyAsync(_entity);
        }

        // Only 200 and 201 lead back up. Any other status shows the raw response body.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            var responseMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", responseMessage);
        }
    }

    private void UpdateDetailItem(GridCommandEventArgs args)
    {
        // Edits are copied onto the row in _facultyScheduleData that has the same Id. If no row
        // matches, the edit is dropped.
        var item = args.Item as FacultyScheduleModel;
        var fromList = _facultyScheduleData.FirstOrDefault(w => w.Id == item!.Id);

        if (fromList != null)
        {
            fromList.OnSunday = item!.OnSunday;
            fromList.OnMonday = item.OnMonday;
            fromList.OnTuesday = item.OnTuesday;
            fromList.OnWednesday = item.OnWednesday;
            fromList.OnThursday = item.OnThursday;
            fromList.OnFriday = item.OnFriday;
            fromList.OnSaturday = item.OnSaturday;
            fromList.ScheduleTime = item.ScheduleTime;
            fromList.StartTime = item.StartTime;
            fromList.EndTime = item.EndTime;
        }
    }

    private void HandleAddNewClick()
    {
        // Post-increment hands out the current value, for example -100, and leaves the counter at
        // -99.
        var detailId = _nextScheduleTimeId++;

        FacultyScheduleModel newItem = new FacultyScheduleModel() { Id = detailId, FacultyId = _entity.Id };
        _facultyScheduleData.Add(newItem);
        // Replaces the list with a new instance holding the same rows, so anything bound to
        // _facultyScheduleData receives a different reference.
        _facultyScheduleData = _facultyScheduleData.ToArray().ToList();
    }

    private void UserChangedHandler()
    {
    }

    public void HandleChangeAllowSms()
    {
        // The ! is lifted over bool?, so a null AllowSms gives null and ?? turns it into false.
        // The number is cleared only when AllowSms is explicitly false.
        if (!_entity.AllowSms ?? false)
        {
            _entity.SmsPhoneNumber = null;
        }
    }
}
