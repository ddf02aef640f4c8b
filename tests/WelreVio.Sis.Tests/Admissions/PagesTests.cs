/*
 * Checks the admissions list and education pages against canned API answers or a substituted
 * applicants service. Each list test renders a page and waits for a name from the answer to appear
 * in the markup; one also confirms the request that fetched it. The education tests cover three
 * behaviours. An institution deleted from the grid is left out of the next PUT. A failed save
 * keeps the user on the route that was opened. The high-school lookup follows the institution of
 * whichever student the page is re-rendered with.
 */
using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.Admissions.Components.Applicants;
using WelreVio.Sis.Admissions.Components.ApplicationPages;
using WelreVio.Sis.Admissions.Components.EntranceExams;
using WelreVio.Sis.Admissions.Components.Leads;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

namespace WelreVio.Sis.Tests.Admissions;

/// <summary>The admissions pages show what their services read from the API.</summary>
public class PagesTests : AdmissionsTestContext
{
    [Fact]
    public void Entrance_exams_page_lists_the_applicants_exams()
    {
        // A paging envelope with one row and a total of 1; both the applicant name and the exam
        // name from that row must reach the markup.
        Api.Respond("/api/AdmissionsAPI/Exams/Applicants", new DataEnvelope<ApplicantExamGridQueryResultModel>
        {
            CurrentPageData = [new() { Id = 1, ApplicantFullName = "Grace Hopper", ExamName = "Placement math" }],
            TotalItemCount = 1
        });
        var cut = RenderPage<ManageEntranceExams>();

        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));
        Assert.Contains("Placement math", cut.Markup);
    }

    [Fact]
    public void Leads_page_lists_the_leads_the_query_returns()
    {
        Api.Respond("/api/AdmissionsAPI/Leads/Query", new DataEnvelope<ApplicantGridQueryResultModel>
        {
            CurrentPageData = [new() { Id = 4, FullName = "Alan Turing", LastName = "Turing", FirstName = "Alan" }],
            TotalItemCount = 1
        });
        var cut = RenderPage<LeadList>();

        cut.WaitForAssertion(() => Assert.Contains("Alan Turing", cut.Markup));
        // The leads list fetches by POSTing its query, so this checks only the method and path,
        // not the body.
        Assert.Contains(Api.Requests, r => r.Method == HttpMethod.Post && r.Uri.AbsolutePath == "/api/AdmissionsAPI/Leads/Query");
    }

    [Fact]
    public void Application_pages_list_shows_the_program_applications()
    {
        // The list reads the selected institution from a session setting through JS interop, and
        // this setup answers "1".
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
        Api.Respond("/api/AdmissionsAPI/ProgramApplications", new[] { new ProgramApplicationListModel { Id = 2, Name = "Nursing application" } });
        var cut = RenderPage<ProgramApplicationList>();

        cut.WaitForAssertion(() => Assert.Contains("Nursing application", cut.Markup));
    }

    [Fact]
    public void Applicants_page_lists_the_applicants_the_query_returns()
    {
        Api.Respond("/api/AdmissionsAPI/Applicants/Query", new DataEnvelope<ApplicantGridQueryResultModel>
        {
            CurrentPageData = [new() { Id = 7, FullName = "Ada Lovelace", LastName = "Lovelace", FirstName = "Ada" }],
            TotalItemCount = 1
        });
        var cut = RenderPage<ApplicantList>();

        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
    }

    [Fact]
    public void An_institution_removed_from_the_education_grid_is_not_sent_again_on_the_next_save()
    {
        Api.Respond("/api/AdmissionsAPI/Applicants/7", new { id = 7, firstName = "Ada", lastName = "Lovelace", collegeLevelId = 2 });
        Api.Respond("/api/AdmissionsAPI/Applicants/7/Institutions", new[]
        {
            new { id = 1, transferInstitutionId = 11, name = "North College" },
            new { id = 2, transferInstitutionId = 12, name = "South College" }
        });
        var cut = RenderPage<ApplicantEducation>(p => p.Add(x => x.id, 7));

        cut.WaitForAssertion(() => Assert.Contains("North College", cut.Markup));
        // The first submit saves both rows. The first trash icon's parent element is then clicked,
        // and the second submit saves again.
        cut.Find("form").Submit();
        cut.FindAll("i.fa-trash")[0].ParentElement!.Click();
        cut.Find("form").Submit();

        var puts = Sent(HttpMethod.Put);
        // One PUT per submit: the first still holds institution 11, the second holds only 12, so
        // the deleted row is not sent again.
        Assert.Equal(2, puts.Count);
        Assert.Contains("\"transferInstitutionId\":11", puts[0].Body);
        Assert.DoesNotContain("\"transferInstitutionId\":11", puts[1].Body);
        Assert.Contains("\"transferInstitutionId\":12", puts[1].Body);
    }

    /// <summary>Applicant 7 with no institutions or courses, answered by a substitute applicants service.</summary>
    private IApplicantsService ApplicantWithoutInstitutions()
    {
        // Empty institution and course lists leave the grid empty, so the ADD_NEW button is the
        // way to trigger a save.
        var applicants = Substitute.For<IApplicantsService>();
        applicants.GetAsync(7).Returns(new ApplicantEditModel { Id = 7, FirstName = "Ada", LastName = "Lovelace", CollegeLevelId = 2 });
        applicants.GetTransferInstitutionsAsync(7).Returns(new List<ApplicantTransferInstitutionModel>());
        applicants.GetCoursesAsync(7).Returns(new List<ApplicantTransferCourseModel>());
        return applicants;
    }

    /// <summary>
    /// A 500 response with a plain-text body. Returns(_ =&gt; Refused()) builds a new message for
    /// each call.
    /// </summary>
    private static HttpResponseMessage Refused() =>
        new(HttpStatusCode.InternalServerError) { Content = new StringContent("Education store is down.") };

    [Fact]
    public void A_failed_applicant_education_save_keeps_the_applicant_on_the_page_when_adding_an_institution()
    {
        var applicants = ApplicantWithoutInstitutions();
        applicants.UpdateAsync(Arg.Any<ApplicantEditModel>()).Returns(_ => Refused());
        // Added after the context's own registrations, so resolving IApplicantsService yields this
        // substitute, the last one registered.
        Services.AddSingleton(applicants);
        Open("/admissions/applicants/7/education");
        var cut = RenderPage<ApplicantEducation>(p => p.Add(x => x.id, 7));

        cut.WaitForAssertion(() => Assert.Contains("ADD_NEW", cut.Markup));
        // Takes the last button whose text contains ADD_NEW, in case the markup holds more than
        // one.
        cut.FindAll("button").Last(b => b.TextContent.Contains("ADD_NEW")).Click();

        // Waits for exactly one UpdateAsync call, then requires the URI to still be the education
        // route opened before rendering.
        cut.WaitForAssertion(() => applicants.Received(1).UpdateAsync(Arg.Any<ApplicantEditModel>()));
        Assert.EndsWith("/admissions/applicants/7/education", Uri);
    }

    [Fact]
    public void A_failed_education_save_keeps_the_student_on_the_page_when_adding_an_institution()
    {
        var applicants = ApplicantWithoutInstitutions();
        // Runs the same check on the students-area page, which saves through
        // UpdateEducationInfoAsync instead of UpdateAsync.
        applicants.UpdateEducationInfoAsync(Arg.Any<ApplicantEditModel>()).Returns(_ => Refused());
        Services.AddSingleton(applicants);
        Open("/students/7/education");
        var cut = RenderPage<WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions.ApplicantEducation>(p => p.Add(x => x.StudentId, 7));

        cut.WaitForAssertion(() => Assert.Contains("ADD_NEW", cut.Markup));
        cut.FindAll("button").Last(b => b.TextContent.Contains("ADD_NEW")).Click();

        cut.WaitForAssertion(() => applicants.Received(1).UpdateEducationInfoAsync(Arg.Any<ApplicantEditModel>()));
        Assert.EndsWith("/students/7/education", Uri);
    }

    [Fact]
    public void The_high_schools_offered_follow_the_institution_of_the_student_opened_next()
    {
        // Applicants 7 and 8 belong to institutions 1 and 2, so a GET ending in /Institution/{id}
        // shows which institution the page loaded.
        Api.Respond("/api/AdmissionsAPI/Applicants/7", new { id = 7, firstName = "Ada", lastName = "Lovelace", institutionId = 1 });
        Api.Respond("/api/AdmissionsAPI/Applicants/8", new { id = 8, firstName = "Alan", lastName = "Turing", institutionId = 2 });
        var cut = RenderPage<WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions.ApplicantEducation>(p => p.Add(x => x.StudentId, 7));
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Get), r => r.Path.EndsWith("/Institution/1")));

        // Re-renders the same instance with StudentId 8; no new component is made, so the page has
        // to react to the parameter change.
        cut.Render(p => p.Add(x => x.StudentId, 8));

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Get), r => r.Path.EndsWith("/Institution/2")));
    }
}
