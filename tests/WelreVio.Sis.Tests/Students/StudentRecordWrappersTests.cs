/*
 * Renders the student record pages that wrap the shared registration, grades and attendance
 * components and checks that each passes student 5's data through. The registration test follows a
 * whole flow: the student's campus and a planned course's id and grade scale decide the section
 * query, and registering a listed section sends one PUT. The grades and attendance tests check
 * which rows, links and derived figures the pages show.
 */
using System.Globalization;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The student record pages that host the shared registration, grades and attendance components.</summary>
public class StudentRecordWrappersTests : StudentRecordPagesTestContext
{
    public StudentRecordWrappersTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    }

    [Fact]
    public void Registration_page_lists_the_registered_and_planned_courses_and_registers_a_section()
    {
        // CampusId 2 feeds the campusId of the section query answered below.
        Api.Respond("/api/AcademicsAPI/Students/5", new StudentDetailModel { Id = 5, CampusId = 2 });
        Api.Respond("/api/AcademicsAPI/Students/5/registrations?statusActive=true", new[]
        {
            new StudentCourseModel { Id = 1, CourseCode = "BIO101", SectionCode = "01", TermCourseSectionId = 30, Status = "R" }
        });
        Api.Respond("/api/AcademicsAPI/Students/5/courses?includeChangeLogs=False", new[]
        {
            new StudentCourseModel { Id = 1, CourseCode = "BIO101", TermCourseSectionId = 30, Status = "R" },
            new StudentCourseModel { Id = 2, CourseId = 9, CourseCode = "CHEM200", GradeScaleId = 4 }
        });
        Api.Respond("/api/AcademicsAPI/TermCourseSections?courseId=9&campusId=2&fullModel=1", new[]
        {
            new TermCourseSectionModel { Id = 33, CourseId = 9, SectionCode = "02", TermName = "Fall 2027", EndDate = DateTime.Now.AddMonths(3), GradeScales = [new() { GradeScaleId = 4 }] }
        });
        Api.Respond("/api/AcademicsAPI/TermCourseSections/33/Students/Register", new RegisterResponse { Id = 70 });

        var cut = RenderPage<StudentCoursesWrapper>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("CHEM200", cut.Markup));
        Assert.Contains("BIO101", cut.Markup);

        cut.FindAll("button").First(b => b.TextContent.Contains("SECTIONS")).Click();
        cut.WaitForAssertion(() => Assert.Contains("Fall 2027", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("REGISTER")).Click();

        cut.WaitForAssertion(() =>
        {
            // Exactly one PUT must have been sent, deconstructed into its path and body.
            var (path, body) = Assert.Single(Sent(HttpMethod.Put));
            Assert.Equal("/api/AcademicsAPI/TermCourseSections/33/Students/Register", path);
            Assert.Contains("\"studentId\":5", body);
            Assert.Contains("\"gradeScaleId\":4", body);
        });
    }

    [Fact]
    public void Grades_page_lists_the_graded_courses_with_a_link_to_their_details()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/courses?includeChangeLogs=False", new[]
        {
            new StudentCourseModel { Id = 1, CourseCode = "BIO101", StudentTermCourseSectionId = 40, LetterGrade = "A-", NumericGrade = 91 },
            new StudentCourseModel { Id = 2, CourseCode = "CHEM200" }
        });

        var cut = RenderPage<StudentGradesWrapper>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() => Assert.Contains("A-", cut.Markup));
        // The link is built as /students/{student}/courses/{course record id}/{student section
        // id}, here with 5, 1 and 40.
        Assert.Contains("href=\"/students/5/courses/1/40\"", cut.Markup);
        // CHEM200 has no grade, so the grades page leaves it out.
        Assert.DoesNotContain("CHEM200", cut.Markup);
    }

    [Fact]
    public void Attendance_page_lists_the_meetings_and_the_share_attended_per_section()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Attendance", new[]
        {
            new StudentAttendanceModel { TermCourseSectionId = 30, CourseCode = "BIO101", SectionCode = "01", Date = new DateOnly(2027, 9, 1), UnitsAttended = 2, UnitsAbsent = 0, UnitsTotal = 2 },
            new StudentAttendanceModel { TermCourseSectionId = 30, CourseCode = "BIO101", SectionCode = "01", Date = new DateOnly(2027, 9, 3), UnitsAttended = 0, UnitsAbsent = 2, UnitsTotal = 2 }
        });

        var cut = RenderPage<StudentAttendanceWrapper>(p => p.Add(x => x.StudentId, 5));

        // The second meeting's date, in the US short format set in the constructor, shows that
        // every meeting is listed.
        cut.WaitForAssertion(() => Assert.Contains("9/3/2027", cut.Markup));
        // 2 of 4 scheduled units attended; the first meeting was attended in full.
        Assert.Contains("50%", cut.Markup);
        // The first meeting has all 2 of its 2 units attended, so it is marked present.
        Assert.Contains("PRESENT", cut.Markup);
    }
}
