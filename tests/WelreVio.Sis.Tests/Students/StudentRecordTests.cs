/*
 * Renders the enrollment grid of the student header on its own and checks that it lists the
 * programs the API returns for student 5.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

namespace WelreVio.Sis.Tests.Students;

/// <summary>The student record pages show what the student services return.</summary>
public class StudentRecordTests : BunitTestContext
{
    /// <summary>
    /// Unlike the other student tests, this class builds on the plain bUnit context, so it
    /// registers the localization, UI, user, notification, authorization and app services itself.
    /// </summary>
    public StudentRecordTests()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
    }

    [Fact]
    public void Header_enrollment_grid_lists_the_student_programs()
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Enrollments", new[] { new StudentProgramEnrollmentModel { Id = 1, ProgramName = "Nursing", StatusName = "Active" } });

        var cut = Render<StudentEnrollmentsGrid>(p => p.Add(x => x.Id, 5));

        cut.WaitForAssertion(() => Assert.Contains("Nursing", cut.Markup));
    }
}
