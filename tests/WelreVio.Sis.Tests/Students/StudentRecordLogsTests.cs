/*
 * Checks three read-only views of a student record: the change log, the portal sign-in history and
 * the career certifications, the last of which also opens one entry. The constructor answers the
 * two student paths, the current user's profile and the portal options; only the Details answer
 * carries a portal user id. Each test adds its list answer, renders the page for student id 5 and
 * waits for one value from that list in the markup.
 */
using System.Globalization;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Models.StudentPortal;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.Students.CareerServices;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The change log, portal logins and certifications of a student.</summary>
public class StudentRecordLogsTests : StudentRecordPagesTestContext
{
    public StudentRecordLogsTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Api.Respond("/api/AcademicsAPI/Students/5", new StudentDetailModel { Id = 5, PersonId = 50 });
        Api.Respond("/api/AcademicsAPI/Students/5/Details", new StudentDetailModel { Id = 5, PersonId = 50, PortalUserId = 12 });
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new UserProfileModel { PersonId = 1 });
        Api.Respond("/api/SystemConfigurationAPI/Institutions/StudentPortalOptions", new StudentPortalOptionsModel { PortalURL = "https://portal" });
    }

    [Fact]
    public void Change_log_lists_the_changes_of_the_student_person()
    {
        // The log is fetched by person id 50, so the page must first read the student record to
        // map student 5 to its person.
        Api.Respond("/api/SystemConfigurationAPI/People/50/ActivityLogs/AllDetails", new[] { new StudentActivityLogDetailModel { Id = 1, PropertyName = "LastName", PreviousValue = "Byron", NewValue = "Lovelace" } });

        var cut = RenderPage<StudentActivityLogs>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() => Assert.Contains("Lovelace", cut.Markup));
    }

    [Fact]
    public void Portal_logins_lists_the_sign_ins()
    {
        Api.Respond("/api/StudentPortalAPI/Profile/LoginHistory", new[] { new PortalUserLoginLog { Id = 1, FullName = "Ada Lovelace", IpAddress = "10.0.0.7" } });

        var cut = RenderPage<StudentPortalLogins>(p => p.Add(x => x.StudentId, 5));

        cut.WaitForAssertion(() => Assert.Contains("10.0.0.7", cut.Markup));
    }

    [Fact]
    public void Certifications_list_the_student_certifications_and_open_one()
    {
        Api.Respond("/api/CareerServicesAPI/Certifications/Student/5", new[] { new CertificationListModel { Id = 2, CertificationSubject = "First aid" } });
        Api.Respond("/api/CareerServicesAPI/Certifications/2", new CertificationEditModel { Id = 2 });

        var cut = RenderPage<GraduateCertifications>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("First aid", cut.Markup));
        // Clicking the certification's name opens its details, which requests the certification by
        // its id.
        cut.FindAll("button").First(b => b.TextContent.Contains("First aid")).Click();

        // The name no longer closing a button shows that the list has given way to the detail
        // view.
        cut.WaitForAssertion(() => Assert.DoesNotContain("First aid</button>", cut.Markup));
        Assert.Contains(Api.Requests, r => r.Uri.PathAndQuery == "/api/CareerServicesAPI/Certifications/2");
    }
}
