using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.PanelBar.Models;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Academics.Components.Registration;

/// <summary>
/// Code behind for <seealso cref="TemplateCourseRegistration.razor"/> component
/// </summary>
public partial class TemplateCourseRegistration
{
    #region Parameters
    [Parameter]
    public int id { get; set; }
    #endregion Parameters

    #region CascadingParameters
    /// <summary>
    /// The notification component for displaying notifications
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = null!;
    [CascadingParameter]
    private bool isReadonly { get; set; }
    #endregion CascadingParameters
    #region Injected Services
    [Inject] private ITermsService _termsService{ get; set; } = null!;
    [Inject] private ITermCourseSectionsService _termCourseSectionsService { get; set; } = null!;
    [Inject] private ICourseTemplatesService _courseTemplatesService { get; set; } = null!;
    [Inject] private IStudentGroupsService _studentGroupService { get; set; } = null!;
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    #endregion

    #region Services and References
    private IEnumerable<PanelBarItem> _panelBarItems { get; set; } = [new PanelBarItem()];
    private CourseTemplateModel _courseTemplate { get; set; } = new CourseTemplateModel();
    private TelerikGrid<StudentQueryResponseModel> _registrationGridRef { get; set; } = new TelerikGrid<StudentQueryResponseModel>();
    private TelerikWizard wizardRef { get; set; } = new TelerikWizard();
    #endregion Services and References

    #region Lists Data

    private List<TermListModel> _termsList { get; set; } = new List<TermListModel>();
    private List<SelectOptionModel> _studentCriteriaOptions { get; set; } = new List<SelectOptionModel>();
    private List<CourseTemplateTermAssignationModel> _termAssignationList { get; set; } = new List<CourseTemplateTermAssignationModel>();
    private List<StudentQueryResponseModel> _studentsList { get; set; } = new List<StudentQueryResponseModel>();
    private List<StudentGroupListModel> _studentGroupsList { get; set; } = new List<StudentGroupListModel>();
    private List<TermCourseSectionModel> _termCourseSectionsList { get; set; } = new List<TermCourseSectionModel>();
    private List<TemplateRegistrationStudentSelectionModel> _studentsRegistrationList { get; set; } = new List<TemplateRegistrationStudentSelectionModel>();
    private List<TemplateRegistrationStudentSelectionResponseModel> _studentsRegistrationResults { get; set; } = new List<TemplateRegistrationStudentSelectionResponseModel>();

    #endregion Lists Data

    #region Inputs

    private string? _selectedStudentCriteria { get; set; }
    private int _selectedStudentGroupId { get; set; }

    private int _stepNumber { get; set; }
    private bool _showResults { get; set; } = false;
    private bool _loading { get; set; } = false;
    private bool _dialogVisible { get; set; } = false;
    private bool _registrationExpandAll { get; set; } = false;

    #endregion Inputs

    #region Validations

    private bool? _isValidStudentSelection { get; set; } = true;
    private bool? _isValidTermSelection { get; set; } = true;
    private bool? _isValidSectionSelection { get; set; } = true;
    private bool? _isValidConfirmSelection { get; set; } = true;
    #endregion Validations

    #region Lifecycle Methods
    protected override async Task OnInitializedAsync()
    {
        // Loads the template with its courses; every later step reads and edits
        // _courseTemplate.Courses in place, so the term and section choices live on these course
        // objects.
        _courseTemplate = await _courseTemplatesService.GetAsync(id, true);

        _studentCriteriaOptions = new List<SelectOptionModel>()
        {
            new SelectOptionModel()
            {
                // These codes are compared as literals in SectionSelectionStepChange and in the
                // markup, so they must match exactly.
                Code = "studentgroup",
                Name = _loc["BY_STUDENT_GROUP"]
            },
            new SelectOptionModel()
            {
                Code = "required",
                Name = _loc["BY_COURSE_REQUIREMENT"]
            }
        };
        _studentGroupsList =await _studentGroupService.GetListAsync();

        // One assignation row per distinct TermOrder, in ascending order, starting with no term.
        // Courses with TermOrder 1, 1, 2 give two rows, 1 and 2. The term step stays blocked until
        // every row has a TermId.
        foreach (var g in _courseTemplate.Courses.GroupBy(x => x.TermOrder).OrderBy(y => y.Key))
        {
            _termAssignationList.Add(new CourseTemplateTermAssignationModel
            {
                TermOrder = g.Key,
                TermId = null
            });
        }

        _termsList = await _termsService.GetListAsync();
        _termCourseSectionsList = await _termCourseSectionsService.GetListAsync();
    }


