/*
 * Lets staff change the status of many students in one pass, moving through steps that processStep
 * records: 0 after a reset, 1 after a search, 2 while submitting and 3 when done.
 * OnInitializedAsync fills the drop-down lists. HandleSubmitNewBatchSearchForm then finds
 * students, either as members of a group or through a filtered search on the Academics API, and
 * preselects every row. It also limits the new-status choices to the valid transitions of the
 * first student found. The handlers for status, reason and term write into the shared
 * _postStatusChangeModel, which ValidateStatusForm checks on each read of IsFormComplete.
 * HandleBatchSubmit sends one acceptance or status change per selected ready row, writes a result
 * into each row and shows a summary notification.
 */
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.Student;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Academics;
using CampusListModel = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CampusListModel;
using IProgramsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService;

namespace WelreVio.Sis.Academics.Components.Statuses;

/// <summary>
/// Manage student batch status change
/// </summary>
[Route("/main/batchstatuschange")]
public partial class BatchStatusChange : ComponentBase
{
    #region Injected constructors
    /// <summary>
    /// Academic advisors list service
    /// </summary>
    [Inject] 
    private IAdvisorsService? _advisorService { get; set; }

    /// <summary>
    /// Academics Applicants service
    /// </summary>
    [Inject]
    private IApplicantsService? _applicantService { get; set; }

    /// <summary>
    /// Academics Students service
    /// </summary>
    [Inject]
    private IStudentsService? _studentService { get; set; }

    /// <summary>
    /// Academics Student Groups service
    /// </summary>
    [Inject]
    private IStudentGroupsService? _studentGroupService { get; set; }

    /// <summary>
    /// User profile service
    /// </summary>
    [Inject]
    private IUserProfileService? _userProfileService { get; set; }

    /// <summary>
    /// Academics terms service
    /// </summary>
    [Inject]
    private ITermsService? _termService { get; set; }

    /// <summary>
    /// Academics shifts service
    /// </summary>
    [Inject]
    private IShiftsService? _shiftService { get; set; }

    /// <summary>
    /// Academic programs list service
    /// </summary>
    [Inject]
    private IProgramsService? _programService { get; set; }

    /// <summary>
    /// Campuses service
    /// </summary>
    [Inject]
    private ICampusesService? _campusService { get; set; }

    /// <summary>
    /// Statuses service
    /// </summary>
    [Inject]
    private IStatusesService? _statusService { get; set; }

    /// <summary>
    /// Navigation manager
    /// </summary>
    [Inject]
    private NavigationManager? _navigationManager { get; set; }

    /// <summary>
    /// String localizer
    /// </summary>
    [Inject]
    private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings>? _loc { get; set; }

    /// <summary>
    /// Http Client factory
    /// </summary>
    [Inject]
    private IHttpClientFactory? _httpClientFactory { get; set; }
    #endregion

