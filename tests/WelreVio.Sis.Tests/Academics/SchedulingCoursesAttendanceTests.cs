/*
 * Exercises the academics scheduling, course, program-course and attendance pages with bUnit
 * against a fake API. Each test registers canned JSON for exact API paths with Api.Respond,
 * renders a page, and waits with WaitForAssertion until the asynchronous loads reach the markup.
 * It then checks either the markup or the requests captured by Sent, which are grouped by HTTP
 * method and carry a Path and a JSON Body. The constructor registers the constant-list services
 * the editors need and delays every API answer; one test turns that delay off. RenderAttendance
 * and RenderSection set up shared replies for section 7, and several tests build on them.
 */
using System.Net.Http;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.Academics.Components.Attendance;
using WelreVio.Sis.Academics.Components.Books;
using WelreVio.Sis.Academics.Components.Courses;
using WelreVio.Sis.Academics.Components.Programs;
using WelreVio.Sis.Academics.Components.Scheduling;
using WelreVio.Sis.Academics.Components.SchedulingTemplates;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>Scheduling, course details, program courses and attendance pages over the fake API.</summary>
public class SchedulingCoursesAttendanceTests : AcademicsTestContext
{
    /// <summary>
    /// Base path of the term course section endpoints. Replies and sent requests are matched
    /// against exact paths built from it, such as $"{Sections}/7" or
    /// $"{Sections}/7/SpecificMeetingTimes/11/Attendance", so a changed query string or casing
    /// stops a reply from matching.
    /// </summary>
    private const string Sections = "/api/AcademicsAPI/TermCourseSections";

    public SchedulingCoursesAttendanceTests()
    {
        // The constant lists the scheduling editors read, as Program.cs registers them.
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
        // As in the browser, an API call always lets the page render before its answer arrives.
        Api.AnswersLater = true;
    }

    [Fact]
    public void Section_calendar_places_weekly_meetings_in_their_weeks_and_totals_their_time()
    {
        // Monday 5 to Friday 16 January, meeting Monday and Wednesday 9:00-10:30: four meetings.
        Api.Respond($"{Sections}/7", new
        {
            id = 7,
            startDate = "2026-01-05T00:00:00",
            endDate = "2026-01-16T00:00:00",
            meetingTimes = new[] { new { onMonday = true, onWednesday = true, startTime = "2026-01-05T09:00:00", endTime = "2026-01-05T10:30:00" } }
        });

        // The calendar loads its section from $"{Sections}/7", the path answered above, using the
        // CourseSectionId parameter.
        var cut = Render<SchedulingCalendar>(p => p.Add(x => x.CourseSectionId, 7));

        // The dates span two weeks (5–11 and 12–16 January), so two cards are expected once the
        // delayed answer arrives.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".k-card").Count));
        // Four meetings of 1.5 hours each total 6 hours and 0 minutes.
        Assert.Contains("TOTAL_SCHEDULED_TIME: 6 HOURS 0 MINUTES", cut.Markup);
        // The second card lists Monday 12 and Wednesday 14 January, one list item each.
        Assert.Equal(2, cut.FindAll(".k-card")[1].QuerySelectorAll("li").Length);
    }

    [Fact]
    public void Status_changes_list_shows_its_grid_when_the_changes_arrive_at_once()
    {
        // This test alone lets the fake API answer at once, so the page gets its data while it is
        // still starting up.
        Api.AnswersLater = false;

        var cut = Render<SchedulingStatusChanges>();

        // CHANGE_DATE is the raw label key that appears in the markup once the grid is shown.
        cut.WaitForAssertion(() => Assert.Contains("CHANGE_DATE", cut.Markup));
        Assert.Contains(Sent(HttpMethod.Get), r => r.Path == $"{Sections}/StatusChanges");
    }

