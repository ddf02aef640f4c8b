/*
 * Loads the roster and course section named by the route id, lets the user enter mid-term and
 * final grades on two Telerik grids, and saves or approves them through the "AcademicsAPI"
 * HttpClient. RefreshStudents fills _data and _gradeScales on init. The change handlers then edit
 * rows of _data in place and turn numeric scores into letter codes through each row's grade scale.
 * The save handlers turn all of _data into one PostGradesModel and PUT it, leaving for the grades
 * list on a 200 OK. The apply handlers POST an approve or deny, then copy fresh values from a new
 * roster fetch into the rows that were pending.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Grades
{
    [Route("/academics/grades/{id:int}")]
    public partial class GradingStudentList
    {
        /// <summary>
        /// Bound from the {id:int} route segment; it is the term course section id in every API
        /// path and in both posted models.
        /// </summary>
        [Parameter] public int id { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;

        /// <summary>
        /// Starts false and is set to true only after RefreshStudents has loaded the roster and
        /// section.
        /// </summary>
        private bool _pageable { get; set; }
        /// <summary>
        /// The default of 30 is one of the choices offered by _gridPageSizes.
        /// </summary>
        private int _pageSize { get; set; } = 30;
        private string courseLink { get; set; } = default!;
        private TermCourseSectionModel _courseSection { get; set; } = new TermCourseSectionModel();
        private StudentRosterModel[] _data = Array.Empty<StudentRosterModel>();
        private int editCommentStudentId { get; set; }
        private string editCommentValue { get; set; } = string.Empty;
        private int viewChangesStudentId { get; set; }
        private int viewMidChangesStudentId { get; set; }
        private IEnumerable<StudentRosterModel> _selectedItems { get; set; } = Enumerable.Empty<StudentRosterModel>();
        private TelerikGrid<StudentRosterModel> gradingStudentGrid { get; set; } = default!;
        private TelerikGrid<StudentRosterModel> midTermGradingStudentGrid { get; set; } = default!;
        private GridStudentToolsComponent<StudentRosterModel> gradesGridSettings { get; set; } = default!;
        /// <summary>
        /// Keyed by GradeScaleId; filled only in RefreshStudents and read by all four grade change
        /// handlers.
        /// </summary>
        private Dictionary<int, GradeScaleEditModel> _gradeScales { get; set; } = new();
        public int gridTotalRows { get; set; }

        /// <summary>
        /// Set to true while SaveHandler or SaveMidTermHandler waits on its PUT, and set back once
        /// the response has been handled, on both the success and the error path.
        /// </summary>
        private bool saving { get; set; }

        /// <summary>
        /// Expression-bodied, so each read builds a new list.
        /// </summary>
        private List<int?> _gridPageSizes => new() { 15, 30, 50, 100 };

        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        [Inject] private IGradeScalesService _gradeScaleService { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;

        /// <summary>
        /// Until this load finishes, the first render sees an empty _data and a blank course
        /// section.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshStudents();
        }

        public async Task RefreshStudents()
        {
            var _httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            var data = await _httpClient.GetFromJsonAsync<StudentRosterModel[]>($"TermCourseSections/{id}/Students");
            _courseSection = await _httpClient.GetFromJsonAsync<TermCourseSectionModel>($"TermCourseSections/{id}");
            // The section is fetched second, so the section and the roster both come from one call
            // to this method.
            _pageable = true;
            // One grade scale is fetched per distinct GradeScaleId. The letter-grade combo boxes
            // and the change handlers index _gradeScales by each row's id, so every id in _data
            // needs an entry before those run: the rows are shown only once their scales are in.
            foreach (var sched in data.Select(s => s.GradeScaleId).Distinct())
            {
                _gradeScales.Add(sched, await _gradeScaleService.GetAsync(sched));
            }
            _data = data;
        }

        /// <summary>
        /// Sends the mid-term letter grade, numeric grade and comment of every row in _data in one
        /// PUT, whether or not that row was edited. Only a 200 OK counts as success; any other
        /// status, 204 included, shows the response body as the error detail and stays on the page
        /// with the edits still in _data.
        /// </summary>
        async Task SaveMidTermHandler()
        {
            saving = true;

            var _httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            var data = BuildMidTermGradesModel();
            var result = await _httpClient.PutAsJsonAsync($"TermCourseSections/{id}/MidTermGrades", data);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // forceLoad and replace are both false, so this is a client-side navigation that
                // adds a history entry.
                _navigationManager.NavigateTo($"academics/grades", false, false);
            }
            else
            {
                var content = await result.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["POST_FAILED"], content);
            }

            saving = false;
        }

        /// <summary>
        /// Same flow as SaveMidTermHandler, but it posts the final grades built by
        /// BuildFinalGradesModel to the FinalGrades endpoint.
        /// </summary>
        async Task SaveHandler()
        {
            saving = true;

            var _httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            var data = BuildFinalGradesModel();
            var result = await _httpClient.PutAsJsonAsync($"TermCourseSections/{id}/FinalGrades", data);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                _navigationManager.NavigateTo($"academics/grades", false, false);
            }
            else
            {
                var content = await result.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["POST_FAILED"], content);
            }

            saving = false;
        }

        /// <summary>
        /// Toggles the expanded detail row for one student on the mid-term grid; a second click on
        /// the same student collapses it again.
        /// </summary>
        private async Task HandleAddMidTermCommentClick(int studentId)
        {
            // The null-forgiving operator assumes studentId is present in _data.
            var currItem = _data.FirstOrDefault(w => w.StudentId == studentId)!;
            // GetState returns a state object; changes to ExpandedItems take effect only once it
            // is passed back through SetStateAsync.
            var State = midTermGradingStudentGrid.GetState();
            if (State.ExpandedItems.Any(x => x.StudentId == currItem.StudentId))
                State.ExpandedItems.Remove(currItem);
            else
                State.ExpandedItems.Add(currItem);

            await midTermGradingStudentGrid!.SetStateAsync(State);
        }

        /// <summary>
        /// Same toggle as HandleAddMidTermCommentClick, applied to the final grades grid.
        /// </summary>
        private async Task HandleAddCommentClick(int studentId)
        {
            var currItem = _data.FirstOrDefault(w => w.StudentId == studentId)!;
            var State = gradingStudentGrid.GetState();
            if (State.ExpandedItems.Any(x => x.StudentId == currItem.StudentId))
                State.ExpandedItems.Remove(currItem);
            else
                State.ExpandedItems.Add(currItem);

            await gradingStudentGrid!.SetStateAsync(State);
        }

        /// <summary>
        /// Maps each row to a StudentGradeMessage using the MidTerm fields, with
        /// MidTermGradeComments as the comment text.
        /// </summary>
        private PostGradesModel BuildMidTermGradesModel()
        {
            PostGradesModel model = new PostGradesModel();
            model.TermCourseSectionId = id;
            foreach (var item in _data)
            {
                model.StudentGradeMessages.Add(new StudentGradeMessage()
                {
                    StudentId = item.StudentId,
                    LetterGrade = item.MidTermLetterGrade,
                    NumericGrade = item.MidTermNumericGrade,
                    Comments = item.MidTermGradeComments
                });
            }
            return model;
        }

        /// <summary>
        /// Maps each row using the final fields; the comment comes from Comment rather than
        /// MidTermGradeComments.
        /// </summary>
        private PostGradesModel BuildFinalGradesModel()
        {
            PostGradesModel model = new PostGradesModel();
            model.TermCourseSectionId = id;
            foreach (var item in _data)
            {
                model.StudentGradeMessages.Add(new StudentGradeMessage()
                {
                    StudentId = item.StudentId,
                    LetterGrade = item.LetterGrade,
                    NumericGrade = item.NumericGrade,
                    Comments = item.Comment
                });
            }
            return model;
        }

        private void ClearHandler()
        {
            _navigationManager.NavigateTo($"academics/grades", false, false);
        }

        /// <summary>
        /// Finds the row in _data by StudentId, so the edit lands on the page's own row even if
        /// gradeItem is a different instance.
        /// </summary>
        private void HandleMidTermLetterGradeChanged(StudentRosterModel gradeItem, string grade)
        {
            var currentItem = _data.FirstOrDefault(w => w.StudentId == gradeItem.StudentId);

            if (currentItem == null)
            {
                return;
            }

            currentItem.MidTermLetterGrade = grade;

            // The scale lookup matches on Code equal to grade, so a hit writes back the same text.
            // A grade that is not in the scale stays as entered, and an empty grade clears the
            // field.
            if (_gradeScales[currentItem.GradeScaleId] != null && !string.IsNullOrEmpty(grade))
            {
                var data = _gradeScales[currentItem.GradeScaleId].LetterGrades.FirstOrDefault(w => w.Code == grade);
                if (data != null)
                {
                    currentItem.MidTermLetterGrade = data.Code;
                }
            }
        }

        private void HandleFinalLetterGradeChanged(StudentRosterModel gradeItem, string grade)
        {
            var currentItem = _data.FirstOrDefault(w => w.StudentId == gradeItem.StudentId);

            if (currentItem == null)
            {
                return;
            }

            currentItem.LetterGrade = grade;

            if (_gradeScales[currentItem.GradeScaleId] != null && !string.IsNullOrEmpty(grade))
            {
                var data = _gradeScales[currentItem.GradeScaleId].LetterGrades.FirstOrDefault(w => w.Code == grade);
                if (data != null)
                {
                    currentItem.LetterGrade = data.Code;
                }
            }
        }

        /// <summary>
        /// Stores the score, then sets LetterGrade from the matching scale band. If no band
        /// contains the score, or the score is cleared, the previous LetterGrade is kept.
        /// </summary>
        private void HandleNumericFinalGradeChanged(StudentRosterModel gradeItem, decimal? numericGrade)
        {
            var currentItem = _data.FirstOrDefault(w => w.StudentId == gradeItem.StudentId);
            currentItem.NumericGrade = numericGrade;

            if (_gradeScales[currentItem.GradeScaleId] != null && numericGrade.HasValue)
            {
                // Bands are tried from highest GradePoints down, and both bounds are inclusive.
                // For example, with bands B 80–89.5 and A 89.5–100, a score of 89.5 falls in both,
                // and A wins because it has more grade points.
                var data = _gradeScales[currentItem.GradeScaleId].LetterGrades.OrderByDescending(o => o.GradePoints)
                 .FirstOrDefault(w => w.LowScore <= numericGrade.Value && w.HighScore >= numericGrade.Value);
                if (data != null)
                {
                    currentItem.LetterGrade = data.Code;
                }
            }
        }

        /// <summary>
        /// Mid-term counterpart of HandleNumericFinalGradeChanged: it writes MidTermNumericGrade
        /// and, on a band match, MidTermLetterGrade.
        /// </summary>
        private void HandleNumericMidTermGradeChanged(StudentRosterModel gradeItem, decimal? numericGrade)
        {
            var currentItem = _data.FirstOrDefault(w => w.StudentId == gradeItem.StudentId);
            currentItem.MidTermNumericGrade = numericGrade;

            if (_gradeScales[currentItem.GradeScaleId] != null && numericGrade.HasValue)
            {
                var data = _gradeScales[currentItem.GradeScaleId].LetterGrades.OrderByDescending(o=>o.GradePoints)
                 .FirstOrDefault(w => w.LowScore <= numericGrade.Value && w.HighScore >= numericGrade.Value);
                if (data != null)
                {
                    currentItem.MidTermLetterGrade = data.Code;
                }
            }
        }

        /// <summary>
        /// Approves or denies the pending changes of every student at once. With isApproved=false
        /// and isFinal=false, for example, it posts allStudents=true and isApproved=false to
        /// TermCourseSections/{id}/MidTermGrades/PostChanges and reports "All grade changes
        /// denied".
        /// </summary>
        private async Task HandleApplyAllChanges(bool isApproved, bool isFinal)
        {
            string type = "FinalGrades";
            if (!isFinal)
            {
                type = "MidTermGrades";
            }
            var _httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

            var data = new { courseSectionId = id, allStudents = true, isApproved = isApproved};
            var response = await _httpClient.PostAsJsonAsync($"TermCourseSections/{id}/{type}/PostChanges", data);
            // Success needs both a 200 OK and a body that is exactly the text true. A 200 with any
            // other body takes the error branch.
            var SuccessfulResponse = response.StatusCode == HttpStatusCode.OK;
            if(SuccessfulResponse)
                SuccessfulResponse = ( await response.Content.ReadAsStringAsync()) == "true" ? true : false;
            if (SuccessfulResponse)
            {
                var message = "All grade changes applied";
                if (!isApproved)
                    message = "All grade changes denied";
                notifier.ShowSuccess(_loc[message]);
                var dataArray = await _httpClient.GetFromJsonAsync<StudentRosterModel[]>($"TermCourseSections/{id}/Students");
                // Only rows that were pending locally before the call are refreshed from the new
                // roster; other rows keep their on-screen values.
                var studata = _data.Where(x => x.IsPendingReview);
                if(!isFinal)
                    studata = _data.Where(x => x.IsPendingMidReview);
                foreach (StudentRosterModel studentData in studata)
                {
                    StudentRosterModel currData = dataArray.First(x => x.StudentId == studentData.StudentId);
                    studentData.Status = currData.Status;
                    studentData.StatusName = currData.StatusName;
                    // The final branch copies the pending flag, letter grade and numeric grade but
                    // not Comment. The mid-term branch also copies MidTermGradeComments.
                    if (isFinal)
                    {
                        studentData.IsPendingReview = currData.IsPendingReview;
                        studentData.LetterGrade = currData.LetterGrade;
                        studentData.NumericGrade = currData.NumericGrade;
                    }
                    else
                    {
                        studentData.IsPendingMidReview = currData.IsPendingMidReview;
                        studentData.MidTermLetterGrade = currData.MidTermLetterGrade;
                        studentData.MidTermNumericGrade = currData.MidTermNumericGrade;
                        studentData.MidTermGradeComments = currData.MidTermGradeComments;
                    }
                }
            }
            else
            {
                var responseString = await response.Content.ReadAsStringAsync();
                // A bare false body carries no detail, so it is replaced with a localized generic
                // error.
                if(responseString == "false")
                    responseString = _loc["UNEXPECTED_ERROR_PLEASE_TRY_AGAIN_LATER"];

                var message = "Grade changes failed to be applied";
                if (!isApproved)
                    message = "Grade change cancellations failed to be applied";
                notifier.ShowError(_loc[message], responseString);
            }
        }

        /// <summary>
        /// Approves or denies one student's pending change by posting to the
        /// PostChanges/{studentId} endpoint, with allStudents set to false.
        /// </summary>
        private async Task HandleApplyGradeChange(int studentId, bool isApproved, bool isFinal)
        {
            string type = "FinalGrades";
            if (!isFinal)
            {
                type = "MidTermGrades";
            }
            var _httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

            var data = new { courseSectionId = id, allStudents = false, isApproved = isApproved, studentId = studentId };
            var response = await _httpClient.PostAsJsonAsync($"TermCourseSections/{id}/{type}/PostChanges/{studentId}", data);
            // Unlike HandleApplyAllChanges, a 200 OK alone counts as success here; the body is not
            // checked.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var message = "Grade change applied for student";
                if (!isApproved)
                    message = "Grade change cancelled for student";
                notifier.ShowSuccess(_loc[message]);
                var dataArray = await _httpClient.GetFromJsonAsync<StudentRosterModel[]>($"TermCourseSections/{id}/Students");
                // At most the one matching row is refreshed, and only if it was pending for the
                // chosen grade type.
                var studata = _data.Where(x => x.IsPendingReview && x.StudentId == studentId);
                if (!isFinal)
                    studata = _data.Where(x => x.IsPendingMidReview && x.StudentId == studentId);
                foreach (StudentRosterModel studentData in studata)
                {
                    StudentRosterModel currData = dataArray.First(x => x.StudentId == studentData.StudentId);
                    studentData.Status = currData.Status;
                    studentData.StatusName = currData.StatusName;
                    if (isFinal)
                    {
                        studentData.IsPendingReview = currData.IsPendingReview;
                        studentData.LetterGrade = currData.LetterGrade;
                        studentData.NumericGrade = currData.NumericGrade;
                    }
                    else
                    {
                        studentData.IsPendingMidReview = currData.IsPendingMidReview;
                        studentData.MidTermLetterGrade = currData.MidTermLetterGrade;
                        studentData.MidTermNumericGrade = currData.MidTermNumericGrade;
                        studentData.MidTermGradeComments = currData.MidTermGradeComments;
                    }
                }
            }
            else
            {
                var responseString = await response.Content.ReadAsStringAsync();
                // The error branch mirrors HandleApplyAllChanges: a bare false body is replaced
                // with the generic message, and any other body is shown as the detail.
                if (responseString == "false")
                    responseString = _loc["UNEXPECTED_ERROR_PLEASE_TRY_AGAIN_LATER"];

                var message = "Grade change for student failed to be applied";
                if (!isApproved)
                    message = "Grade change cancellation for student failed to be applied";
                notifier.ShowError(_loc[message], responseString);
            }
        }


    }
}
