/*
 * Checks student pages that load a record and save it back: statuses, contact methods, privacy
 * releases, the student detail form and financial aid enrollment info. The constructor sets the
 * answers these pages share: student 5 with a consent date, the summary, the applicant paths, and
 * person 50 with an email address. Each test adds what its page reads, then waits for loaded text
 * before it submits the form. Save checks find the expected PUT through Sent and look for
 * camelCase JSON properties or values in its body.
 */
using System.Globalization;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Models.Student;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;
using WelreVio.Sis.WebApp.SPA.Pages.Students.FinancialAid;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The student record pages for statuses, contact methods, privacy and financial aid enrollment info.</summary>
public class StudentRecordDetailTests : StudentRecordPagesTestContext
{
    public StudentRecordDetailTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Api.Respond("/api/AcademicsAPI/Students/5/Details", new StudentDetailModel { Id = 5, PersonId = 50 });
        // Unlike the Details answer above, this answer for the bare student path carries a date of
        // confirmed disclosure and consent.
        Api.Respond("/api/AcademicsAPI/Students/5", new StudentDetailModel { Id = 5, PersonId = 50, DateConfirmedDisclosureAndConsent = new DateTime(2026, 1, 2) });
        Api.Respond("/api/AcademicsAPI/Students/5/summary", new StudentQueryResponseModel { PersonId = 50, Name = "Ada Lovelace" });
        Api.Respond("/api/AdmissionsAPI/Applicants/5", new ApplicantEditModel { Id = 5 });
        // An empty status model gives an object; otherwise the fake's default answer for this path
        // would be an empty array.
        Api.Respond("/api/AdmissionsAPI/Applicants/5/ApplicationStatus", new ApplicationStatusModel());
        Api.Respond("/api/SystemConfigurationAPI/People/50", new PersonEditModel { Id = 50, EmailAddress = "ada@school.edu" });
    }

    [Fact]
    public void Statuses_page_shows_the_status_history()
    {
        // The second row is marked IsUndone, and the markup is expected to show UNDONE for it.
        Api.Respond("/api/AcademicsAPI/Students/5/Statuses", new[]
        {
            new StudentStatusListModel { Id = 1, PreviousStudentStatusName = "Applicant", StudentStatusName = "Enrolled", DateEffective = new DateTime(2026, 1, 5) },
            new StudentStatusListModel { Id = 2, PreviousStudentStatusName = "Enrolled", StudentStatusName = "Graduated", IsUndone = true },
        });

        var cut = RenderPage<StudentStatuses>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Graduated", cut.Markup);
            Assert.Contains("UNDONE", cut.Markup);
        });
    }

    [Fact]
    public void Contact_methods_save_the_three_address_types_of_the_person()
    {
        // The stored list has only one address, of type 1, yet the PUT body is expected to hold
        // addressTypeId 4 as well, so the save must include address types the person has none of.
        Api.Respond("/api/SystemConfigurationAPI/People/50/Addresses", new[] { new PersonAddressModel { Id = 8, AddressTypeId = 1, AddressTypeName = "PERMANENT", City = "London", PersonId = 50 } });

        var cut = RenderPage<StudentContactMethods>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("London", cut.Markup));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() =>
        {
            // Assert.Single needs exactly one PUT to this path, so a page that saved the addresses
            // twice would also fail here.
            var put = Assert.Single(Sent(HttpMethod.Put), r => r.Path == "/api/SystemConfigurationAPI/People/50/Addresses");
            Assert.Contains("London", put.Body);
            Assert.Contains("\"addressTypeId\":4", put.Body);
        });
    }

    [Fact]
    public void Contact_methods_save_the_person_as_modified_by_the_signed_in_user()
    {
        // The base constructor sets no user profile for these tests; this one gives the full name
        // that the person save is expected to send as modifiedBy.
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new UserProfileModel { Id = 1, FullName = "Dev User" });

        var cut = RenderPage<StudentContactMethods>(p => p.Add(x => x.StudentId, 5));
        // The email of person 50 appearing in the markup shows the person has loaded before the
        // form is submitted.
        cut.WaitForAssertion(() => Assert.Contains("ada@school.edu", cut.Markup));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() =>
            Assert.Contains("\"modifiedBy\":\"Dev User\"", Assert.Single(Sent(HttpMethod.Put), r => r.Path == "/api/SystemConfigurationAPI/People/50").Body));
    }

    [Fact]
    public void Privacy_page_saves_the_releases_with_the_confirmed_consent()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/StudentInformationReleases", new[] { new StudentInformationReleaseModel { Id = 3, StudentId = 5, GrantedToName = "Lord Byron" } });

        // This page takes the student through a parameter named id rather than StudentId.
        var cut = RenderPage<StudentPrivacy>(p => p.Add(x => x.id, 5));
        cut.WaitForAssertion(() => Assert.Contains("Lord Byron", cut.Markup));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() =>
        {
            var put = Assert.Single(Sent(HttpMethod.Put), r => r.Path == "/api/AcademicsAPI/Students/5/StudentInformationReleases");
            // The saved body must carry the consent flag as true. The student answer set in the
            // constructor has a consent date.
            Assert.Contains("\"hasConfirmedDisclosureAndConsent\":true", put.Body);
            Assert.Contains("Lord Byron", put.Body);
        });
    }

    [Fact]
    public void Student_detail_save_without_a_new_picture_keeps_the_stored_picture()
    {
        // Integration section 3 answers here with no preferences at all, unlike the enrollment
        // info test below, which enables one.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/3", new { id = 3, integrationPreferences = Array.Empty<object>() });
        // The answers come later, so the header and the notifier are rendered first and handed to
        // the detail page as cascading values.
        Api.AnswersLater = true;
        var header = Render<StudentHeader>(p => p.Add(x => x.StudentId, 5)).Instance;
        var notifier = Render<NotificationComponent>().Instance;

        var cut = Render<StudentDetail>(p => p.Add(x => x.id, 5).AddCascadingValue(header).AddCascadingValue(notifier));
        // The Edit button shows that the student has loaded. The next wait, until the button is
        // gone, makes sure edit mode is on before the form is submitted.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Contains("Edit Student Info")));
        cut.FindAll("button").First(b => b.TextContent.Contains("Edit Student Info")).Click();
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("button").Where(b => b.TextContent.Contains("Edit Student Info"))));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal("STUDENT_PROFILE_SAVED", notifier.GetNotificationText()));
        // Exactly one PUT to the People path and no DELETE at all: a save with no new picture
        // chosen leaves the stored picture as it is.
        Assert.Single(Sent(HttpMethod.Put), r => r.Path == "/api/SystemConfigurationAPI/People");
        Assert.Empty(Sent(HttpMethod.Delete));
    }

    [Fact]
    public void Financial_aid_enrollment_info_saves_again_the_saved_term_cost_schedule_of_a_calendar_without_a_plan()
    {
        // New GUIDs for the budget, the calendar and the evening schedule make the paths and the
        // saved body unique to this test.
        var budget = Guid.NewGuid();
        var calendar = Guid.NewGuid();
        var evening = Guid.NewGuid();
        // Section 3 answers here with the studentfirstfa preference enabled.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/3", new { id = 3, integrationPreferences = new[] { new { code = "studentfirstfa", isEnabled = true } } });
        Api.Respond("/api/AdmissionsAPI/Applicants/5", new ApplicantEditModel { Id = 5, PersonId = 50, ProgramId = 7 });
        Api.Respond("/api/FinancialAidAPI/FinancialAid/StudentMap/5", new StudentMap());
        // The applicant's program 7 maps to the budget GUID. That leads to the budget's calendars
        // and then to the calendar's cost schedules, each asked for with campusId=0.
        Api.Respond("/api/FinancialAidAPI/FinancialAid/ProgramMaps", new[] { new ProgramMappingModel { ProgramId = 7, NewLeafId = budget } });
        // The calendar answer sets only its id, its name and a Term Credit program type.
        Api.Respond($"/api/FinancialAidAPI/FinancialAid/Budgets/{budget}/AcademicCalendars?campusId=0", new[] { new NewLeafAcademicCalendar { Id = calendar, AcademicCalendarName = "Quarters", ProgramType = "Term Credit" } });
        Api.Respond($"/api/FinancialAidAPI/FinancialAid/Budgets/{budget}/AcademicCalendars/{calendar}/TermCostManagers?campusId=0", new[]
        {
            new TermCostManager { Id = Guid.NewGuid(), Name = "Day" },
            new TermCostManager { Id = evening, Name = "Evening" }
        });
        // The stored shopping sheet already names the calendar and the Evening schedule, so the
        // save must send that same schedule id back.
        Api.Respond("/api/FinancialAidAPI/Students/5/ShoppingSheet", new StudentShoppingSheetEditModel { Id = 9, NewLeafAcademicCalendar = calendar, NewLeafCostSchedule = evening });

        var cut = RenderPage<StudentFinancialAidEnrollmentInfo>(p => p.Add(x => x.StudentId, 5));
        // Evening appearing in the markup means the schedules have loaded and the stored choice
        // can be shown before the form is submitted.
        cut.WaitForAssertion(() => Assert.Contains("Evening", cut.Markup));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() =>
            Assert.Contains($"\"newLeafCostSchedule\":\"{evening}\"", Assert.Single(Sent(HttpMethod.Put), r => r.Path == "/api/FinancialAidAPI/Students/5/ShoppingSheet").Body));
    }
}
