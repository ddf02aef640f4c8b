/*
 * Shows one course section as a week-by-week calendar of lessons, meeting times and assignments.
 * On initialization, RefreshList fills four fields: the section itself, fetched over HTTP; its
 * assignments and lessons, from ITermCourseSectionsService; and a calendar built from the loaded
 * section. The render walks the calendar's weeks. For each week it picks matching meeting times by
 * week number, and lessons and assignments by start date. Until loading ends, every field holds a
 * new empty object, so the first render uses their default values.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor.Components;



namespace WelreVio.Sis.Academics.Components.Scheduling
{
    public class SchedulingCalendar : ComponentBase
    {
        
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        
        /// <summary>
        /// Creates the named client that is used to read the section record.
        /// </summary>
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        
        /// <summary>
        /// Supplies the assignment and lesson lists for the section.
        /// </summary>
        [Inject]
        private ITermCourseSectionsService _termCourseSectionService { get; set; }

        /// <summary>
        /// Each data field starts as a new, empty object so the markup has something to read before
        /// RefreshList completes.
        /// </summary>
        private List<TermCourseSectionAssignmentModel> _assignmentData { get; set; } = new List<TermCourseSectionAssignmentModel>();
        private List<TermCourseSectionLessonModel> _lessonData { get; set; } = new List<TermCourseSectionLessonModel>();
        private TermCourseSectionModel _termCourseSection { get; set; } = new TermCourseSectionModel();
        /// <summary>
        /// Built from _termCourseSection, so it only reflects the real section after that record
        /// has loaded.
        /// </summary>
        private CourseSectionCalendar _calendar { get; set; } = new CourseSectionCalendar();

        
        /// <summary>
        /// The section to show. It is read only in RefreshList, which runs once on initialization.
        /// </summary>
        [Parameter]
        public int CourseSectionId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        /// <summary>
        /// The order of steps matters. The section is fetched first because BuildCalendar is called
        /// on it at the end. The two service calls in between run one after the other, not in
        /// parallel. The HTTP client is disposed when the using block ends.
        /// </summary>
        private async Task RefreshList()
        {
            using (var client = _httpClientFactory.CreateClient("AcademicsAPI"))
            {
                // Requests a path relative to the named client's base address, for example
                // TermCourseSections/42 when CourseSectionId is 42, and deserializes the JSON
                // body. A non-success status code throws an exception.
                _termCourseSection = await client.GetFromJsonAsync<TermCourseSectionModel>($"TermCourseSections/{CourseSectionId}");

                _assignmentData = await _termCourseSectionService.GetAssignmentsBySectionIdAsync(CourseSectionId);
                _lessonData = await _termCourseSectionService.GetLessonsBySectionIdAsync(CourseSectionId);

                // Waits for the section record loaded above; the returned calendar provides the
                // weeks, the first-week date, the meeting times and the total time used below.
                _calendar = await _termCourseSection.BuildCalendar();
            }
        }



        /// <summary>
        /// Renders two summary lines first: the course and first-week start dates, then the total
        /// scheduled time. After that it renders one card per calendar week.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddContent(1, _loc["COURSE_STARTS"]);
            __builder.AddContent(2, ": ");
            __builder.AddContent(3, _termCourseSection.StartDate.ToShortDateString());
            __builder.AddContent(4, "  ");
            __builder.AddContent(5, _loc["FIRST_WEEK"]);
            __builder.AddContent(6, ": ");
            __builder.AddContent(7, _calendar.FirstWeekStart.ToShortDateString());
            __builder.CloseElement();
            __builder.AddMarkupContent(8, "\n");
            __builder.OpenElement(9, "div");
            __builder.AddContent(10, _loc["TOTAL_SCHEDULED_TIME"]);
            __builder.AddContent(11, ": ");
            // The calendar splits its total scheduled time into an hours part and a minutes part,
            // which are shown side by side with localized units.
            __builder.AddContent(12, _calendar.GetHours());
            __builder.AddContent(13, " ");
            __builder.AddContent(14, _loc["HOURS"]);
            __builder.AddContent(15, " ");
            __builder.AddContent(16, _calendar.GetMinutes());
            __builder.AddContent(17, " ");
            __builder.AddContent(18, _loc["MINUTES"]);
            __builder.CloseElement();

            // Each card has a header with the week number and date range, then a body containing
            // two lists. The first list holds the week's lessons and meetings together; the second
            // holds its assignments.
            foreach (var week in _calendar.Weeks)
            {
                __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(19);
                __builder.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(21);
                    __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(23, _loc["WEEK"]);
                        __builder3.AddContent(24, " ");
                        __builder3.AddContent(25, week.WeekNumber);
                        __builder3.AddContent(26, ":  ");
                        __builder3.AddContent(27, week.StartDate.ToShortDateString());
                        __builder3.AddContent(28, " ");
                        __builder3.AddContent(29, _loc["TO"]);
                        __builder3.AddContent(30, " ");
                        __builder3.AddContent(31, week.EndDate.ToShortDateString());
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(32, "\n        ");
                    __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(33);
                    __builder2.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddMarkupContent(35, "<div>Lessons</div>\n            ");
                        __builder3.OpenElement(36, "div");
                        __builder3.OpenElement(37, "ul");
                        // Weeks run from StartDate up to but not including EndDate, so an item on
                        // EndDate goes into the next week. Any lesson with no StartDate is
                        // skipped here.
                        foreach (var lesson in _lessonData.Where(w => w.StartDate.HasValue && w.StartDate.Value >= week.StartDate && w.StartDate.Value < week.EndDate))
                        {
                            __builder3.OpenElement(38, "li");
                            __builder3.AddContent(39, lesson.Name);
                            __builder3.CloseElement();
                        }
                        // Meeting times are matched by week number, not by date as lessons and
                        // assignments are.
                        foreach (var meeting in _calendar.MeetingTimes.Where(w => w.WeekNumber == week.WeekNumber))
                        {
                            __builder3.OpenElement(40, "li");
                            __builder3.OpenElement(41, "span");
                            // The meeting's day name is used as a resource key, so each day needs
                            // an entry in the shared resources.
                            __builder3.AddContent(42, _loc[meeting.DayName]);
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(43, "\n                            ");
                            __builder3.OpenElement(44, "span");
                            __builder3.AddContent(45, " - ");
                            __builder3.AddContent(46, meeting.StartTimeDisplay);
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(47, "\n                            ");
                            __builder3.OpenElement(48, "span");
                            __builder3.AddContent(49, "(");
                            // Adds the TimeSpan's Hours and Minutes components to give a total in
                            // minutes. For example, 1 hour 30 minutes gives 30 + 1 * 60 = 90.
                            // Seconds are not counted.
                            __builder3.AddContent(50, meeting.MeetingLength.Minutes + (meeting.MeetingLength.Hours * 60));
                            __builder3.AddContent(51, " ");
                            __builder3.AddContent(52, _loc["MINUTES"]);
                            __builder3.AddContent(53, ")");
                            __builder3.CloseElement();
                            __builder3.CloseElement();
                        }
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(54, "\n            ");
                        __builder3.AddMarkupContent(55, "<div>Assignments</div>\n            ");
                        __builder3.OpenElement(56, "div");
                        __builder3.OpenElement(57, "ul");
                        // Assignments use the same half-open week range on SubmissionStartDate. A
                        // null start date is skipped, as in the grid.
                        foreach (var ass in _assignmentData.Where(w => w.SubmissionStartDate.HasValue && w.SubmissionStartDate.Value >= week.StartDate && w.SubmissionStartDate.Value < week.EndDate))
                        {
                            __builder3.OpenElement(58, "li");
                            __builder3.AddContent(59, ass.Name);
                            __builder3.AddContent(60, "  (");
                            // Each assignment line shows the assignment name followed by its
                            // submission type name in parentheses.
                            __builder3.AddContent(61, ass.SubmissionTypeName);
                            __builder3.AddContent(62, ")");
                            __builder3.CloseElement();
                        }
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
        }
    }
}
