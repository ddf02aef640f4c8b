/*
 * Code-behind for a routed student page that shows a student's status-change history and lets the
 * user post a new status change or undo an earlier one. RefreshList loads the terms, holds,
 * history, application status, grade levels, applicant record, last date attended and both advisor
 * lists; it runs at startup and again whenever the StudentId parameter changes. Three flags switch
 * the view between the grid, the add-new pane and the undo pane. HandleAddNewClick must run before
 * the term, status and reason handlers, because it creates the _postStatusChangeModel they write
 * into. After a successful submit or undo, the list and the cascaded student header are reloaded.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.SPA.Shared;
using Microsoft.AspNetCore.Components;
using Telerik.SvgIcons;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

[Route("/students/{StudentId:int}/statuses")]
[Layout(typeof(StudentLayout))]
public partial class StudentStatuses
{
    [Inject]
    private IAdvisorsService _advisorService { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private ITermsService _termService { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IStatusesService _statusService { get; set; }
    [Inject]
    private IApplicantsService _applicantService { get; set; }
    [Inject]
    private IStudentsService _studentService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        
    [CascadingParameter]
    bool isReadonly { get; set; }
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [CascadingParameter]
    public StudentHeader studentHeaderRef { get; set; }
    
    [Parameter]
    public int StudentId { get; set; }
    [Parameter]
    public bool UserCanConfirm { get; set; }

    /// <summary>
    /// Pane switches. The handlers that change panes set one of these three to true and the other
    /// two to false.
    /// </summary>
    private bool _showGridPane { get; set; } = true;
    private bool _showAddNewPane { get; set; }
    private bool _showUndoPane { get; set; }
    /// <summary>
    /// Set by OnSelect when any selected row's status differs from its previous status. A refresh
    /// click clears it.
    /// </summary>
    private bool _undoEnabled { get; set; }
    private int _pageSize { get; set; } = 10;
    /// <summary>
    /// True only when the history has more rows than _pageSize. For example, 10 rows give false and
    /// 11 give true.
    /// </summary>
    private bool _pageable { get; set; }
    private StatusModel _selectedStatus { get; set; } = new StatusModel();
    /// <summary>
    /// Stays null until HandleAddNewClick creates it. The term, reentry, status and reason handlers
    /// all dereference it.
    /// </summary>
    private StudentStatusChangeModel _postStatusChangeModel { get; set; }
    private List<StudentHoldListModel> _holds { get; set; } = new List<StudentHoldListModel>();
    private StudentHoldListModel _selectedHold { get; set; } = new StudentHoldListModel();
    /// <summary>
    /// Built by HandleUndoClick from the first selected row, then posted by HandleSubmitUndoForm.
    /// </summary>
    private StudentUndoStatusModel _undoStatusChangeModel { get; set; }
    private IEnumerable<StudentStatusListModel> _selectedRows { get; set; } = Enumerable.Empty<StudentStatusListModel>();
    private ApplicationStatusModel _applicationStatus { get; set; } = new ApplicationStatusModel();
    private ApplicantEditModel _applicantEntity { get; set; } = new ApplicantEditModel();
    private StudentStatusListModel _selectedItem { get; set; }

    private List<StudentStatusListModel> _data = new List<StudentStatusListModel>();
    private List<TermListModel> _termList = new List<TermListModel>();
    private List<StatusModel> statusList { get; set; } = new List<StatusModel>();
    private List<StudentStatusChangeReasonModel> reasonList { get; set; } = new List<StudentStatusChangeReasonModel>();
    private List<SelectOptionModel> gradeLevelList { get; set; } = new List<SelectOptionModel>();
    private List<AdvisorListModel> academicAdvisorList { get; set; } = new List<AdvisorListModel>();
    private List<AdvisorListModel> financialAidAdvisorList { get; set; } = new List<AdvisorListModel>();
    private List<string> enrollValidationMessages { get; set; } = new List<string>();

    private int selectedTermId { get; set; } = 0;
    private int selectedReentryTermId { get; set; } = 0;
    /// <summary>
    /// The student's stored last date attended, or the load time when none is stored. It is copied
    /// into the post model for some status types.
    /// </summary>
    private DateTime? _lastDateAttended { get; set; } = null;

    /// <summary>
    /// Each validator resets its flag to true and then recomputes it. A status change or
    /// ClearChangeStatusForm also resets both flags.
    /// </summary>
    private bool _isValidLastDateAttended { get; set; } = true;
    private bool _isValidDateOfDetermination { get; set; } = true;
    /// <summary>
    /// The StudentId whose data is loaded. OnParametersSetAsync compares against it, so it reloads
    /// only when the parameter really changes.
    /// </summary>
    private int _studentId { get; set; } = 0;

    protected override async Task OnInitializedAsync()
    {
        // Recorded before loading. OnParametersSetAsync runs after OnInitializedAsync, so it then
        // sees no change and does not load the same student a second time.
        _studentId = StudentId;
        await RefreshList();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Blazor keeps the page instance when only the route parameter changes, so this is the
        // only place a switch to another student triggers a reload.
        if (StudentId != _studentId)
        {
            _studentId = StudentId;
            await RefreshList();
        }
    }

    /// <summary>
    /// Each load is awaited in turn. An exception from any call stops the rest, leaving later
    /// fields with their earlier values.
    /// </summary>
    private async Task RefreshList()
    {
        var terms = await this._termService.GetListAsync(true);
        // Terms of type "A" are dropped, and the rest are sorted by start date so the term
        // dropdowns list them chronologically.
        _termList = terms.Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();
        _holds = await this._studentService.GetHoldListAsync(StudentId);
        _data = await _studentService.GetStatusChangeListAsync(StudentId);
        _pageable = _data.Count > _pageSize;
        // These completion flags feed the enrollment checks in HandleStatusIdValueChanged.
        _applicationStatus = await _httpClientFactory.CreateClient("AdmissionsAPI").GetFromJsonAsync<ApplicationStatusModel>($"Applicants/{StudentId}/ApplicationStatus");
        gradeLevelList = await _httpClientFactory.CreateClient("AcademicsAPI").GetFromJsonAsync<List<SelectOptionModel>>("GradeLevels");
        _applicantEntity = await _applicantService.GetAsync(StudentId);
        var studentDetail = await _studentService.GetDetailsAsync(StudentId);
        _lastDateAttended = studentDetail.LastDateAttended ?? DateTime.Now;

        // Get academic advisors list
        var academicAdvisors = await _advisorService.GetListAsync("academics");
        academicAdvisorList = academicAdvisors.OrderBy(o => o.Name).ToList();

        // Get financial aid advisors list
        var fsAdvisors = await _advisorService.GetListAsync("financialaid");
        financialAidAdvisorList = fsAdvisors.OrderBy(o => o.Name).ToList();
    }

    /// <summary>
    /// Reloads the data and disables undo. The selected rows are kept, so undo stays off until the
    /// user selects again.
    /// </summary>
    private async Task HandleRefreshClick()
    {
        await RefreshList();
        _undoEnabled = false;
    }

    /// <summary>
    /// Selecting rows closes any open form pane. Undo is enabled when at least one selected row
    /// changed status. A row going from status 5 to 7 enables it; rows that stayed at 5 do not.
    /// </summary>
    private void OnSelect(IEnumerable<StudentStatusListModel> items)
    {
        _showAddNewPane = false;
        _showUndoPane = false;
        _selectedRows = items;
        _undoEnabled = false;

        if (items.Any(w => w.PreviousStatusId != w.StatusId))
        {
            _undoEnabled = true;
        }
    }

    /// <summary>
    /// A value of 0 means no term. TermId is left null and the leave dates stay as they were.
    /// Otherwise the leave dates come from the term's scheduled break dates, falling back to the
    /// term's start and end. An id missing from _termList still sets TermId but leaves the dates
    /// unchanged.
    /// </summary>
    private void HandleTermDropDownChange(int value)
    {
        _postStatusChangeModel.TermId = null;

        if (value != 0)
        {
            var term = _termList.FirstOrDefault(w => w.Id == value);

            if (term != null)
            {
                _postStatusChangeModel.LeaveStartDate = term.ScheduledBreakStartDate ?? term.StartDate;
                _postStatusChangeModel.LeaveEndDate = term.ScheduledBreakEndDate ?? term.EndDate;
            }
            selectedTermId = value;
            _postStatusChangeModel.TermId = value;
        }
    }

    /// <summary>
    /// Same pattern as the term dropdown. A value of 0 leaves ReentryStartTermId null; any other
    /// value is stored as is.
    /// </summary>
    private void HandleReentryTermDropDownChange(int value)
    {
        _postStatusChangeModel.ReentryStartTermId = null;

        if (value != 0)
        {
            var term = _termList.FirstOrDefault(w => w.Id == value);

            selectedReentryTermId = value;
            _postStatusChangeModel.ReentryStartTermId = value;
        }
    }

    private async Task HandleStatusIdValueChanged(int value)
    {
        // Clears everything the previously picked status may have set: messages, dates, the reason,
        // the hold and the error flags. Without this, values from the earlier choice would carry
        // over into the new one.
        enrollValidationMessages = new List<string>();
        _postStatusChangeModel.StatusChangeReasonId = default;
        _postStatusChangeModel.LastDateAttended = null;
        _postStatusChangeModel.DateOfDetermination = null;
        _selectedHold = new StudentHoldListModel();
        _isValidDateOfDetermination = true;
        _isValidLastDateAttended = true;
        
        // The using declaration disposes the client when the method ends.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        
        var reasons = await client.GetFromJsonAsync<List<StudentStatusChangeReasonModel>>($"StudentStatusChangeReasons/Status/{value}");
        reasonList = reasons.OrderBy(o => o.Name).ToList();
        
        _postStatusChangeModel.StatusId = value;
        // Asks for a render so the new reason list shows. Blazor renders again when the handler
        // completes, which picks up the values set below.
        StateHasChanged();
        
        // If the value is not in statusList, _selectedStatus becomes null and none of the type
        // rules below run.
        _selectedStatus = statusList.FirstOrDefault(w => w.Id == value);

        if (_selectedStatus != null)
        {
            // For type 70, pick the first unreleased hold whose processes include "Completion". If
            // there is none, use an empty hold model so the form still has an object to bind.
            if (_selectedStatus.StatusTypeId == 70)
            {
                _selectedHold = _holds.FirstOrDefault(w => w.HoldProcesses.Contains("Completion")
                                                           && !w.DateReleased.HasValue) ?? new StudentHoldListModel();
            }

            // These checks run only when moving an applicant whose status type is below 30 to type
            // 30. Each missing item adds one localized message. For example, an applicant without
            // a campus or shift, and with documents not done, gets three messages.
            if (_selectedStatus.StatusTypeId == 30 && _applicantEntity.StatusTypeId < 30)
            {
                if (!_applicantEntity.ProgramId.HasValue)
                {
                    enrollValidationMessages.Add(_loc["PROGRAM_SELECTION_IS_REQUIRED"]);
                }

                if (!_applicantEntity.CampusId.HasValue)
                {
                    enrollValidationMessages.Add(_loc["CAMPUS_SELECTION_IS_REQUIRED"]);
                }

                if (!_applicantEntity.StartTermId.HasValue)
                {
                    enrollValidationMessages.Add(_loc["START_TERM_SELECTION_IS_REQUIRED"]);
                }

                if (!_applicantEntity.CatalogId.HasValue)
                {
                    enrollValidationMessages.Add(_loc["CATALOG_SELECTION_IS_REQUIRED"]);
                }

                if (!_applicantEntity.FeeScheduleId.HasValue)
                {
                    enrollValidationMessages.Add(_loc["CATALOG_FEE_SCHEDULE_SELECTION_IS_REQUIRED"]);
                }

                if (!_applicantEntity.ShiftId.HasValue)
                {
                    enrollValidationMessages.Add(_loc["SHIFT_SELECTION_IS_REQUIRED"]);
                }
                    
                if (!_applicationStatus.AddressDone)
                {
                    enrollValidationMessages.Add(_loc["CONTACT_INFORMATION_PHONE_EMAIL_OR_PRIMARY_ADDRESS_IS_MISSING"]);
                }

                if (!_applicationStatus.DocumentsDone)
                {
                    enrollValidationMessages.Add(_loc["REQUIRED_DOCUMENTS_ARE_MISSING"]);
                }

                if (!_applicationStatus.ExamsDone)
                {
                    enrollValidationMessages.Add(_loc["REQUIRED_ENTRANCE_EXAMS_ARE_MISSING"]);
                }

                if (!_applicationStatus.ProfileDone)
                {
                    enrollValidationMessages.Add(_loc["STUDENT_PROFILE_INFORMATION_IS_MISSING"]);
                }

                if (!_applicationStatus.EducationDone)
                {
                    enrollValidationMessages.Add(_loc["STUDENT_EDUCATION_HISTORY_INFORMATION_IS_MISSING"]);
                }
            }

            // For these four types, the last date attended is prefilled with the stored value, or
            // the load time when none is stored.
            if (_selectedStatus.StatusTypeId == 60 || _selectedStatus.StatusTypeId == 80 || _selectedStatus.StatusTypeId == 55 || _selectedStatus.StatusTypeId == 65)
            {
                _postStatusChangeModel.LastDateAttended = _lastDateAttended;
            }

            // For types 60 and 33, the date of determination is prefilled with now.
            // IsValidDateOfDetermination later requires a value for the same two types.
            if (_selectedStatus.StatusTypeId == 60 || _selectedStatus.StatusTypeId == 33)
            {
                _postStatusChangeModel.DateOfDetermination = DateTime.Now;
            }
        }
    }

    /// <summary>
    /// A null value becomes 0 through GetValueOrDefault. When no reason matches, the earlier
    /// StatusChangeReasonId is kept, so clearing the dropdown does not clear the posted reason.
    /// </summary>
    private void HandleReasonIdValueChanged(int? value)
    {
        var item = reasonList.FirstOrDefault(w => w.Id == value.GetValueOrDefault());

        if (item != null)
        {
            _postStatusChangeModel.StatusChangeReasonId = item.Id;
        }
    }

    /// <summary>
    /// Loads the allowed transitions, excludes the applicant's current status and sorts them by
    /// name. Then it starts a fresh model that takes effect now, which drops any values left from
    /// an earlier form.
    /// </summary>
    private async Task HandleAddNewClick()
    {
        var statuses = await _studentService.GetValidStatusTransitionsListAsync(StudentId);
        statusList = statuses.Where(w => w.Id != _applicantEntity.StatusId).OrderBy(o => o.Name).ToList();

        _postStatusChangeModel = new StudentStatusChangeModel
        {
            StudentId = StudentId,
            DateEffective = DateTimeOffset.Now
        };
        _showUndoPane = false;
        _showGridPane = false;
        _showAddNewPane = true;
    }

    /// <summary>
    /// Only the first selected row is undone. Nothing happens when no row is selected or when that
    /// row's status equals its previous status.
    /// </summary>
    private void HandleUndoClick()
    {
        if (!_selectedRows.Any())
        {
            return;
        }

        _selectedItem = _selectedRows.First();

        if (_selectedItem.StatusId == _selectedItem.PreviousStatusId)
        {
            return;
        }
        
        _undoStatusChangeModel = new StudentUndoStatusModel
        {
            Id = _selectedItem.Id,
            StudentId = StudentId
        };
        _showAddNewPane = false;
        _showGridPane = false;
        _showUndoPane = true;
    }

    /// <summary>
    /// ClearChangeStatusForm resets only the chosen status and the validity flags.
    /// _postStatusChangeModel is kept until the next add-new click replaces it.
    /// </summary>
    private void HandleCancelButtonClick()
    {
        ClearChangeStatusForm();
        _showGridPane = true;
        _showAddNewPane = false;
        _showUndoPane = false;
    }

    private void ClearChangeStatusForm()
    {
        _selectedStatus = new StatusModel();
        _isValidDateOfDetermination = true;
        _isValidLastDateAttended = true;
    }

    private async Task HandleSubmitStatusChangeForm()
    {
        if (!ValidateStatusChange())
        {
            return;
        }

        HttpResponseMessage response = null;

        // If the new status type is 30 or higher and the applicant's is below 30, the change goes
        // through application acceptance, stamped with the current time as DateAccepted. Otherwise
        // it posts as an ordinary status change. A missing DateEnrolled is sent as
        // default(DateTime).
        if (_selectedStatus.StatusTypeId >= 30 && _applicantEntity.StatusTypeId < 30)
        {
            _postStatusChangeModel.DateAccepted = DateTime.Now;
            response = await _applicantService.AcceptApplicationAsync(
                StudentId,
                _postStatusChangeModel.StatusId,
                _postStatusChangeModel.AcademicAdvisorId,
                _postStatusChangeModel.FinancialAidAdvisorId,
                _postStatusChangeModel.DateAccepted,
                _postStatusChangeModel.DateEnrolled.GetValueOrDefault(),
                _postStatusChangeModel.GradeLevelId,
                _postStatusChangeModel.StatusId);
        }
        else
        {
            response = await _studentService.PostStatusChange(StudentId, _postStatusChangeModel);
        }

        if (response.IsSuccessStatusCode)
        {
            // The extra admitted message appears only for type 30 exactly. A type 40 status for an
            // applicant at type 20 goes through acceptance but shows only the posted message.
            if (_selectedStatus.StatusTypeId == 30 && _applicantEntity.StatusTypeId < 30)
            {
                notifier.ShowSuccess(_loc["STUDENT_ADMITTED"]);
            }
            notifier.ShowSuccess(_loc["STATUS_CHANGE_POSTED"]);
            _showGridPane = true;
            _showAddNewPane = false;
            _showUndoPane = false;
            await RefreshList();
            await studentHeaderRef.RefreshStudentHeader();
        }
        else
        {
            // The response body becomes the error text shown to the user.
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Status Change Failed", errorMessage);
        }
    }

    /// <summary>
    /// The &amp;&amp; short-circuits. If the last-date check fails, the determination check is
    /// skipped and its flag keeps its previous value.
    /// </summary>
    private bool ValidateStatusChange()
    {
        return IsValidLastDateAttended() && IsValidDateOfDetermination();
    }

    /// <summary>
    /// With date validation on, the last date attended plus the limit (default 14 days) must not
    /// fall before the date of determination. With the default limit and a last date on the 1st, a
    /// determination date on the 15th passes and one on the 16th fails. A null determination date
    /// becomes DateTime.MinValue, so it passes.
    /// </summary>
    private bool IsValidLastDateAttended()
    {
        _isValidLastDateAttended = true;
            
        if (_selectedStatus.EnableDateValidation)
        {
            if (_postStatusChangeModel.LastDateAttended.HasValue)
            {
                var daysDiff = _selectedStatus.DateValidationDaysLimit ?? 14;
                var effectiveDate = (_postStatusChangeModel.LastDateAttended ?? DateTime.Now).Date.AddDays(daysDiff);
                _isValidLastDateAttended = effectiveDate >= _postStatusChangeModel.DateOfDetermination.GetValueOrDefault().Date;
            }
        }

        return _isValidLastDateAttended;
    }

    /// <summary>
    /// For types 60 and 33 a date of determination is required. Any other type passes.
    /// </summary>
    private bool IsValidDateOfDetermination()
    {
        _isValidDateOfDetermination = true;

        if (_selectedStatus.StatusTypeId == 60 || _selectedStatus.StatusTypeId == 33)
        {
            _isValidDateOfDetermination = _postStatusChangeModel.DateOfDetermination.HasValue;
        }

        return _isValidDateOfDetermination;
    }

    /// <summary>
    /// Posts the undo built by HandleUndoClick. On success it returns to the grid and reloads the
    /// list and header, the same way a submitted change does.
    /// </summary>
    private async Task HandleSubmitUndoForm()
    {
        var result = await _studentService.UndoStatusChange(StudentId, _undoStatusChangeModel);

        if (result.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STATUS_CHANGE_UNDONE"]);
            _showGridPane = true;
            _showAddNewPane = false;
            _showUndoPane = false;
            await RefreshList();
            await studentHeaderRef.RefreshStudentHeader();
        }
        else
        {
            var errorMessage = await result.Content.ReadAsStringAsync();
            notifier.ShowError("Undo Status Change Failed", errorMessage);
        }
    }
        
    /// <summary>
    /// Maps a status code to a color name. "OK" and "MET" give green, "FAIL" gives red, any other
    /// non-empty code gives orange, and null or empty gives silver. The comparison is
    /// case-sensitive, so "ok" gives orange.
    /// </summary>
    private string GetSapColor(string sapStatusCode)
    {
        if (sapStatusCode == "OK" ||
            sapStatusCode == "MET")
        {
            return "green";
        }

        if (sapStatusCode == "FAIL")
        {
            return "red";
        }

        if (!string.IsNullOrEmpty(sapStatusCode))
        {
            return "orange";
        }
            
        return "silver";
    }
}
