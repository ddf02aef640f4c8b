/*
 * Renders the student record's academic pages and the applicant transfer-course list over the fake
 * API. The academic pages are enrollment, program transfer, courses, course details and
 * designations. The app's services and a signed-in user are set up in the constructor. Each test
 * registers answers for the routes a page reads, renders the page with a notifier cascaded, then
 * checks the markup, the requests recorded by Api, or the navigation URI. OpenCourse prepares the
 * course details page for three tests and substitutes the term course sections service, so those
 * tests control the unregister call and the section's grade scales.
 */
using System.Net;
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The academic and applicant pages of the student record over the app's services and the fake API.</summary>
public class StudentAcademicsTests : BunitTestContext
{
    public StudentAcademicsTests()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
        // Signs in a user named admin through bUnit's test authorization, so pages behind
        // authorization render their content.
        AddAuthorization().SetAuthorized("admin");
    }

    /// <summary>
    /// Unlike the shared context's version, parameters are required here; the notifier is rendered
    /// first so each page gets a live instance cascaded to it.
    /// </summary>
    private IRenderedComponent<TComponent> RenderPage<TComponent>(Action<ComponentParameterCollectionBuilder<TComponent>> parameters)
        where TComponent : IComponent
    {
        var notifier = Render<NotificationComponent>().Instance;
        return Render<TComponent>(p =>
        {
            p.AddCascadingValue(notifier);
            parameters(p);
        });
    }

    /// <summary>
    /// The navigation manager's current URI, read after an action to see whether the page moved.
    /// </summary>
    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>
    /// These fields feed the routes the pages read. CatalogId 2 selects Catalogs/2/Programs, and
    /// ProgramId 7 is the program the transfer test expects back. The single advisor is marked
    /// primary.
    /// </summary>
    private static StudentDetailModel Student() => new()
    {
        Id = 5,
        PersonId = 50,
        CatalogId = 2,
        ProgramId = 7,
        ProgramName = "Nursing",
        CampusId = 1,
        StartTermId = 4,
        ShiftId = 2,
        GradeLevelId = 1,
        StatusName = "Active",
        Advisors = [new() { Id = 3, Name = "Ada Advisor", IsPrimary = true }],
        Gpas = [new() { GpaName = "Institutional", Gpa = 3.5m }]
    };

    [Fact]
    public void Enrollment_page_shows_the_student_program_and_primary_advisor()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Details", Student());
        // The enrollment page shows the student's terms, read from the query API.
        const string termsQuery = "Students?$Filter=id eq 5&$Select=Id"
            + "&$Expand=StudentTerms($Expand=Term($Select=Name,Code,StartDate,EndDate),StudentTermGpas($Select=Id,Gpa,CumulativeGpa;$Filter=GpaType/IsOverallGpa eq true;$Expand=GpaType($Select=Name)),AcademicStandingStatus($Select=Name))";
        // Resolving the relative query against the QueryAPI base yields the escaped path and query
        // that a request would carry, so the answer is keyed exactly as the page's request
        // appears.
        Api.Respond(new System.Uri(new System.Uri("http://localhost/api/QueryAPI/"), termsQuery).PathAndQuery, new StudentTermODataResponse());

        var cut = RenderPage<StudentEnrollment>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Nursing", cut.Markup);
            Assert.Contains("Ada Advisor", cut.Markup);
        });
    }

    [Fact]
    public void Enrollment_transfer_sends_the_transfer_with_the_catalog_default_fee_schedule_and_goes_back()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Details", Student());
        // The catalog offers program 7 with UseProgramDefaultFeeSchedule false, so its own
        // DefaultFeeScheduleId, 9, is the fee schedule the transfer should carry.
        Api.Respond("/api/AcademicsAPI/Catalogs/2/Programs", new[]
        {
            new CatalogProgramModel { Id = 11, ProgramId = 7, CatalogId = 2, Name = "Nursing", IsActive = true, UseProgramDefaultFeeSchedule = false, DefaultFeeScheduleId = 9 }
        });
        // Starts on the transfer URL, so the later URI check can see the page go back to the
        // enrollment URL.
        Services.GetRequiredService<NavigationManager>().NavigateTo("/students/5/enrollment/transfer");

        var cut = RenderPage<StudentEnrollmentTransfer>(p => p.Add(x => x.id, 5));
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("form")));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() =>
        {
            // Single also asserts that exactly one PUT was sent.
            var put = Api.Requests.Single(r => r.Method == HttpMethod.Put);
            Assert.Equal("/api/AcademicsAPI/Students/5/ProgramTransfer", put.Uri.AbsolutePath);
            var sent = JsonSerializer.Deserialize<StudentProgramTransferModel>(put.Body!, JsonSerializerOptions.Web)!;
            Assert.Equal(7, sent.ProgramId);
            Assert.Equal(9, sent.FeeScheduleId);
            Assert.EndsWith("/students/5/enrollment", Uri);
        });
    }

    [Fact]
    public void Enrollment_transfer_drops_a_program_that_the_catalog_does_not_offer()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Details", Student());
        // The catalog offers only program 8, not the student's program 7.
        Api.Respond("/api/AcademicsAPI/Catalogs/2/Programs", new[]
        {
            new CatalogProgramModel { Id = 12, ProgramId = 8, CatalogId = 2, Name = "Welding", IsActive = true }
        });

        var cut = RenderPage<StudentEnrollmentTransfer>(p => p.Add(x => x.id, 5));
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("form")));
        cut.Find("form").Submit();

        // The dropped program leaves the required program empty: the transfer is not sent.
        Assert.Contains("The field ProgramId must be between", cut.Markup);
        Assert.DoesNotContain(Api.Requests, r => r.Method == HttpMethod.Put);
    }

    [Fact]
    public void Course_list_shows_the_student_courses()
    {
        Api.Respond("/api/AcademicsAPI/Students/5", Student());
        // The student portal profile is answered with an empty model, enough for the page to load.
        Api.Respond("/api/StudentPortalAPI/Profile", new WelreVio.Sis.WebApp.Shared.Models.Student.StudentProfileModel());
        // includeChangeLogs=True is the query exactly as sent, with the bool in its default "True"
        // form.
        Api.Respond("/api/AcademicsAPI/Students/5/courses?includeChangeLogs=True", new[]
        {
            new StudentCourseModel { Id = 21, StudentId = 5, CourseCode = "BIO101", CourseName = "Biology", Status = "AS", CreditHours = 3 }
        });

        var cut = RenderPage<StudentCourseList>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() => Assert.Contains("BIO101", cut.Markup));
    }

    /// <summary>
    /// Opens course 21 of student 5 in section 30, dropped ("ID") unless another status is given, over the sections
    /// service given; the section offers its own grade scale 1, whose drop letter is W.
    /// </summary>
    private (IRenderedComponent<StudentCourseDetails> Page, NotificationComponent Notifier) OpenCourse(ITermCourseSectionsService sections, string status = "ID")
    {
        // Here the course page reads the plain student route, not Details.
        Api.Respond("/api/AcademicsAPI/Students/5", Student());
        var dropped = new StudentCourseModel { Id = 21, StudentId = 5, CourseId = 21, CourseCode = "BIO101", TermCourseSectionId = 30, Status = status, RegisteredTermId = 4 };
        Api.Respond("/api/AcademicsAPI/Students/5/Courses/21/Instance/30", dropped);
        // The same course is answered for section 0 as for section 30, so the page finds it
        // whichever section id it asks with.
        Api.Respond("/api/AcademicsAPI/Students/5/Courses/21/Instance/0", dropped);
        Api.Respond("/api/AcademicsAPI/Courses/21", new CourseEditModel { Id = 21 });
        // Grade scale 1 holds the letter A and the drop letter W.
        Api.Respond("/api/AcademicsAPI/GradeScales/1", new GradeScaleEditModel { Id = 1, Name = "Standard", LetterGrades = [new() { Code = "A" }, new() { Code = "W", IsDropGrade = true }] });
        Api.Respond("/api/AcademicsAPI/Terms/4", new TermEditModel { Id = 4, Name = "Fall" });
        // The substituted sections service reports section 30 with grade scale 1 as its own.
        sections.GetAsync(30).Returns(new TermCourseSectionModel { Id = 30, GradeScales = [new() { GradeScaleId = 1, Name = "Standard" }] });
        // Registered before the render, so the page gets this substitute instead of the app's
        // service.
        Services.AddSingleton(sections);
        // Starts on the course URL, so a test can check that the page stayed there.
        Services.GetRequiredService<NavigationManager>().NavigateTo("/students/5/courses/21/30");
        var notifier = Render<NotificationComponent>().Instance;
        return (Render<StudentCourseDetails>(p => p.AddCascadingValue(notifier).Add(x => x.studentId, 5).Add(x => x.id, 21).Add(x => x.sectionId, 30)), notifier);
    }

    [Fact]
    public void Course_details_open_without_error_while_the_course_is_still_loading()
    {
        // With answers held back, the page first renders with no course data; it must not fail
        // then, and must show BIO101 once the answers arrive.
        Api.AnswersLater = true;

        var (cut, _) = OpenCourse(Substitute.For<ITermCourseSectionsService>());

        cut.WaitForAssertion(() => Assert.Contains("BIO101", cut.Markup));
    }

    [Fact]
    public void Removing_a_dropped_course_that_the_server_refuses_shows_the_error_and_stays_on_the_course()
    {
        var sections = Substitute.For<ITermCourseSectionsService>();
        // The server refuses with a 400 whose body is the message the page should show.
        sections.UnregisterStudentSelectedCourse(30, 5).Returns(new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent("Grades are posted.") });
        var (cut, notifier) = OpenCourse(sections);
        // REMOVE is offered for the dropped course, status ID being the default.
        cut.WaitForAssertion(() => Assert.Contains("REMOVE", cut.Markup));

        cut.FindAll("button").First(b => b.TextContent.Contains("REMOVE")).Click();

        cut.WaitForAssertion(() => Assert.Contains("Grades are posted.", notifier.GetNotificationText()));
        // The URI is still the course URL, so the refusal did not navigate away.
        Assert.EndsWith("/students/5/courses/21/30", Uri);
    }

    [Fact]
    public void Dropping_a_course_offers_the_drop_letters_of_the_grade_scale_its_section_defines()
    {
        // Status AS, instead of the dropped ID, makes the page offer to drop the course.
        var (cut, _) = OpenCourse(Substitute.For<ITermCourseSectionsService>(), "AS");
        cut.WaitForAssertion(() => Assert.Contains("DROP_COURSE", cut.Markup));

        cut.FindAll("button").First(b => b.TextContent.Contains("DROP_COURSE")).Click();

        // Checks the last combobox on the page for W, the drop letter of grade scale 1.
        cut.WaitForAssertion(() => Assert.Contains("W", cut.FindAll("select.k-combobox").Last().TextContent));
    }

    [Fact]
    public void Applicant_transfer_courses_list_the_courses_from_other_institutions()
    {
        // One transfer course from another institution; both its institution and its course name
        // must be shown.
        Api.Respond("/api/AdmissionsAPI/Applicants/5/TransferCourses", new[]
        {
            new WelreVio.Sis.WebApp.Shared.Models.Admissions.ApplicantTransferCourseModel { TransferInstitutionName = "City College", TransferCourseName = "Algebra I" }
        });

        var cut = RenderPage<ApplicantTransferList>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("City College", cut.Markup);
            Assert.Contains("Algebra I", cut.Markup);
        });
    }

    [Fact]
    public void Designations_show_the_student_degree_with_its_conferred_date()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Details", Student());
        Api.Respond("/api/AcademicsAPI/Students/5/Designations", new[]
        {
            new StudentDesignationModel { Id = 1, StudentId = 5, DesignationId = 2, DesignationName = "Associate Degree", DegreeId = 3, DateConferred = new DateOnly(2026, 6, 1) }
        });

        var cut = RenderPage<StudentDesignations>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Associate Degree", cut.Markup);
            // ToShortDateString formats the expected date in the current culture, so the check
            // matches however that culture writes dates.
            Assert.Contains(new DateTime(2026, 6, 1).ToShortDateString(), cut.Markup);
        });
    }
}