    #region Form cascades
    /// <summary>
    /// Notifier component is for sending messages and success notifications
    /// </summary>
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }

    /// <summary>
    /// Readonly comes from the parent component and indicates if the form should be disabled
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }
    #endregion

    #region Misc grid and search
    /// <summary>
    /// Grid select items
    /// </summary>
    IEnumerable<BatchStudentStatusItemModel>? gridSelectedItems { get; set; } = new List<BatchStudentStatusItemModel>();

    /// <summary>
    /// Grid results reference
    /// </summary>
    TelerikGrid<BatchStudentStatusItemModel> _resultsGridRef { get; set; }

    /// <summary>
    /// Cancellation token source
    /// </summary>
    private CancellationTokenSource? cts;

    /// <summary>
    /// Current step of the batch process
    /// </summary>
    private int processStep;

    /// <summary>
    /// Whether the application is searching
    /// </summary>
    private bool IsSearching { get; set; }

    /// <summary>
    /// Whether form is complete for submit
    /// </summary>
    private bool IsFormComplete
    {
        get
        {
            // Not cached, so it is worked out again each time the markup reads it and follows
            // every edit to the grid selection or the post model.
            return ValidateStatusForm();
        }
    }

    /// <summary>
    /// Selected leave term
    /// </summary>
    private int selectedTermId { get; set; }
    #endregion

    #region Search model and drop lists
    /// <summary>
    /// Search model fields
    /// </summary>
    BatchStudentStatusChangeModel _newBatchStudentStatusChange { get; set; } = new();

    /// <summary>
    /// Status drop down
    /// </summary>
    List<StatusModel> _statusList = new();

    /// <summary>
    /// New status drop down
    /// </summary>
    List<StatusModel> _newStatusList = new();

    /// <summary>
    /// Programs drop down for search
    /// </summary>
    List<ProgramListModel> _programList = new();

    /// <summary>
    /// Campus drop down for search
    /// </summary>
    List<CampusListModel> _campusList = new();

    /// <summary>
    /// Shifts drop down for search
    /// </summary>
    List<ShiftModel> _shiftList = new();

    /// <summary>
    /// Advisors
    /// </summary>
    List<AdvisorListModel> academicAdvisorList { get; set; } = new();

    /// <summary>
    /// Advisors
    /// </summary>
    List<AdvisorListModel> financialAidAdvisorList { get; set; } = new();

    /// <summary>
    /// Student groups drop down
    /// </summary>
    List<StudentGroupListModel> _studentGroupList = new();

    /// <summary>
    /// Temp field for search type
    /// </summary>
    private string StudentGroupClass
    {
        get
        {
            // Returns an empty class in group mode and "status-hidden" otherwise, so only one of
            // the two search panels shows; SearchCriteriaClass returns the opposite pair.
            return _newBatchStudentStatusChange.IsStudentGroup ? "" : "status-hidden";
        }
    }

    /// <summary>
    /// Temp field for search type
    /// </summary>
    private string SearchCriteriaClass
    {
        get
        {
            return _newBatchStudentStatusChange.IsStudentGroup ? "status-hidden" : "";
        }
    }

    /// <summary>
    /// Reasons list for selected status
    /// </summary>
    List<StudentStatusChangeReasonModel> reasonList { get; set; } = new();

    /// <summary>
    /// Terms drop down list
    /// </summary>
    List<TermListModel> _termList = new();

    /// <summary>
    /// Post status change model
    /// </summary>
    StudentStatusChangeModel _postStatusChangeModel { get; set; } = new();

    /// <summary>
    /// Selected previous status
    /// </summary>
    StatusModel _previousStatus { get; set; } = new();

    /// <summary>
    /// Selected new status
    /// </summary>
    StatusModel _selectedStatus { get; set; } = new();

    /// <summary>
    /// Enrollment validation messages
    /// </summary>
    private List<string> enrollValidationMessages { get; set; } = new();

    /// <summary>
    /// A student's holds
    /// </summary>
    private List<StudentHoldListModel> _holds { get; set; } = new();

    /// <summary>
    /// GradeLevel Options
    /// </summary>
    private List<SelectOptionModel> gradeLevelList { get; set; } = new();
    #endregion

    /// <summary>
    /// On initialized
    /// </summary>
    /// <returns></returns>
    protected override async Task OnInitializedAsync()
    {
        // The lookups run one after another, so the page waits for all of them in turn. Each list
        // except grade levels is sorted before use.
        var allStatuses = await _statusService.GetListAsync();
        _statusList = allStatuses.OrderBy(o => o.Name).ToList();

        var allGroups = await _studentGroupService.GetListAsync(false);
        _studentGroupList = allGroups.OrderBy(o => o.Name).ToList();

        var allPrograms = await _programService.GetListAsync();
        _programList = allPrograms.OrderBy(o => o.Name).ToList();

        var allCampuses = await _campusService.GetListAsync();
        _campusList = allCampuses.OrderBy(o => o.Name).ToList();

        var allShifts = await _shiftService.GetListAsync();
        _shiftList = allShifts.OrderBy(o => o.Name).ToList();

        var allTerms = await _termService.GetListAsync();
        // Leaves out terms whose TermType is "A" and sorts by StartDate rather than by name, so
        // the term list follows calendar order.
        _termList = allTerms.Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();

        // The same advisor service gives both advisor lists; only the type string passed to it
        // differs.
        var allAcademicAdvisors = await _advisorService.GetListAsync("academics", false);
        academicAdvisorList = allAcademicAdvisors.OrderBy(o => o.Name).ToList();

        var allFinancialAidAdvisors = await _advisorService.GetListAsync("financialaid", false);
        financialAidAdvisorList = allFinancialAidAdvisors.OrderBy(o => o.Name).ToList();

        HttpClient academicsClient = _httpClientFactory.CreateClient("AcademicsAPI");
        // The grade levels come straight from the Academics API "GradeLevels" endpoint and are
        // stored as returned, without sorting.
        gradeLevelList = await academicsClient.GetFromJsonAsync<List<SelectOptionModel>>("GradeLevels");
    }

    /// <summary>
    /// Handle submit new batch search form
    /// </summary>
    /// <returns></returns>
    private async Task HandleSubmitNewBatchSearchForm()
    {
        // Results are cleared before validation, so a search that fails validation leaves an empty
        // result list rather than the previous rows.
        _newBatchStudentStatusChange.Students = new List<BatchStudentStatusItemModel>();

        // Validate form
        if (_newBatchStudentStatusChange.IsStudentGroup)
        {
            // Group mode needs a positive group id and a status; a group id of 0 counts as not
            // chosen.
            if (!_newBatchStudentStatusChange.StudentGroupId.HasValue || _newBatchStudentStatusChange.StudentGroupId.Value <= 0 || !_newBatchStudentStatusChange.StatusId.HasValue)
            {
                notifier.ShowError(_loc["SELECT_A_STATUS_AND_A_STUDENT_GROUP_TO_CONTINUE"]);
                return;
            }
        }
        else
        {
            // Criteria mode needs a status and at least one of campus, program, shift or start
            // date. For example, a status with only a shift passes, while a status with no other
            // field fails.
            if ((!_newBatchStudentStatusChange.CampusId.HasValue && !_newBatchStudentStatusChange.ProgramId.HasValue && !_newBatchStudentStatusChange.ShiftId.HasValue && !_newBatchStudentStatusChange.StartDate.HasValue) || !_newBatchStudentStatusChange.StatusId.HasValue)
            {
                notifier.ShowError(_loc["YOU_MUST_SELECT_A_STATUS_AND_AT_LEAST_A_VALUE_IN_ONE_OF_THE_SEARCH_CRITERIA_FIELDS_TO_CONTINUE"]);
                return;
            }
        }

        IsSearching = true;
        // Cancelling the previous source stops an earlier criteria search whose HTTP post is still
        // pending, because SearchByCriteria passes cts.Token to that request.
        if (cts != null)
        {
            // Cancel any current operations
            cts.Cancel();
        }

        cts = new CancellationTokenSource();

        if (_newBatchStudentStatusChange.IsStudentGroup)
        {
            await SearchByGroup();
        }
        else
        {
            await SearchByCriteria();
        }

        // Cleared after the search so the next search does not cancel a source that has already
        // finished.
        cts = null;

        processStep = 1;

        // Get the first id just to retrieve valid status transitions
        var id = _newBatchStudentStatusChange.Students.FirstOrDefault(x => x.Id > 0)?.Id ?? 0;
        // A new post model replaces the old one on every search, so any status, reason, term or
        // dates chosen earlier are dropped.
        _postStatusChangeModel = new StudentStatusChangeModel
        {
            StudentId = id,
            DateEffective = DateTimeOffset.Now
        };

        // Query to filter out invalid state transitions by filtering back all the possible transitions given the first student
        if (id > 0)
        {
            var validTransitionsList = await _studentService.GetValidStatusTransitionsListAsync(id);
            // The transitions valid for the first student are used for the whole batch. The status
            // being searched is removed, so it can't be picked as the new status.
            _newStatusList = validTransitionsList.Where(w => w.Id != _newBatchStudentStatusChange.StatusId).OrderBy(o => o.Name).ToList();
        }
        else
        {
            _newStatusList = new();
        }

        // Toggle selections for all
        gridSelectedItems = _newBatchStudentStatusChange.Students.ToList();

        // If previous status is Prospect, get some applicant data
        if (_previousStatus.StatusTypeId < 30)
        {
            await GetApplicantData();
        }

        // Rebind makes the grid read the replaced Students list again.
        _resultsGridRef.Rebind();
        IsSearching = false;
    }

    /// <summary>
    /// Search by group
    /// </summary>
    /// <returns></returns>
    private async Task SearchByGroup()
    {
        // Calling .Value is safe here only because HandleSubmitNewBatchSearchForm has already
        // rejected a missing group id.
        var members = await _studentGroupService.GetGroupMembersAsync(_newBatchStudentStatusChange.StudentGroupId.Value);

        // Only group members whose current status equals the searched status are kept; other
        // members of the group are dropped.
        _newBatchStudentStatusChange.Students = members.Where(i => i.StatusId == _newBatchStudentStatusChange.StatusId).Select(i => new BatchStudentStatusItemModel
        {
            Campus = i.CampusName,
            Id = i.StudentId,
            IsSelected = true,
            Name = i.StudentName,
            PersonId = i.PersonId,
            Program = i.ProgramName,
            Status = i.StatusName,
            StudentIdentifier = i.StudentIdentifier
        }).ToList();
    }

    /// <summary>
    /// Search By Criteria
    /// </summary>
    /// <returns></returns>
    private async Task SearchByCriteria()
    {
        // A filter is added only for a field that is set and non-zero, so a zero campus, program,
        // shift or status id counts as no filter.
        List<StudentSearchFilter> filters = new List<StudentSearchFilter>();

        if (_newBatchStudentStatusChange.CampusId is not null && _newBatchStudentStatusChange.CampusId != 0)
        {
            filters.Add(new StudentSearchFilter
            {
                PropertyName = "CAMPUSES",
                Values = new List<int> { _newBatchStudentStatusChange.CampusId.Value }
            });
        }
        if (_newBatchStudentStatusChange.ProgramId is not null && _newBatchStudentStatusChange.ProgramId != 0)
        {
            filters.Add(new StudentSearchFilter
            {
                PropertyName = "PROGRAMS",
                Values = new List<int> { _newBatchStudentStatusChange.ProgramId.Value }
            });
        }
        if (_newBatchStudentStatusChange.ShiftId is not null && _newBatchStudentStatusChange.ShiftId != 0)
        {
            filters.Add(new StudentSearchFilter
            {
                PropertyName = "SHIFTS",
                Values = new List<int> { _newBatchStudentStatusChange.ShiftId.Value }
            });
        }
        if (_newBatchStudentStatusChange.StatusId is not null && _newBatchStudentStatusChange.StatusId != 0)
        {
            filters.Add(new StudentSearchFilter
            {
                PropertyName = "STATUSES",
                Values = new List<int> { _newBatchStudentStatusChange.StatusId.Value }
            });
        }
        if (_newBatchStudentStatusChange.StartDate != null)
        {
            // The start date is sent as text in the round-trip "O" format (ISO 8601 with offset),
            // not as an id list.
            filters.Add(new StudentSearchFilter
            {
                PropertyName = "STARTDATE",
                TextValue = _newBatchStudentStatusChange.StartDate.Value.ToString("O")
            });
        }

        HttpClient academicsClient = _httpClientFactory.CreateClient("AcademicsAPI");
        var request = new StudentSearchRequest { SearchFilters = filters };
        // The token lets a newer search cancel this request.
        HttpResponseMessage response = await academicsClient.PostAsJsonAsync("Students/Search", request, cts.Token);
        
        // Only an exact 200 OK fills the list. Any other status keeps the empty list set at the
        // start of the search, so the grid shows no rows and no transitions are loaded.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var result = await response.Content.ReadFromJsonAsync<List<StudentSearchResultModel>>();

            _newBatchStudentStatusChange.Students = result.Select(i => new BatchStudentStatusItemModel
            {
                Campus = i.campusName,
                Id = i.id,
                IsSelected = true,
                Name = i.name,
                PersonId = i.personId,
                Program = i.programName,
                Status = i.statusName,
                StudentIdentifier = i.studentIdentifier
            }).ToList();
        }
    }

    /// <summary>
    /// Get Applicant data to determine if application is ready for acceptance
    /// </summary>
    /// <returns></returns>
    private async Task GetApplicantData()
    {
        // Get the full applicant model
        HttpClient admClient = _httpClientFactory.CreateClient("AdmissionsAPI");

        // Each student needs two requests in sequence, the application status from the Admissions
        // API and then the applicant record, so ten students make twenty calls.
        foreach (var i in _newBatchStudentStatusChange.Students)
        {
            i.application = await admClient.GetFromJsonAsync<ApplicationStatusModel>($"Applicants/{i.Id}/ApplicationStatus"); 

            i.applicant = await _applicantService.GetAsync(i.Id);

            // A row is ready only when all six applicant ids are set and all five application
            // sections are done. For example, every id set but ExamsDone false gives
            // IsApplicationReady false.
            var isReady = true;
            if (!i.applicant.ProgramId.HasValue)
            {
                isReady = false;
            }
            if (!i.applicant.CampusId.HasValue)
            {
                isReady = false;
            }
            if (!i.applicant.StartTermId.HasValue)
            {
                isReady = false;
            }
            if (!i.applicant.CatalogId.HasValue)
            {
                isReady = false;
            }
            if (!i.applicant.FeeScheduleId.HasValue)
            {
                isReady = false;
            }
            if (!i.applicant.ShiftId.HasValue)
            {
                isReady = false;
            }
            if (!i.application.AddressDone)
            {
                isReady = false;
            }
            if (!i.application.DocumentsDone)
            {
                isReady = false;
            }
            if (!i.application.ExamsDone)
            {
                isReady = false;
            }
            if (!i.application.ProfileDone)
            {
                isReady = false;
            }
            if (!i.application.EducationDone)
            {
                isReady = false;
            }

            i.IsApplicationReady = isReady;
        }

        // Resets the selection to all rows, including rows that are not ready; the readiness
        // filter is applied later, in ValidateStatusForm and HandleBatchSubmit.
        gridSelectedItems = _newBatchStudentStatusChange.Students.ToList();
    }

    /// <summary>
    /// Render Checkboxes
    /// </summary>
    /// <param name="args"></param>
    private void RenderCheckBox(GridRowRenderEventArgs args)
    {
        // Runs for each grid row as it renders. Rows that are not ready, while the previous status
        // type is below 30, get the "check-disabled" class.
        BatchStudentStatusItemModel item = (BatchStudentStatusItemModel)args.Item;

        if (_previousStatus.StatusTypeId < 30 && !item.IsApplicationReady)
        {
            args.Class = "check-disabled";
        }
    }

    /// <summary>
    /// Handle batch cancel
    /// </summary>
    private void HandleBatchCancel()
    {
        // The student list is cleared and then the whole search model is replaced, so both the
        // results and the search fields reset before the grid rebinds at step 0.
        _newBatchStudentStatusChange.Students = new List<BatchStudentStatusItemModel>();
        processStep = 0;
        _newBatchStudentStatusChange = new();
        _resultsGridRef.Rebind();
    }

    #region Grade status change
    /// <summary>
    /// Status changed handler
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private async Task HandleStatusIdValueChanged(int value)
    {
        // Earlier enrollment validation messages are dropped whenever a new status is picked.
        enrollValidationMessages = new();

        // Determine what reasons are valid for this new status

        using HttpClient client = _httpClientFactory.CreateClient("AcademicsAPI");

        // Asks the Academics API for the reasons that belong to the chosen status id and sorts
        // them by name for the reason drop-down.
        var statusReasonList = await client.GetFromJsonAsync<List<StudentStatusChangeReasonModel>>($"StudentStatusChangeReasons/Status/{value}");
        reasonList = statusReasonList.OrderBy(o => o.Name).ToList();

        _postStatusChangeModel.StatusId = value;
        StateHasChanged();

        // The status is looked up in the full _statusList by id, not in the narrowed transition
        // list; ValidateStatusForm and HandleBatchSubmit read its StatusTypeId.
        _selectedStatus = _statusList.FirstOrDefault(w => w.Id == value);
    }

    /// <summary>
    /// Handle reason ID value changed
    /// </summary>
    /// <param name="value"></param>
    private void HandleReasonIdValueChanged(int? value)
    {
        // A null value is treated as 0. If no reason matches, the reason id already on the post
        // model is kept rather than cleared.
        var reason = reasonList.FirstOrDefault(w => w.Id == value.GetValueOrDefault());

        if (reason is not null)
        {
            _postStatusChangeModel.StatusChangeReasonId = reason.Id;
        }
    }

    /// <summary>
    /// Handle term drop down list change
    /// </summary>
    /// <param name="value"></param>

    private void HandleTermDropDownChange(int value)
    {
        // TermId is cleared first, so choosing 0 leaves no term. The leave dates set by an earlier
        // term stay as they were.
        _postStatusChangeModel.TermId = null;

        if (value != 0)
        {
            var selectedTerm = _termList.FirstOrDefault(w => w.Id == value);

            if (selectedTerm is not null)
            {
                // The scheduled break dates take priority over the term dates. For example, a term
                // with a break start set uses that date as LeaveStartDate; otherwise its StartDate
                // is used, and the end date follows the same rule.
                _postStatusChangeModel.LeaveStartDate = selectedTerm.ScheduledBreakStartDate.HasValue
                    ? (DateTime)selectedTerm.ScheduledBreakStartDate
                    : selectedTerm.StartDate;

                _postStatusChangeModel.LeaveEndDate = selectedTerm.ScheduledBreakEndDate.HasValue
                    ? (DateTime)selectedTerm.ScheduledBreakEndDate
                    : selectedTerm.EndDate;
            }

            // This is used to drive the value of the term drop down
            selectedTermId = value;
            // TermId is set even when no term in _termList matches the value, in which case the
            // leave dates are left unchanged.
            _postStatusChangeModel.TermId = value;
        }
    }

    /// <summary>
    /// Do field validation
    /// </summary>
    /// <returns></returns>
    private bool ValidateStatusForm()
    {
        #region First Status form validation
        // At least one selected row must be ready, and both the status and reason ids must be
        // positive. Then status types 70 and 80 also need a completion date, and the enrolled type
        // needs an enroll date and a positive grade level. For example, three rows selected with
        // one ready, status type 70 and no completion date gives false.
        if (gridSelectedItems.Where(i => i.IsApplicationReady).Count() > 0 && _postStatusChangeModel.StatusId > 0 && _postStatusChangeModel.StatusChangeReasonId > 0)
        {
            if ((_selectedStatus.StatusTypeId == 70 || _selectedStatus.StatusTypeId == 80) && !_postStatusChangeModel.CompletionDate.HasValue)
            {
                return false;
            }
            else if ((_selectedStatus.StatusTypeId == Constants.EnrolledStatusTypeId && (!_postStatusChangeModel.DateEnrolled.HasValue || !_postStatusChangeModel.GradeLevelId.HasValue || _postStatusChangeModel.GradeLevelId.Value <= 0)))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Handle status change
    /// </summary>
    /// <returns></returns>
    private async Task HandleBatchSubmit()
    {
        // Step 2 holds for the whole submit loop; step 3 is set only after every row has been
        // tried.
        processStep = 2;

        HttpResponseMessage response = null;
        var studentsAdmitted = 0;
        var admissionsFail = 0;
        var studentsChanged = 0;
        var changesFailed = 0;
        // A change counts as an admission when the new status type is 30 and the previous one is
        // below 30; completion covers new types 70 and 80.
        var isAdmission = _selectedStatus.StatusTypeId == 30 && _previousStatus.StatusTypeId < 30;
        var isCompleted = _selectedStatus.StatusTypeId == 70 || _selectedStatus.StatusTypeId == 80;

        // Remove non-selected rows from internal list
        _newBatchStudentStatusChange.Students.RemoveAll(i => !gridSelectedItems.Any(x => x.IsApplicationReady && x.Id == i.Id));

        _resultsGridRef.Rebind();

        // Requests go out one at a time. A failed row is marked and counted, and the loop goes on
        // with the next row.
        foreach (var item in gridSelectedItems.Where(i => i.IsApplicationReady))
        {
            if (isAdmission)
            {
                // DateAccepted is set again for each applicant, so each gets the time of its own
                // request.
                _postStatusChangeModel.DateAccepted = DateTime.Now;

                // A missing enroll date or grade level is passed as its default value, not
                // rejected.
                response = await _applicantService.AcceptApplicationAsync(
                    item.Id,
                    _postStatusChangeModel.StatusId,
                    _postStatusChangeModel.AcademicAdvisorId,
                    _postStatusChangeModel.FinancialAidAdvisorId,
                    _postStatusChangeModel.DateAccepted,
                    _postStatusChangeModel.DateEnrolled.GetValueOrDefault(),
                    _postStatusChangeModel.GradeLevelId.GetValueOrDefault(),
                    _postStatusChangeModel.StatusId
                );

                if (response.IsSuccessStatusCode)
                {
                    studentsAdmitted++;
                    item.Status = _selectedStatus.Name;
                    item.Result = "✅";
                }
                else
                {
                    item.Result = "⛔: " + response.ReasonPhrase;
                    admissionsFail++;
                }
            }
            else
            {
                if (isCompleted)
                {
                    // Validate that the holds apply to completion
                    _holds = await _studentService.GetHoldListAsync(item.Id);
                    // A hold blocks completion only if its HoldProcesses contains "Completion" and
                    // it has no release date. Such a student is marked and counted as failed, and
                    // no request is sent for it.
                    var holdsForCompletionExist = _holds.Any(w =>
                        w.HoldProcesses.Contains("Completion") 
                        && !w.DateReleased.HasValue
                    );
                    if (holdsForCompletionExist)
                    {
                        item.Result = $"⛔: {_loc["STUDENT_HAS_A_HOLD"]}";
                        changesFailed++;
                        continue;
                    }
                }

                // The one shared post model is reused, so StudentId is overwritten for each
                // student and every other field is the same for all.
                _postStatusChangeModel.StudentId = item.Id;

                response = await _studentService.PostStatusChange(item.Id, _postStatusChangeModel);
                
                if (response.IsSuccessStatusCode)
                {
                    studentsChanged++;
                    item.Status = _selectedStatus.Name;
                    item.Result = "✅";
                }
                else
                {
                    // The HTTP reason phrase is shown in the row's Result column so each failure
                    // can be seen on its own.
                    item.Result = "⛔: " + response.ReasonPhrase;
                    changesFailed++;
                }
            }
        }

        // Admissions report only admissionsFail, and other changes report only changesFailed. For
        // example, five completions with one student blocked by a hold show the partial-failure
        // error.
        if (isAdmission)
        {
            if (admissionsFail > 0)
            {
                notifier.ShowError(_loc["SOME_APPLICANTS_COULDN_T_BE_ADMITTED"]);
            }
            else
            {
                notifier.ShowSuccess(_loc["ALL_SELECTED_APPLICANTS_WERE_ADMITTED"]);
            }
        }
        else if (changesFailed > 0)
        {
            notifier.ShowError(_loc["SOME_STATUS_CHANGES_FAILED"]);
        }
        else
        {
            notifier.ShowSuccess(_loc["ALL_SELECTED_STUDENTS_STATUSES_WERE_CHANGED"]);
        }

        // The results stay in the grid at step 3 until HandleBatchClose resets the page.
        processStep = 3;
    }

    /// <summary>
    /// Handle batch close
    /// </summary>
    private void HandleBatchClose()
    {
        // Performs the same reset as HandleBatchCancel: it clears the list, replaces the search
        // model, returns to step 0 and rebinds the grid.
        _newBatchStudentStatusChange.Students = new List<BatchStudentStatusItemModel>();
        processStep = 0;
        _newBatchStudentStatusChange = new();
        _resultsGridRef.Rebind();
    }

    /// <summary>
    /// Handle return button click
    /// </summary>
    private void HandleReturnButtonClick()
    {
        // Leaves the page for the route one level above the current one.
        _navigationManager.NavigateUpOneLevel();
    }

    #endregion
}