    [Fact]
    public void A_pattern_added_after_editing_a_monthly_one_starts_with_no_day_chosen()
    {
        // Template 3 holds one pattern with onMonday set. Opening it puts MONDAY into the
        // frequency dropdown, which is the state the new pattern must not inherit.
        Api.Respond("/api/AcademicsAPI/ScheduleTemplates/3", new
        {
            id = 3, code = "MT", name = "Monthly",
            scheduleTemplatePatterns = new[] { new { id = 1, name = "First Monday", patternType = 2, frequencyType = 1, onMonday = true } }
        });
        var cut = RenderPage<SchedulingTemplateDetails>(p => p.Add(x => x.id, 3));
        cut.WaitForAssertion(() => Assert.Contains("First Monday", cut.Markup));
        // Clicking the pattern name opens it for editing and fills the editor's dropdowns from it.
        cut.Find("#patternname").Click();
        Assert.Equal("MONDAY", cut.Find(".freq-type-dropdown option[selected]").TextContent);

        cut.FindAll("button").First(b => b.TextContent.Contains("ADDNEW")).Click();

        // The value "-1" on the selected option is what the test takes as no day chosen, so the
        // new pattern does not carry over the edited pattern's Monday.
        Assert.Equal("-1", cut.Find(".freq-type-dropdown option[selected]").GetAttribute("value"));
    }

