using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;

namespace WelreVio.Sis.Academics.Components.Registration;

[Route("/academics/registration")]
public partial class CourseRegistrationProcess
{
    private TermCourseSectionModel[] _courseSectionList = Array.Empty<TermCourseSectionModel>();

    private IEnumerable<TermCourseSectionModel> _selectedTermCourseSections = Enumerable.Empty<TermCourseSectionModel>();

    private List<TermListModel> _termList = new();

    private TermListModel _selectedTerm = new();

    private List<StudentGroupListModel> _studentGroupList = new();

    private StudentGroupListModel _selectedStudentGroup = new();

    /// <summary>
    /// This must be one of the values in _gridPageSizes so the pager can show it.
    /// </summary>
    private int _pageSize = 15;

    private int TermCourseSectionActiveStatus { get; set; } = 1;

    private bool _showCourseSectionList { get; set; } = true;

    private List<RegistrationStudentSelectionModel> _plannedStudentList { get; set; } = new();

    private List<RegistrationStudentSelectionModel> _requiredStudentList { get; set; } = new();

    private List<RegistrationStudentSelectionModel> _studentGroupStudentList { get; set; } = new();

    private List<RegistrationStudentSelectionModel> _selectedStudentList { get; set; } = new();

    private List<CourseTemplateModel> _templatesList { get; set; } = new();

    private List<SelectOptionModel> _registrationTypes { get; set; } = new();

