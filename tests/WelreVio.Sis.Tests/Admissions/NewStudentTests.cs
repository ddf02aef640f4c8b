/*
 * Drives the new-student form end to end. It answers the applicant create call and the campus
 * list, types into the form only after the campus list has rendered, and submits. It then checks
 * both the navigation to the new student's home page and the JSON that was posted. The body is
 * read from the recorded POST to the applicants endpoint, so a mapping such as the email input
 * landing in personalEmailAddress is checked as well.
 */
using System.Text.Json;
using Bunit;
using WelreVio.Sis.Admissions.Components.Applicants;

namespace WelreVio.Sis.Tests.Admissions;

/// <summary>The new-student form saves the applicant and opens the student the API made of it.</summary>
public class NewStudentTests : AdmissionsTestContext
{
    [Fact]
    public void New_student_form_posts_what_was_entered_and_opens_the_new_students_record()
    {
        Api.Respond("/api/AdmissionsAPI/Applicants", new { id = 9, studentId = 9, personId = 4 });
        // The page renders its lists once it has made the new record: type only after that.
        Api.Respond("/api/SystemConfigurationAPI/Campuses", new[] { new { id = 5, name = "North Campus" } });
        Open("/students/new");
        var cut = RenderPage<NewProspect>();

        // Waits up to ten seconds for the campus select to have an option valued "0" before any
        // typing starts.
        cut.WaitForElement("#CampusId option[value='0']", TimeSpan.FromSeconds(10));
        cut.Find("#firstName").Change("Ada");
        cut.Find("#lastName").Change("Lovelace");
        cut.Find("#emailAddress").Change("ada@example.edu");
        cut.Find("#phoneNumber").Change("555-0100");
        cut.Find("#PreferredName").Change("Countess");
        cut.Find("#City").Change("London");
        cut.Find("form").Submit();

        // The 9 in this route comes from the canned create answer.
        cut.WaitForAssertion(() => Assert.EndsWith("/students/9/home", Uri));
        var posted = JsonDocument.Parse(Sent(HttpMethod.Post).Single(r => r.Path == "/api/AdmissionsAPI/Applicants").Body!).RootElement;
        Assert.Equal("Ada", posted.GetProperty("firstName").GetString());
        Assert.Equal("ada@example.edu", posted.GetProperty("personalEmailAddress").GetString());
        Assert.Equal("Countess", posted.GetProperty("preferredName").GetString());
        Assert.Equal("London", posted.GetProperty("city").GetString());
    }
}