    [Fact]
    public void Course_details_show_the_course_and_save_it_with_its_fees()
    {
        Api.Respond("/api/AcademicsAPI/Courses/4", new { id = 4, code = "MATH101", name = "Algebra", description = "Numbers", isActive = true });
        // The course's fees come from a separate TransactionTypes endpoint. The save is expected
        // to post them back there rather than inside the course body.
        Api.Respond("/api/AcademicsAPI/Courses/4/TransactionTypes", new[] { new { id = 1, transactionTypeId = 3, transactionTypeName = "Lab fee", amount = 50m } });

        var cut = RenderPage<CourseDetails>(p => p.Add(x => x.id, 4));
        cut.WaitForAssertion(() => Assert.Contains("MATH101", cut.Markup));

        cut.Find("form").Submit();

        // WaitForAssertion retries until the fee POST has been sent, because the save runs
        // asynchronously after the submit.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/AcademicsAPI/Courses/4/TransactionTypes"));
        // The course itself is saved with a PUT to the collection path, and its body carries the
        // loaded code.
        Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/AcademicsAPI/Courses" && r.Body!.Contains("\"code\":\"MATH101\""));
        // Single also proves that exactly one POST went to a TransactionTypes path.
        Assert.Contains("\"transactionTypeId\":3", Sent(HttpMethod.Post).Single(r => r.Path.EndsWith("/TransactionTypes")).Body);
    }

    [Fact]
    public void Program_courses_are_listed_under_their_categories()
    {
        Api.Respond("/api/AcademicsAPI/Programs/5", new { id = 5, name = "Nursing" });
        // The courses arrive as flat rows, each naming its category. The page is expected to group
        // them into one collapsible block per category.
        Api.Respond("/api/AcademicsAPI/Programs/5/catalogs/2/courses", new[]
        {
            new { catalogProgramCategoryId = 1, catalogProgramCategoryTypeId = 1, categoryName = "Core", courseId = 10, courseCode = "NUR101", courseName = "Basics", isRequired = true },
            new { catalogProgramCategoryId = 2, catalogProgramCategoryTypeId = 5, categoryName = "Electives", courseId = 11, courseCode = "ART100", courseName = "Drawing", isRequired = false }
        });

        // The three route parameters are used to build the request path above (programs 5,
        // catalogs 2) and the course links checked below.
        var cut = RenderPage<ProgramCourses>(p => p.Add(x => x.InstitutionId, 1).Add(x => x.CatalogId, 2).Add(x => x.ProgramId, 5));

        cut.WaitForAssertion(() =>
        {
            Assert.Equal(2, cut.FindAll("details").Count);
            Assert.Contains("Nursing", cut.Markup);
        });
        // The blocks keep the order of the rows in the reply: Core first, then Electives.
        Assert.Contains("NUR101", cut.FindAll("details")[0].TextContent);
        Assert.Contains("ART100", cut.FindAll("details")[1].TextContent);
        // The link is built from InstitutionId 1 and courseId 10 of the first row.
        Assert.Equal("/settings/config/1/academics/courses/10", cut.Find("details a").GetAttribute("href"));
    }

    [Fact]
    public void Attendance_lists_the_term_sections_that_have_students()
    {
        // The page reads the term from the query string. Termid=3 therefore reaches the request
        // path answered just below, together with the faculty filter.
        Open("/academics/attendance?termid=3");
        Api.Respond($"{Sections}?filterByFacultyId=true&termId=3", new[]
        {
            new { id = 1, courseCode = "MATH101", sectionCode = "A", studentCount = 12 },
            new { id = 2, courseCode = "BIO200", sectionCode = "B", studentCount = 0 }
        });

        var cut = RenderPage<AttendanceCourseList>();

        cut.WaitForAssertion(() => Assert.Contains("MATH101", cut.Markup));
        // BIO200 has a studentCount of 0, so it is left off the list.
        Assert.DoesNotContain("BIO200", cut.Markup);
    }

    /// <summary>
    /// Section 7 has one meeting, id 11, on 9 March with 2 units, and three students. Ada is
    /// active. Bob was withdrawn on 9 March, the class day itself. Cy was dropped on 10 March,
    /// after the class day. The attendance tests below depend on these dates.
    /// </summary>
    private IRenderedComponent<AttendanceStudentListNew> RenderAttendance()
    {
        Api.Respond($"{Sections}/7?IsSimpleVersion=true", new { id = 7, termName = "Spring", courseCode = "MATH101", sectionCode = "A" });
        Api.Respond($"{Sections}/7/SpecificMeetingTimes", new[]
        {
            new { id = 11, date = "2026-03-09T00:00:00", startTime = "2026-03-09T09:00:00", endTime = "2026-03-09T10:00:00", nbOfStudents = 2, meetingTypeName = "Lecture" }
        });
        Api.Respond($"{Sections}/7/SpecificMeetingTimes/11/Attendance", new object[]
        {
            new { id = 11, date = "2026-03-09", studentId = 100, fullName = "Ada Lovelace", status = "A", statusName = "Active", unitsTotal = 2m },
            new { id = 11, date = "2026-03-09", studentId = 101, fullName = "Bob Dropped", status = "IW", statusName = "Withdrawn", statusDate = "2026-03-09T00:00:00+00:00", unitsTotal = 2m },
            new { id = 11, date = "2026-03-09", studentId = 102, fullName = "Cy Later", status = "ID", statusName = "Dropped", statusDate = "2026-03-10T00:00:00+00:00", unitsTotal = 2m }
        });

        return RenderPage<AttendanceStudentListNew>(p => p.Add(x => x.id, 7));
    }

    [Fact]
    public void Attendance_of_a_section_lists_its_students_at_the_first_meeting()
    {
        var cut = RenderAttendance();

        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
        // The meeting type of meeting 11, the only and so the first meeting, is shown with its
        // students.
        Assert.Contains("Lecture", cut.Markup);
    }

    [Fact]
    public void Attendance_leaves_out_students_dropped_on_or_before_the_class_day()
    {
        var cut = RenderAttendance();

        cut.WaitForAssertion(() => Assert.Contains("Cy Later", cut.Markup));
        // Bob's status date equals the class day, so he is excluded. Cy's date is a day later, so
        // Cy stays listed.
        Assert.DoesNotContain("Bob Dropped", cut.Markup);
    }

    [Fact]
    public void Attendance_cancelled_and_saved_again_leaves_out_students_dropped_on_the_class_day()
    {
        var cut = RenderAttendance();
        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));

        // The sequence is open the editor, cancel, open it again, then save. It checks that
        // cancelling does not bring back the students that were left out.
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_EDIT_ATTENDANCE")).Click();
        cut.FindAll("button").First(b => b.TextContent.Trim() == "CANCEL").Click();
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_EDIT_ATTENDANCE")).Click();
        cut.FindAll("button").First(b => b.TextContent.Trim() == "SAVE").Click();

        // Exactly one POST is expected from the save.
        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        // Bob must still be missing from the posted attendance after the cancel and reopen.
        Assert.DoesNotContain("\"studentId\":101", Sent(HttpMethod.Post)[0].Body);
    }

    [Fact]
    public void Saving_attendance_posts_every_student_as_fully_attended_when_nothing_was_recorded()
    {
        var cut = RenderAttendance();
        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));

        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_EDIT_ATTENDANCE")).Click();
        cut.FindAll("button").First(b => b.TextContent.Trim() == "SAVE").Click();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var (path, body) = Sent(HttpMethod.Post)[0];
        // Attendance is posted to the same meeting path it was read from.
        Assert.Equal($"{Sections}/7/SpecificMeetingTimes/11/Attendance", path);
        Assert.Contains("\"studentId\":100", body);
        // With nothing recorded, each student is posted with unitsAttended equal to unitsTotal,
        // here 2.
        Assert.Contains("\"unitsAttended\":2", body);
    }

    [Fact]
    public void A_students_attendance_edited_in_the_popup_is_saved_with_its_absent_units()
    {
        var cut = RenderAttendance();
        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_EDIT_ATTENDANCE")).Click();

        // The first edit button belongs to the first listed student, Ada.
        cut.FindAll(".day-edit-button")[0].Click();
        cut.FindAll("label.k-radio-item").First(l => l.TextContent.Contains("ABSENT")).QuerySelector("input")!.Change(true);
        cut.FindAll("button").First(b => b.TextContent.Trim() == "UPDATE").Click();
        cut.FindAll("button").First(b => b.TextContent.Trim() == "SAVE").Click();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var body = Sent(HttpMethod.Post)[0].Body!;
        // The body is cut from Ada's studentId up to the next closing brace, so the checks only
        // see her record. This relies on her record having no nested object before its own brace.
        var ada = body[body.IndexOf("\"studentId\":100")..];
        Assert.Contains("\"unitsAttended\":0", ada[..ada.IndexOf('}')]);
        // Marking her absent moves all 2 of her units from attended to absent.
        Assert.Contains("\"unitsAbsent\":2", ada[..ada.IndexOf('}')]);
    }

    [Fact]
    public void Attendance_calendar_does_not_reload_when_the_shown_day_is_picked_again()
    {
        var cut = RenderAttendance();
        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
        // Counts every request made for meeting 11's attendance; the first render is expected to
        // read it once.
        int AttendanceReads() => Api.Requests.Count(r => r.Uri.AbsolutePath.EndsWith("/SpecificMeetingTimes/11/Attendance"));
        Assert.Equal(1, AttendanceReads());

        // The calendar renders asynchronously, so the click is retried until exactly one day
        // button is enabled. That day is the meeting date already on show.
        cut.WaitForAssertion(() => cut.FindAll(".k-calendar-td button").Single(b => !b.HasAttribute("disabled")).Click());

        // Picking the day that is already shown must not read the attendance again, so the count
        // stays at 1.
        Assert.Equal(1, AttendanceReads());
    }

    private IRenderedComponent<SchedulingSectionDetails> RenderSection()
    {
        // Section 7 has a single Monday meeting, id 21. RenderSection renders it in the details
        // page for the section tests.
        Api.Respond($"{Sections}/7", new
        {
            id = 7, termId = 3, termName = "Fall", campusId = 1, courseId = 4, courseCode = "MATH101", sectionCode = "SEC-A",
            startDate = "2026-09-07T00:00:00", endDate = "2026-12-18T00:00:00", instructionalMethodId = 1, portalRegistrationOptionId = 1,
            meetingTimes = new[] { new { id = 21, onMonday = true, startTime = "2026-09-07T09:00:00", endTime = "2026-09-07T10:00:00", meetingTypeId = 1 } }
        });

        return RenderPage<SchedulingSectionDetails>(p => p.Add(x => x.id, 7));
    }

    [Fact]
    public void Section_details_show_the_section()
    {
        var cut = RenderSection();

        cut.WaitForAssertion(() => Assert.Contains("SEC-A", cut.Markup));
    }

    [Fact]
    public void Section_details_save_the_section_it_holds()
    {
        var cut = RenderSection();
        cut.WaitForAssertion(() => Assert.Contains("SEC-A", cut.Markup));
        // Student limits are filled in before submitting, in this test and in the shared-campus
        // test below.
        cut.Find("#MinimumStudents").Change("5");
        cut.Find("#MaximumStudents").Change("30");

        cut.Find("form").Submit();

        // The section is saved with a PUT to the bare Sections path, and its id travels in the
        // body.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == Sections));
        var body = Sent(HttpMethod.Put).Single(r => r.Path == Sections).Body!;
        Assert.Contains("\"sectionCode\":\"SEC-A\"", body);
        Assert.Contains("\"id\":7", body);
    }

    [Fact]
    public void Section_details_keep_a_shared_campus_that_is_no_longer_active_on_save()
    {
        // Campus 2 is inactive, yet section 7 still shares it.
        Api.Respond("/api/SystemConfigurationAPI/Campuses", new[]
        {
            new { id = 1, code = "MN", name = "Main", isActive = true },
            new { id = 2, code = "NO", name = "North", isActive = false }
        });
        Api.Respond($"{Sections}/7", new
        {
            id = 7, termId = 3, termName = "Fall", campusId = 1, courseId = 4, courseCode = "MATH101", sectionCode = "SEC-A",
            startDate = "2026-09-07T00:00:00", endDate = "2026-12-18T00:00:00", instructionalMethodId = 1, portalRegistrationOptionId = 1,
            sharedCampuses = new[] { new { campusId = 2, campusName = "North" } }
        });
        var cut = RenderPage<SchedulingSectionDetails>(p => p.Add(x => x.id, 7));
        cut.WaitForAssertion(() => Assert.Contains("SEC-A", cut.Markup));
        cut.Find("#MinimumStudents").Change("5");
        cut.Find("#MaximumStudents").Change("30");

        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == Sections));
        // The inactive campus 2 must still be listed first in sharedCampuses after the save.
        Assert.Contains("\"sharedCampuses\":[{\"campusId\":2", Sent(HttpMethod.Put).Single(r => r.Path == Sections).Body);
    }

    [Fact]
    public void Choosing_a_course_lists_the_course_books_as_the_section_books()
    {
        // The path must match exactly, including the capitalised "True".
        Api.Respond("/api/AcademicsAPI/Courses?activeOnly=True", new[] { new { id = 4, code = "MATH101", name = "Algebra", isActive = true } });
        Api.Respond("/api/AcademicsAPI/Courses/4/Books", new[] { new { id = 1, courseId = 4, bookId = 9, name = "Algebra Workbook", price = 80m } });
        Api.Respond("/api/AcademicsAPI/Books", new[] { new { id = 9, name = "Algebra Workbook", isActive = true } });
        // Id 0 opens the page as a new section, so there is no section reply and no section books
        // to load.
        var cut = RenderPage<SchedulingSectionDetails>(p => p.Add(x => x.id, 0));
        // The delivery options are listed once the new section is set up.
        cut.WaitForAssertion(() => Assert.Contains("IN_PERSON", cut.Markup));

        // Focusing the multi-column combo box opens its popup of courses. The rows appear
        // asynchronously, hence the wait.
        cut.Find(".k-multicolumncombobox input").Focus();
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".k-popup tr"), r => r.TextContent.Contains("MATH101")));
        cut.FindAll(".k-popup tr").First(r => r.TextContent.Contains("MATH101")).Click();

        var books = cut.FindComponent<SectionBooks>();
        // The section's book list is filled from course 4's books.
        books.WaitForAssertion(() => Assert.Contains("Algebra Workbook", books.Find("tbody").TextContent));
        // The course id 4 must not be used as a section id to look up books.
        Assert.DoesNotContain(Sent(HttpMethod.Get), r => r.Path == "/api/AcademicsAPI/TermCourseSections/4/Books");
    }
}