    private string _selectedRegistrationType { get; set; } = "";

    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Inject]
    private ICourseTemplatesService _courseTemplatesService { get; set; } = null!;

    [Inject]
    private IStudentGroupsService _studentGroupService { get; set; } = null!;

    [Inject]
    private IJSRuntime jsRuntime { get; set; } = null!;

    [Inject]
    private IUserProfileService _userProfileService { get; set; } = null!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    [Inject]
    private ITermCourseSectionsService _termCourseSectionService { get; set; } = null!;

    [Inject]
    private ITermsService _termService { get; set; } = null!;

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;

    [Inject]
    private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = default!;

    string _selectedCourseSectionIds { get; set; } = "";

    int _selectedTermId { get; set; } = 0;

    int _selectedStudentGroupId { get; set; } = 0;

    List<int?> _gridPageSizes
    {
        get
        {
            return new List<int?>() { 15, 30, 50, 100 };
        }
    }

    bool _showStudentSelection { get; set; } = false;

    bool _showSaveOrDiscard { get; set; } = false;

    bool _registerEnabled { get; set; } = false;

    bool _continueEnabled { get; set; } = false;

    int _selectedTemplateId { get; set; } = 0;

    protected override async Task OnInitializedAsync()
    {
        var result = await _termService.GetListAsync();
        // Terms of type "A" are excluded, and the rest are listed in start-date order.
        _termList = result.Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();
        var uip = await _userProfileService.GetPreferenceAsync("Term", "0");

        // A missing or non-numeric preference falls back to 0. That matches no term, so
        // _selectedTerm becomes an empty model until a term is picked.
        _selectedTermId = uip.GetIntValue() ?? 0;
        _selectedTerm = _termList.FirstOrDefault(w => w.Id == _selectedTermId) ?? new TermListModel();

        _registrationTypes = new List<SelectOptionModel>() { new SelectOptionModel() { Name = _loc["TERM"], Code = "Term" },
            new SelectOptionModel() { Name = _loc["TEMPLATE"], Code = "Template" } };

        _templatesList = await _courseTemplatesService.GetListAsync(true);
        // With no templates, the type dropdown has nothing to choose between. Term mode is
        // therefore forced and sections load straight away; otherwise loading waits for the user
        // to choose a type.
        if (_templatesList.Count == 0)
        {
            _selectedRegistrationType = "Term";
            await RefreshCourseSections();
        }
    }

    private async Task HandleRegistrationTypeChange(object value)
    {
        if (value.ToString() == "Term")
        {
            await RefreshCourseSections();
        }
    }

    private void SelectedCourseSectionsChanged(IEnumerable<TermCourseSectionModel> items)
    {
        _selectedTermCourseSections = items;

        // A course counts as duplicated when two or more selected sections share a CourseId. The
        // selection is kept so the user can remove the extra section, but Continue stays disabled
        // until they do.
        var dups = _selectedTermCourseSections.GroupBy(g => g.CourseId)
            .Select(s => s.Count()).Any(w => w > 1);

        if (dups)
        {
            notifier!.ShowError(_loc["SELECT_NO_MORE_THAN_ONE_SECTION_OF_THE_SAME_COURSE"]);
            _continueEnabled = false;
            return;
        }

        _continueEnabled = _selectedTermCourseSections.Any();
    }

    private async Task HandleTermDropDownChange(int value)
    {
        // 0 is the dropdown's DefaultValue and means no term chosen, so it triggers no save or
        // reload.
        if (value != 0)
        {
            _selectedTermId = value;
            // The value comes from the same _termList that fills the dropdown, so a match is
            // expected.
            _selectedTerm = _termList.FirstOrDefault(w => w.Id == _selectedTermId)!;
            await _userProfileService.SetPreferenceAsync("Term", _selectedTermId);
            await RefreshCourseSections();
        }
    }

    private async Task RefreshCourseSections()
    {
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        var cs = await client.GetFromJsonAsync<TermCourseSectionModel[]>(
            $"TermCourseSections?termId={_selectedTerm.Id}");
        // Only sections whose status equals TermCourseSectionActiveStatus can be selected. They
        // are ordered by course code, then section code.
        _courseSectionList = cs!.Where(x => x.TermCourseSectionStatusId == TermCourseSectionActiveStatus)
            .OrderBy(o => o.CourseCode).ThenBy(o => o.SectionCode).ToArray();
    }

    private async Task HandleContinueClick()
    {
        var ids = _selectedTermCourseSections.Select(s => s.Id).ToArray();
        // Joining with "&ids=" turns the ids into a repeated query parameter once it is appended
        // after "ids=". For example, [4, 9] becomes "4&ids=9", which gives "?ids=4&ids=9". Every
        // student list request below reuses this string, so it must be rebuilt whenever the
        // section selection changes.
        _selectedCourseSectionIds = String.Join("&ids=", ids);
        // Student-side state is reset on each Continue so students picked for an earlier set of
        // sections are not submitted against the new set.
        _registerEnabled = false;
        _showCourseSectionList = false;
        _showStudentSelection = true;
        _selectedStudentGroup = new StudentGroupListModel();
        _selectedStudentGroupId = 0;
        _requiredStudentList = new List<RegistrationStudentSelectionModel>();
        _studentGroupStudentList = new List<RegistrationStudentSelectionModel>();
        _selectedStudentList = new List<RegistrationStudentSelectionModel>();
        _studentGroupList = await _studentGroupService.GetListAsync(false);
    }

    /// <summary>
    /// Tab indices follow the markup order: 0 is by group, 1 is planned students, 2 is students in
    /// need. Each list is fetched when its tab is opened.
    /// </summary>
    private async Task HandleStudentTabChanged(int tabId)
    {
        var client = _httpClientFactory.CreateClient("AcademicsAPI");

        if (tabId == 0)
        {
            _studentGroupList = await _studentGroupService.GetListAsync(false);
        }

        if (tabId == 1)
        {
            _plannedStudentList = await client.GetFromJsonAsync<List<RegistrationStudentSelectionModel>>(
                $"TermCourseSections/Students/Planned?ids={_selectedCourseSectionIds}");
        }

        if (tabId == 2)
        {
            _requiredStudentList = await client.GetFromJsonAsync<List<RegistrationStudentSelectionModel>>(
                $"TermCourseSections/Students/Required?ids={_selectedCourseSectionIds}");
        }
    }

    private async Task HandleStudentGroupDropDownChange(object value)
    {
        // A null value means the group selection was cleared, and the previous group's list is
        // left as is.
        if (value != null)
        {
            var client = _httpClientFactory.CreateClient("AcademicsAPI");
            _selectedStudentGroupId = Convert.ToInt32(value);
            _selectedStudentGroup = _studentGroupList.FirstOrDefault(w => w.Id == _selectedStudentGroupId)!;
            _studentGroupStudentList = await client.GetFromJsonAsync<List<RegistrationStudentSelectionModel>>(
                $"TermCourseSections/Students/Group/{_selectedStudentGroupId}?ids={_selectedCourseSectionIds}");
        }
    }

    /// <summary>
    /// The discard confirmation appears only when there is a selection that could be lost.
    /// </summary>
    private void HandleCloseStudentSelectionClick()
    {
        if (_selectedStudentList.Any())
        {
            _showSaveOrDiscard = true;
        }
        else
        {
            CloseRegistrationGrids();
        }
    }

    private void HandleContinueSelectMade()
    {
        CloseRegistrationGrids();
    }

    private void HandleCancelSelectMade()
    {
        _showSaveOrDiscard = false;
    }

    private void CloseRegistrationGrids()
    {
        _showSaveOrDiscard = false;
        _showCourseSectionList = true;
        _showStudentSelection = false;
    }

    private async Task HandleStudentNameClick(int studentId)
    {
        var url = $"/students/{studentId}/summary";
        // This calls the browser's window.open so the student summary opens in a new tab and the
        // selection here is kept.
        await jsRuntime.InvokeVoidAsync("open", new object[] { url, "_blank" });
    }

    private void HandleMoveStudentClick(RegistrationStudentSelectionModel item)
    {
        var i = _selectedStudentList.FirstOrDefault(w => w.StudentId == item.StudentId);
        if (i != null)
        {
            _selectedStudentList.Remove(i);
            // After a removal, Register stays enabled only while at least one selected student is
            // not yet marked "Registered".
            _registerEnabled = _selectedStudentList.Any(w => w.StatusName != "Registered");
        }
        else
        {
            _selectedStudentList.Add(item);
            _registerEnabled = true;
        }
        // The list is replaced with a new instance holding the same items, so the grid bindings
        // see a new reference after an add or remove.
        var tempArr = _selectedStudentList.ToArray();
        _selectedStudentList = tempArr.ToList();
    }

    private async Task RegisterStudentsHandler()
    {
        _registerEnabled = false;
        var batch = new BatchStudentRegistrationModel();
        // The batch is the cross product of selected students and selected sections. For example,
        // 3 students and 2 sections give 6 registration entries.
        foreach (var select in _selectedStudentList)
        {
            foreach (var section in _selectedTermCourseSections)
            {
                batch.Data.Add(new StudentRegistrationModel
                {
                    StudentId = select.StudentId,
                    TermCourseSectionId = section.Id
                });
            }
        }
        var result = await _termCourseSectionService.PostBatchRegistrationAsync(batch);
        if (result.IsSuccessStatusCode)
        {
            notifier!.ShowSuccess(_loc["STUDENTS_REGISTERED_SUCCESSFULLY"]);
            var o = await result.Content.ReadFromJsonAsync<BatchStudentRegistrationResponseModel>();
            // Only entries the server reports as OK change the local status. The same student is
            // marked in all three lists, so every tab reflects the registration without reloading.
            // Entries that are not OK keep their previous status.
            foreach (var resultItem in o.Data)
            {
                if (resultItem.IsOk)
                {
                    var plannedStudentEntry = _plannedStudentList.FirstOrDefault(w => w.StudentId == resultItem.StudentId);
                    if (plannedStudentEntry != null)
                    {
                        plannedStudentEntry.StatusName = "Registered";
                    }
                    var requiredStudentEntry = _requiredStudentList.FirstOrDefault(w => w.StudentId == resultItem.StudentId);
                    if (requiredStudentEntry != null)
                    {
                        requiredStudentEntry.StatusName = "Registered";
                    }
                    var groupStudentEntry = _studentGroupStudentList.FirstOrDefault(w => w.StudentId == resultItem.StudentId);
                    if (groupStudentEntry != null)
                    {
                        groupStudentEntry.StatusName = "Registered";
                    }
                }
            }
        }
    }

    private void HandleTemplateRegistrationClick()
    {
        if (_selectedTemplateId > 0)
        {
            // The template path is appended to the current URI, so the route depends on this
            // page's address. A template id of 0 means none was chosen.
            _navigationManager.NavigateTo($"{_navigationManager.Uri}/templateregistration/{_selectedTemplateId}");
        }
    }
}
