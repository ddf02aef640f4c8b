/*
 * Renders the STATUS CHANGES page for a student whose applicant record has a given status type. It
 * opens the status change, picks Attending, which is type 30, and checks whether the
 * program-selection message appears. With the applicant at type 20 the check runs and the message
 * shows; at type 30 it does not.
 */
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

namespace WelreVio.Sis.Tests.Students;

/// <summary>A move to an enrolled (type 30) status on the STATUS CHANGES page checks the application only while the student is an applicant.</summary>
public class StatusChangeApplicationCheckTests : StudentRecordPagesTestContext
{
    [Theory]
    [InlineData(20, true)]
    [InlineData(30, false)]
    public void Move_to_an_enrolled_status_checks_the_application_of_an_applicant_only(int applicantStatusTypeId, bool checks)
    {
        Api.Respond("/api/AcademicsAPI/Students/5/Details", new StudentDetailModel { Id = 5, PersonId = 50 });
        Api.Respond("/api/AdmissionsAPI/Applicants/5", new ApplicantEditModel { Id = 5, StatusId = 1, StatusTypeId = applicantStatusTypeId });
        Api.Respond("/api/AdmissionsAPI/Applicants/5/ApplicationStatus", new ApplicationStatusModel());
        // The only valid transition offered is Attending, which the radio step below finds by its
        // label text.
        Api.Respond("/api/AcademicsAPI/Students/5/ValidStatusTransitions", new[] { new StatusModel { Id = 2, Name = "Attending", StatusTypeId = 30 } });

        var cut = RenderPage<StudentStatuses>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Contains("CHANGE_STATUS")).Click());
        cut.WaitForAssertion(() => cut.FindAll("label.k-radio-item").First(l => l.TextContent.Contains("Attending")).QuerySelector("input")!.Change(true));

        // The PROGRAM_SELECTION_IS_REQUIRED text is the sign that the application was checked.
        cut.WaitForAssertion(() => Assert.Equal(checks, cut.Markup.Contains("PROGRAM_SELECTION_IS_REQUIRED")));
    }
}