    #endregion Lifecycle Methods

    #region Private Methods
    /// <summary>
    /// select/Unselect all the available courses of a student for applying the registration
    /// </summary>
    /// <param name="value">current value</param>
    /// <param name="courses">current student courses</param>
    private void HandleStudentSelectionChanged(bool value, List<TemplateRegistrationStudentSelectionModel> courses)
    {
        foreach (var course in courses)
        {
            // Only courses whose AvailabilityStatus is exactly "Available" can be toggled. Other
            // rows keep their current flag.
            if (course.AvailabilityStatus == "Available")
            {
                // value is the student's state before the click, taken from whether any course was
                // checked. So if one course is checked, a click unchecks every available course
                // rather than checking the rest.
                course.IsSelectedForRegistration = !value;
            }
        }
    }
    /// <summary>
    /// selectall method for applying registration
    /// part of student selection component
    /// </summary>
    private void SelectAllHandler()
    {
        // This is a single toggle for the whole list. If anything at all is checked, every
        // available course is cleared; if nothing is checked, every available course is checked.
        var isAnyChecked = _studentsRegistrationList.Any(x => x.IsSelectedForRegistration);

        foreach (var item in _studentsRegistrationList)
        {
            if (item.AvailabilityStatus == "Available")
            {
                item.IsSelectedForRegistration = !isAnyChecked;
            }
        }
    }
    /// <summary>
    /// Navigates back to Registration Templates page when closing
    /// </summary>
    private void CloseHandler()
    {
        _navigationManager.NavigateTo("/academics/registration", forceLoad: false, replace: false);
    }
    /// <summary>
    /// Moves wizard to previous step
    /// </summary>
    private void PreviousStepHandler()
    {
        _stepNumber--;
    }
    /// <summary>
    /// Moves wizard to next step
    /// </summary>
    private void NextStepHandler()
    {
        _stepNumber++;
    }
    /// <summary>
    /// Logic between Terms Selection (Course Selection) and Course Sections step
    /// determines if the current selection is valid and blocks next if not
    /// </summary>
    /// <param name="args">wizard step change event details</param>
    private void TermSelectionStepChange(WizardStepChangeEventArgs args)
    {
        // Validation runs only when moving forward, so going back to an earlier step is never
        // blocked.
        if (args.TargetIndex > _stepNumber)
        {
            _isValidTermSelection = !_termAssignationList.Any(x => !x.TermId.HasValue);
            args.IsCancelled = !_isValidTermSelection.Value;
        }
    }
    /// <summary>
    /// Logic between Courses Sections Selection and Students Selection
    /// determines if the selection is valid and blocks next if not.
    /// requests student list for registration
    /// </summary>
    /// <param name="args">wizard step change event details</param>
    private async Task SectionSelectionStepChange(WizardStepChangeEventArgs args)
    {
        if (args.TargetIndex > _stepNumber)
        {
            // Every template course needs a section before the student list is fetched. The
            // student query is keyed on these section ids.
            _isValidSectionSelection = !_courseTemplate.Courses.Any(x => !x.TermCourseSectionId.HasValue);
            args.IsCancelled = !_isValidSectionSelection.Value;

            if (_isValidSectionSelection.Value)
            {
                var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
                string ids;

                // Any criteria other than "studentgroup" falls through to the course-requirement
                // query. The step before only checks that some criteria was picked.
                if (_selectedStudentCriteria == "studentgroup")
                {
                    // Builds a repeated query parameter from the distinct section ids. Ids 5, 7, 5
                    // give "5&ids=7", and the prefix makes it "?ids=5&ids=7".
                    ids = string.Join("&ids=", _courseTemplate.Courses.Select(x => x.TermCourseSectionId.Value).Distinct());
                    _studentsRegistrationList = await httpClient.GetFromJsonAsync<List<TemplateRegistrationStudentSelectionModel>>($"TermCourseSections/Template/Students/StudentGroup/{_selectedStudentGroupId}?ids={ids}");
                }
                else
                {
                    ids = string.Join("&ids=", _courseTemplate.Courses.Select(x => x.TermCourseSectionId.Value).Distinct());
                    _studentsRegistrationList = await httpClient.GetFromJsonAsync<List<TemplateRegistrationStudentSelectionModel>>($"TermCourseSections/Template/Students/Required?ids={ids}");
                }

                // The endpoint returns one row per student and course. These rows are collapsed to
                // one row per student for the master grid, and the name and identifier come from
                // that student's first row. The detail grid then filters the full list back by
                // StudentId.
                _studentsList = new List<StudentQueryResponseModel>();

                foreach (var group in _studentsRegistrationList.GroupBy(x => x.StudentId))
                {
                    _studentsList.Add(new StudentQueryResponseModel { Id = group.Key,
                        Name = group.FirstOrDefault().FullName,
                        StudentIdentifier = group.FirstOrDefault().StudentIdentifier });
                }
            }
        }
    }
    /// <summary>
    /// Logic between Student Selection (Criteria) and Term selection step
    /// determines if the selection is valid and blocks next if not
    /// </summary>
    /// <param name="args">wizard step change event details</param>
    private void StudentSelectionStepChange(WizardStepChangeEventArgs args)
    {
        if (args.TargetIndex > _stepNumber)
        {
            // Only checks that a criteria was picked. When "studentgroup" is chosen, the group id
            // is not checked here and may still be 0.
            _isValidStudentSelection = !string.IsNullOrEmpty(_selectedStudentCriteria);
            args.IsCancelled = !_isValidStudentSelection.Value;
        }
    }
    /// <summary>
    /// Finish step validation (last step)
    /// check if any student is selected and show confirm dialog
    /// </summary>
    private void FinishStepHandler()
    {
        // Stops the dialog from reopening while a batch registration is in flight.
        if (_loading)
            return;
        _isValidConfirmSelection = _studentsRegistrationList.Any(x => x.IsSelectedForRegistration);
        // The dialog opens only when at least one course row is selected. Otherwise the validation
        // message is shown instead.
        _dialogVisible = _isValidConfirmSelection.Value;
    }
    /// <summary>
    /// Handles Course Term assignation change
    /// </summary>
    /// <param name="item">Current row</param>
    /// <param name="value">selected term id</param>
    private void OnItemTermChangeHandler(CourseTemplateTermAssignationModel item, object value)
    {
        // Changing a term row updates every template course with that TermOrder, so all courses in
        // the same order share one term. The section choices available to those courses depend on
        // this TermId.
        var termId = (int)value;
        foreach (var course in _courseTemplate.Courses.Where(x => x.TermOrder == item.TermOrder))
        {
            course.TermId = termId;
            // If the term id is not in the loaded list, TermName ends up null.
            course.TermName = _termsList.FirstOrDefault(x => x.Id == termId)?.Name;
        }
    }
    /// <summary>
    /// update the grid source with the assigned term
    /// </summary>
    /// <param name="args"></param>
    private void TermSelectionUpdateHandler(GridCommandEventArgs args)
    {
        var newItem = args.Item as CourseTemplateTermAssignationModel;
        var rowItem = _termAssignationList.FirstOrDefault(x => x.TermOrder == newItem.TermOrder);
        rowItem.TermId = newItem.TermId;
    }
    /// <summary>
    /// Handles the change event for the course section dropdown in the template course assigation grid.
    /// Updates the related section code for the selected course in the template.
    /// </summary>
    /// <param name="item">The current row's course assignation model.</param>
    /// <param name="value">The selected section ID from the dropdown.</param>
    private void OnItemSectionChangeHandler(CourseTemplateCourseModel item, object value)
    {
        var tcsId = (int)value;
        var tcs = _termCourseSectionsList.FirstOrDefault(x => x.Id == tcsId);
        // The display code is copied when the combo box changes. The section id itself is written
        // by the bound value and by SectionSelectionUpdateHandler.
        item.CourseSectionCode = tcs.SectionCode;
    }
    /// <summary>
    /// Update the grid source with the selected course section
    /// </summary>
    /// <param name="args"></param>
    private void SectionSelectionUpdateHandler(GridCommandEventArgs args)
    {
        var newItem = args.Item as CourseTemplateCourseModel;
        // Rows are matched by CourseId, which assumes a course appears only once in the template.
        var rowItem = _courseTemplate.Courses.FirstOrDefault(x => x.CourseId == newItem.CourseId);
        rowItem.TermCourseSectionId = newItem.TermCourseSectionId;
        rowItem.CourseSectionCode = newItem.CourseSectionCode;
    }
    /// <summary>
    /// Apply registration to student using the batch registration enpoint
    /// </summary>
    private async Task ConfirmRegistrationHandler()
    {
        // Close the dialog and set the loading flag before the await. This way the spinner shows
        // and FinishStepHandler ignores repeat clicks while the request runs.
        _dialogVisible = false;
        _loading = true;
        _studentsRegistrationResults = new List<TemplateRegistrationStudentSelectionResponseModel>();
        var requestModel = new BatchStudentRegistrationModel();
        
        // Each selected course row becomes its own request entry, so one student can appear
        // several times in the batch.
        foreach (var item in _studentsRegistrationList.Where(x => x.IsSelectedForRegistration))
        {
            requestModel.Data.Add(new StudentRegistrationModel
            {
                StudentId= item.StudentId,
                TermCourseSectionId= item.TermCourseSectionId,
            });
        }
        var response = await _termCourseSectionsService.PostBatchRegistrationAsync(requestModel);

        // On a failed status the error is shown and the results view stays hidden; the loading
        // flag is reset, so the user can finish again.
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["STUDENTS_REGISTERED_SUCCESSFULLY"]);
            var responseData = await response.Content.ReadFromJsonAsync<BatchStudentRegistrationResponseModel>();

