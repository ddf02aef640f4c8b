/*
 * Exercises the career services pages. Each list is rendered against a canned reply and must show
 * a value from it. Each details form is filled, submitted, and judged by the request it sends and
 * the URI it navigates to. Replies here are anonymous camelCase objects, so only the properties a
 * page binds need to exist. Forms that save asynchronously are checked inside WaitForAssertion
 * before their request is read.
 */
using Bunit;
using WelreVio.Sis.CareerServices.Components.CertificationSubjects;
using WelreVio.Sis.CareerServices.Components.Certifications;
using WelreVio.Sis.CareerServices.Components.EmployerJobs;
using WelreVio.Sis.CareerServices.Components.Employers;
using WelreVio.Sis.CareerServices.Components.Graduates;
using WelreVio.Sis.CareerServices.Components.InteractionEmployer;

namespace WelreVio.Sis.Tests.CareerServices;

/// <summary>Career services: lists show what the API returns; forms send the model they hold.</summary>
public class CareerServicesTests : CareerServicesTestContext
{
    [Fact]
    public void Certification_subjects_list_shows_the_subjects_the_service_returns()
    {
        // Only the name is asserted; the other fields just give the row values to bind.
        Api.Respond("/api/CareerServicesAPI/CertificationSubjects", new[] { new { id = 1, name = "Welding", code = "WLD", isActive = true } });

        var cut = RenderPage<CertificationSubjectList>();

        cut.WaitForAssertion(() => Assert.Contains("Welding", cut.Markup));
    }

