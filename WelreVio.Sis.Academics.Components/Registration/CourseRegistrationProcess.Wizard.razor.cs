/*
 * Drives the course registration wizard at /academics/registration. On first load it decodes a
 * registration request from the ToRegister parameter, builds one credit-transfer resolution entry
 * per student and term, loads course sections and adds the requested students to the term.
 * Dropdown and grid handlers then track the chosen term, registration type, template, student
 * group and selected sections. Continue adds each distinct student from the group, planned,
 * required and selected lists. The (student, term) resolution map is filled at load and can be
 * rebuilt later by LoadCreditTransferResolutionData.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Microsoft.Extensions.Options;
using WelreVio.Sis.Academics.Services;
using System;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using System.Linq;
using WelreVio.Web.Shared;
using Indexed = System.Collections.Generic.List<WelreVio.Sis.WebApp.Shared.Models.Academics.RegistrationStudentSelectionModel>;
using WelreVio.Sis.WebApp.Shared.Constants;
using WelreVio.Sis.WebApp.Shared.Models.Courses;
using Students = System.Collections.Generic.List<WelreVio.Sis.WebApp.Shared.Models.Students.StudentGridModel>;
using WelreVio.Sis.WebApp.Shared.Models.Academics.CreditTransfer;
using static WelreVio.Web.Shared.JavaScriptInteropMethods;

namespace WelreVio.Sis.Academics.Components.Registration
{
    [Route("/academics/registration")]
    public partial class CourseRegistrationProcess : ComponentBase
    {
        #region Component and Service Injection

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private HttpClient _http { get; set; }

        [Inject]
        private IJSRuntime _js { get; set; }

        [Inject]
        private AcademicDataServices _academicDataServices { get; set; }

        [Inject]
        private EnumDataServices _enumDataServices { get; set; }

        [Inject]
        private SchoolDataServices _schoolDataServices { get; set; }

        [Inject]
        private UserDataServices _userDataServices { get; set; }

        [Inject]
        private CourseDataServices _courseDataService { get; set; }

        [Inject]
        private CreditTransferDataServices _creditTransferDataService { get; set; }

        #endregion

        #region Public Property

        /// <summary>
        /// Encoded registration payload, decoded with DeserializeURIComponentPayload in
        /// OnInitializedAsync; if it does not decode to a RegisterRequest, the pre-fill steps are
        /// skipped.
        /// </summary>
        [Parameter]
        public string ToRegister { set; get; }
        [Parameter]
        public int StudentId { set; get; }
        #endregion

        #region On Initialized Async

        protected async override Task OnInitializedAsync()
        {

            // The school is fetched only when it is not already held, so a re-run of
            // initialization does not fetch it again.
            if (_school == null)
            {
                _school = await _schoolDataServices.GetSchool();
            }
            var registration = DeserializeURIComponentPayload<RegisterRequest>(ToRegister);
            // The pattern match also fails on a null result, so an absent or undecodable parameter
            // leaves the page empty except for the registration types.
            if (registration is RegisterRequest payload)
            {
                // Each distinct (student, term) pair in the payload gets one resolution entry
                // holding every section requested for that pair. Each name lookup is awaited before
                // the lines below run.
                if (payload.ToRegister != null)
                foreach (var group in payload.ToRegister
                    .GroupBy(e => new { e.StudentId, e.TermId }))
                    {
                        string studentFullName = await _userDataServices.GetUserFullNameById(GetLoggedInUser(), group.Key.StudentId);
                        // Same as the tuple (StudentId, TermId); it is the key shared with
                        // LoadCreditTransferResolutionData.
                        var reg = new ValueTuple<int, int>
                        {
                            Item1 = group.Key.StudentId,
                            Item2 = group.Key.TermId
                        };
                        // TryAdd keeps any entry already stored for this pair, so the name and
                        // course list from the first add win.
                        _creditTransferResolutionList.TryAdd(reg, new TransferCreditResolutionData
                        {
                            StudentName = studentFullName,
                            RegisteredCourses = group.Select(e => new TransferCourseToRegister
                            {
                                CourseSectionId = e.CourseSectionId,
                                CourseSectionName = e.CourseSectionName
                            }).ToList(),
                            CreditTransferResolutions = new List<CreditTransferResolutionModel>(),
                            TransferCredits = new List<ResolvedTransferCreditModel>()
                        });
                    }

                // The term filter, the section load and the student additions run in this order,
                // each awaited before the next starts.
                _termFilter.Value = payload.TermId;
                await LoadCourseSectionsAsync();
                await AddStudentsToTerm(payload.ToRegister);
                // Opens the save-or-discard step directly when the payload asks for it.
                if (payload.SaveExitRequested)
                {
                    _showSaveOrDiscard = true;
                }
            }

            // Registration types load once; a non-empty list is reused.
            if (_registrationTypes.Count == 0)
            {
                _registrationTypes = await _enumDataServices.GetSelectOptionsAsync(SelectOptionNames.RegistrationTypes);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the course list for one student and term, then creates the resolution entry or
        /// updates the existing one in place. Its transfer credit and resolution lists are left
        /// untouched on update.
        /// </summary>
        private void LoadCreditTransferResolutionData(int studentId, int termId, string studentFullName)
        {
            var regKey = new ValueTuple<int, int>
            {
                Item1 = studentId,
                Item2 = termId
            };

            // Keeps sections that are selected and belong to termId; with selected Ids {4, 9} and
            // termId 3, only sections 4 and 9 from term 3 remain, named "CourseCode SectionCode".
            var studentCourseSections = _courseSectionList.Where(f => _selectedTermCourseSections.Any(e => e.Id == f.Id && f.TermId == termId)).Select(g => new TransferCourseToRegister
            { 
                CourseSectionId= g.Id,
                CourseSectionName= $"{g.CourseCode} {g.SectionCode}",
            }).ToList();
            // Adds the sections already queued for this student and term, after the selected ones.
            studentCourseSections.AddRange(_studentsToRegisterList.Where(f => f.StudentId == studentId && f.TermId == termId).Select(g => new TransferCourseToRegister
            {
                CourseSectionId = g.CourseSectionId,
                CourseSectionName = g.CourseSectionName
            }).ToList());

            var regInfo = _creditTransferResolutionList.FirstOrDefault(f => f.Key.Equals(regKey));
            // A missing pair returns the default KeyValuePair, with key (0, 0) and a null Value,
            // which is how absence is detected here.
            if (regInfo.Equals(default(KeyValuePair<ValueTuple<int, int>, TransferCreditResolutionData>))) 
            {
                TransferCreditResolutionData tcrd = new()
                {
                    StudentName = studentFullName,
                    RegisteredCourses = studentCourseSections,
                    CreditTransferResolutions = new List<CreditTransferResolutionModel>(),
                    TransferCredits = new List<ResolvedTransferCreditModel>()
                };

                _creditTransferResolutionList.TryAdd(regKey, tcrd);
            }
            else
            {
                // The stored object is changed in place, so the map entry reflects the new name
                // and courses without re-adding it.
                regInfo.Value.StudentName = studentFullName;
                regInfo.Value.RegisteredCourses= studentCourseSections;
            }
        }

        #region Render Functions

        private async Task RenderCourseSectionListAsync()
        {
            // Keeps only sections that pass the campus predicate built for the current user.
            _termCourseSectionListFiltered = _courseSectionList.Where(await _userDataServices.GetCampusPredicate<TermCourseSectionModel>(CurrentWebAppUser.Id)).ToList();
        }

        /// <summary>
        /// Numbers each student list from 1 and returns the lists in the order group, planned,
        /// required, selected; that order decides which entry wins when a student appears in
        /// several lists.
        /// </summary>
        private List<Indexed> SetStudentFirstData()
        {
            List<Indexed> indexedlist = new()
            {
                _studentGroupStudentList,
                _plannedStudentList,
                _requiredStudentList,
                _selectedStudentList
            };

            indexedlist.ForEach(list =>
            {
                for (var i = 0; i < list.Count; i++)
                {
                    // Index is 1-based and restarts for each list, so a list of three gets 1, 2,
                    // 3.
                    list[i].Index = i + 1;
                }
            });

            return indexedlist;
        }

        #endregion
    }

    public partial class CourseRegistrationProcess
    {
        #region Private Variables

        private bool _showCourseSectionList;

        private bool _showStudentSelection;

        /// <summary>
        /// Controls whether the save-or-discard step is shown; set by the payload at load or by
        /// Continue, cleared by Cancel.
        /// </summary>
        private bool _showSaveOrDiscard;

        private List<SelectOptionModel> _registrationTypes = new();

        private string _selectedRegistrationType;

        /// <summary>
        /// Term used to fetch templates; set only by the term dropdown when its value is positive.
        /// </summary>
        private int _selectedTermId;

        private List<TermCourseSectionModel> _courseSectionList = new();

        private List<NamedCourseModel> NamedCourses = new();

        private List<TermCourseSectionModel> _termCourseSectionListFiltered = new();

        private List<CourseTemplateModel> _templatesList = new();

        private int _selectedTemplateId;

        private int _selectedStudentGroupId;

        private List<StudentGroupListModel> _studentGroupList = new();

        /// <summary>
        /// True only while at least one course section is selected.
        /// </summary>
        private bool _continueEnabled;

        /// <summary>
        /// Filled from the chosen student group for the first selected section's term.
        /// </summary>
        private Indexed _studentGroupStudentList = new();

        private Indexed _plannedStudentList = new();

        private Indexed _requiredStudentList = new();

        private Indexed _selectedStudentList = new();
        #endregion

        #region Event Handler
        private async Task HandleRegistrationTypeChange(object selectedValue)
        {
            if (selectedValue == null) return;
            _selectedRegistrationType = selectedValue.ToString();

            // Only "Term" and "Template" are handled; any other value shows an error alert and
            // changes nothing else.
            switch (_selectedRegistrationType)
            {
                case "Term":
                    _templatesList = new();
                    // Term registration clears templates and shows 15 grid rows per page.
                    _gridPageSize = 15;
                    break;

                case "Template":
                    _templatesList = await _academicDataServices.GetCourseTemplatesForParentSchoolAndTermAsync(_selectedTermId);
                    // The first template is preselected; with no templates the previous selection
                    // stays as it was.
                    if (_templatesList.Count > 0) _selectedTemplateId = _templatesList[0].Id;
                    break;

                default:
                    ShowAlert("Error: unknown registration type", ThemeConstants.Color.Error, ThemeConstants.Icon.Error);
                    break;
            }
        }

        private async Task HandleTermDropDownChange(int selectedValue)
        {
            // Zero or negative values, such as an unselected dropdown, are ignored.
            if (selectedValue <= 0) return;

            _selectedTermId = selectedValue;
            await LoadCourseSectionsAsync();
        }

        private async void HandleTemplateRegistrationClick()
        {
            // Runs without arguments; as an async void handler its errors are not returned to the
            // caller.
            await AddStudentsToTerm();
        }

        private void HandleCancelSelectMade()
        {
            _showSaveOrDiscard = false;
        }

        private async Task HandleContinueSelectMade()
        {
            // Each student is added on its own and awaited in turn, once even when found in several
            // lists. The flag below is set after those additions complete.
            foreach (var s in SetStudentFirstData().SelectMany(list => list).DistinctBy(e => e.StudentId).ToList())
            {
                // DistinctBy keeps the first entry, so a student in both planned and selected
                // lists is added once with the planned entry.
                await AddStudentsToTerm(new[] { s });
            }
            _showSaveOrDiscard = true;
            await InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Tab changes need no work; a completed task is returned.
        /// </summary>
        private Task HandleStudentTabChanged(int tabIndex) => Task.CompletedTask;

        private async void onStudentGroupSelected()
        {

            // Reads the term from the first selected section, so it relies on at least one section
            // being selected.
            _studentGroupStudentList = await _academicDataServices.GetStudentGroupStudentsForCourseSection(new StudentGroupStudentListRequestModel
            {
                StudentGroupId = _selectedStudentGroupId,
                TermId = _selectedTermCourseSections[0].TermId
            });

            // Re-renders after the group students arrive, since this async void method is not
            // awaited by its caller.
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task HandleStudentGroupDropDownChange(object selectedValue)
        {
            // The passed value is discarded; the group Id is read from _selectedStudentGroupId
            // instead.
            _ = selectedValue;
            // Selections from the previous group are dropped and shown empty before the new group
            // loads.
            _selectedStudentList.Clear();
            await InvokeAsync(() => StateHasChanged());
            // Starts the group load without awaiting it, so this handler returns before the
            // student list is replaced.
            onStudentGroupSelected();
        }

        private void SelectedCourseSectionsChanged(IEnumerable<TermCourseSectionModel> enumerable)
        {
            _selectedTermCourseSections = enumerable.ToList();
            // Continue is enabled only when the grid reports at least one selected section.
            _continueEnabled = _selectedTermCourseSections.Count > 0;
        }

        #endregion
    }
}