            foreach (var item in responseData.Data) {
                var result = new TemplateRegistrationStudentSelectionResponseModel();
                result.IsRegistered = item.IsOk;
                
                if (result.IsRegistered)
                {
                    result.Result = _loc["REGISTERED"];
                }
                else
                {
                    result.Result = _loc["NOT_REGISTERED"];
                }

                // Results are matched back by StudentId alone. A student with several courses
                // therefore always shows the course and term of their first row in the list,
                // whichever course the result belongs to.
                var reqitem = _studentsRegistrationList.FirstOrDefault(x => x.StudentId == item.StudentId);
                result.FullName = reqitem.FullName;
                result.StudentIdentifier = reqitem.StudentIdentifier;
                result.CourseName = reqitem.CourseName;
                result.TermName = reqitem.TermName;

                _studentsRegistrationResults.Add(result);
            }

            _showResults = true;
        }
        else
        {
            notifier.ShowError(_loc["REGISTRATION_FAILED"], await response.Content.ReadAsStringAsync());
        }
        _loading = false;
    }
    /// <summary>
    /// Initialize the section selection grid grouped by term order
    /// </summary>
    /// <param name="args"></param>
    private void SectionSelectionInitHandler(GridStateEventArgs<CourseTemplateCourseModel> args)
    {
        GridState<CourseTemplateCourseModel> state = new GridState<CourseTemplateCourseModel>
        {
            GroupDescriptors = new List<GroupDescriptor>(){
            new GroupDescriptor() {
                // Must match the property name on CourseTemplateCourseModel, so the grid opens
                // already grouped by term order.
                Member = "TermOrder",
                MemberType= typeof(int)
            }
        }
        };

        args.GridState = state;
    }
    /// <summary>
    /// toggle expanded state on results
    /// </summary>
    private async Task RegistrationExpandAllHandler()
    {
        // The flag is flipped first, and each student is then added to or removed from
        // ExpandedItems to match it. The expanded state only takes effect once SetStateAsync
        // pushes it back into the grid.
        _registrationExpandAll = !_registrationExpandAll;

        GridState<StudentQueryResponseModel> state = _registrationGridRef.GetState();

        foreach (var item in _studentsList)
        {
            if (_registrationExpandAll)
            {
                state.ExpandedItems.Add(item);
            }
            else
            {
                state.ExpandedItems.Remove(item);
            }
        }

        await _registrationGridRef.SetStateAsync(state);
    }
    #endregion Private Methods

}