    [Fact]
    public void A_new_certification_subject_is_posted_and_the_page_goes_back_to_the_list()
    {
        // Open sets the starting URI. After the post, the new-record form at /0 must return to the
        // list path without that segment.
        Open("/settings/config/0/careerservices/certificationsubjects/0");
        var cut = RenderPage<CertificationSubjectDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Plumbing");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/CareerServicesAPI/CertificationSubjects", post.Path);
        Assert.Contains("\"name\":\"Plumbing\"", post.Body);
        Assert.EndsWith("/settings/config/0/careerservices/certificationsubjects", Uri);
    }

    [Fact]
    public void Certifications_list_shows_the_certifications_the_service_returns()
    {
        Api.Respond("/api/CareerServicesAPI/Certifications", new[] { new { id = 2, student = "Ada Lovelace", certificationSubject = "Welding", grade = "A" } });

        var cut = RenderPage<CertificationList>();

        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
    }

    [Fact]
    public void Employers_list_shows_the_employers_the_service_returns()
    {
        Api.Respond("/api/CareerServicesAPI/Employers", new[] { new { id = 3, name = "Acme Tools", city = "Springfield" } });

        var cut = RenderPage<EmployerList>();

        cut.WaitForAssertion(() => Assert.Contains("Acme Tools", cut.Markup));
    }

    [Fact]
    public void A_new_employer_is_posted_with_the_staff_member_added_to_it()
    {
        Open("/careerservices/employers/0");
        var cut = RenderPage<EmployerDetails>(p => p.Add(x => x.id, 0));

        // The form renders its fields only after loading, so the test waits until #Name exists
        // before typing.
        cut.WaitForAssertion(() => cut.Find("#Name"));
        cut.Find("#Name").Change("Globex");
        // Typing the name alone adds nothing. The ADD_NEW button must add the staff member to the
        // employer before submit, and the post then carries it as fullName.
        cut.Find("#newStaffMember").Change("Hank Scorpio");
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/CareerServicesAPI/Employers", post.Path);
        Assert.Contains("\"name\":\"Globex\"", post.Body);
        Assert.Contains("\"fullName\":\"Hank Scorpio\"", post.Body);
        Assert.EndsWith("/careerservices/employers", Uri);
    }

    [Theory]
    [InlineData("https://www.example.com/jobs", "https://www.example.com/jobs")]
    [InlineData("www.example.com", "http://www.example.com/")]
    public void Visit_site_opens_the_employers_web_site(string stored, string opened)
    {
        Api.Respond("/api/CareerServicesAPI/Employers/3", new { id = 3, name = "Acme Tools", webSiteUrl = stored });
        Open("/careerservices/employers/3");
        var cut = RenderPage<EmployerDetails>(p => p.Add(x => x.id, 3));

        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Contains("Visit Site")));
        cut.FindAll("button").First(b => b.TextContent.Contains("Visit Site")).Click();

        // The opened address is the first argument of the single recorded "open" JS interop call.
        Assert.Equal(opened, JSInterop.Invocations["open"].Single().Arguments[0]);
    }

    [Fact]
    public void Employer_jobs_list_shows_the_jobs_the_service_returns()
    {
        Api.Respond("/api/CareerServicesAPI/EmployerJobs", new[] { new { id = 4, jobTitle = "Line cook", employer = "Acme Tools", isActive = true } });

        var cut = RenderPage<EmployerJobList>();

        cut.WaitForAssertion(() => Assert.Contains("Line cook", cut.Markup));
    }

    [Fact]
    public void A_new_employer_job_is_posted_and_the_page_goes_back_to_the_list()
    {
        // The reply on EmployerJobs answers the post, and the Employers list fills the employer
        // select.
        Api.Respond("/api/CareerServicesAPI/EmployerJobs", new { id = 9, jobTitle = "Welder" });
        Api.Respond("/api/CareerServicesAPI/Employers", new[] { new { id = 3, name = "Acme" } });
        Open("/careerservices/employerjobs/0");
        var cut = RenderPage<EmployerJobDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#JobTitle").Change("Welder");
        cut.WaitForAssertion(() => Assert.Contains("Acme", cut.Markup));
        // The value "0" picks the first employer listed, id 3, which the form needs before it will
        // post.
        cut.Find("#employer").Change("0");
        cut.Find("form").Submit();

        // The save completes asynchronously, so the test waits for the single post before reading
        // it.
        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var post = Sent(HttpMethod.Post)[0];
        Assert.Equal("/api/CareerServicesAPI/EmployerJobs", post.Path);
        Assert.Contains("\"jobTitle\":\"Welder\"", post.Body);
        Assert.EndsWith("/careerservices/employerjobs", Uri);
    }

    [Fact]
    public void Graduates_list_shows_the_graduates_the_service_returns()
    {
        Api.Respond("/api/CareerServicesAPI/Graduates", new[] { new { id = 5, name = "Grace Hopper", program = "Nursing" } });

        var cut = RenderPage<GraduateList>();

        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));
    }

    [Fact]
    public void Interaction_employers_list_shows_the_interactions_the_query_returns()
    {
        // The query reply is a paged envelope built as an anonymous object; the subject of its one
        // row must appear.
        Api.Respond("/api/CommunicationsAPI/InteractionEmployers/Query", new
        {
            currentPageData = new[] { new { id = 6, subject = "Job fair follow-up", employerName = "Acme Tools" } },
            totalItemCount = 1
        });

        var cut = RenderPage<InteractionEmployerList>();

        cut.WaitForAssertion(() => Assert.Contains("Job fair follow-up", cut.Markup));
    }

    [Fact]
    public void An_opened_interaction_is_saved_with_its_employer_staff_member_and_job()
    {
        // The interaction already names staff member 11 and job 12, and the employer reply lists
        // exactly those, so the page can resolve both selections.
        Api.Respond("/api/CommunicationsAPI/InteractionEmployers/6", new { id = 6, subject = "Job fair follow-up", interactionDefinitionId = 1, interactionStatusId = 1, personStaffId = 2, employerId = 3, employerStaffId = 11, employerJobId = 12, dateScheduled = new DateTime(2026, 9, 1) });
        Api.Respond("/api/CommunicationsAPI/InteractionDefinitions/1", new { id = 1, name = "Job fair follow-up", instructions = "" });
        Api.Respond("/api/CareerServicesAPI/Employers/3", new { id = 3, name = "Acme Tools", staffMembers = new[] { new { id = 11, fullName = "Hank Scorpio" } }, openPositions = new[] { new { id = 12, name = "Welder" } } });
        Open("/careerservices/interactionemployers/6");
        // This component takes its parameter as Id, unlike the lowercase id of the other details
        // pages.
        var cut = RenderPage<InteractionEmployerDetails>(p => p.Add(x => x.Id, 6));

        // The staff member's name only shows once the employer named by the interaction has been
        // loaded, so the wait covers both loads.
        cut.WaitForAssertion(() => Assert.Contains("Hank Scorpio", cut.Markup));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Put)));
        var put = Sent(HttpMethod.Put)[0];
        // The put must keep the loaded staff member and job ids, so loading the employer must not
        // clear those selections.
        Assert.Contains("\"employerStaffId\":11", put.Body);
        Assert.Contains("\"employerJobId\":12", put.Body);
    }
}
