/*
 * Checks that the employer job form refuses a post while no employer is picked. The first submit
 * sends nothing and the markup names EmployerId. Picking the first listed employer then lets the
 * second submit post it.
 */
using Bunit;
using WelreVio.Sis.CareerServices.Components.EmployerJobs;

namespace WelreVio.Sis.Tests.CareerServices;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : CareerServicesTestContext
{
    [Fact]
    public void An_employer_job_without_its_employer_is_refused_and_saves_once_picked()
    {
        Api.Respond("/api/CareerServicesAPI/EmployerJobs", new { id = 9, jobTitle = "Welder" });
        Api.Respond("/api/CareerServicesAPI/Employers", new[] { new { id = 3, name = "Acme" } });
        var cut = RenderPage<EmployerJobDetails>(p => p.Add(x => x.id, 0));
        cut.Find("#JobTitle").Change("Welder");

        cut.Find("form").Submit();
        // This is checked right after submit with no wait, so the refusal must happen without
        // sending a request.
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("EmployerId", cut.Markup);

        cut.WaitForAssertion(() => Assert.Contains("Acme", cut.Markup));
        // The select value "0" maps to the only employer listed, so the post must carry employerId
        // 3.
        cut.Find("#employer").Change("0");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("\"employerId\":3", Assert.Single(Sent(HttpMethod.Post)).Body));
    }
}
