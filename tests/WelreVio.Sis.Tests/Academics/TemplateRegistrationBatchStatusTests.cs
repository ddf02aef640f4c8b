/*
 * Tests two academics processes. Choosing a template and pressing CONTINUE must navigate to that
 * template's registration, and a batch status change must POST the new status of each student its
 * search finds. Every answer the pages read is registered by path first, and each step waits for
 * the data that the next choice needs.
 */
using Bunit;
using WelreVio.Sis.Academics.Components.Registration;
using WelreVio.Sis.Academics.Components.Statuses;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>
/// The course registration process by template: CONTINUE opens the chosen template's registration; and the batch status
/// change of students found by criteria (not applicants) posts each student's change.
/// </summary>
public class TemplateRegistrationBatchStatusTests : AcademicsTestContext
{
    /// <summary>
    /// Prefix of the academics endpoints that the answers and the checks share.
    /// </summary>
    private const string Academics = "/api/AcademicsAPI/";

    [Fact]
    public void Continue_after_choosing_a_template_opens_its_registration()
    {
        // Only active templates are requested, so the answer is registered under the
        // activeOnly=True query.
        Api.Respond(Academics + "CourseTemplates?activeOnly=True", new[] { new { id = 7, code = "FY", name = "First year", isActive = true } });
        Open("/academics/registration");
        var cut = RenderPage<CourseRegistrationProcess>();
        cut.WaitForAssertion(() => Assert.Contains("TEMPLATE", cut.Markup));

        // The first select is set to value 1, after which the template choices load. Value 0 in
        // the second select picks the only template, and the URL must carry its id 7 rather than
        // that value.
        cut.FindAll("select")[0].Change("1");
        cut.WaitForAssertion(() => Assert.Contains("First year", cut.Markup));
        cut.FindAll("select")[1].Change("0");
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "CONTINUE").Click();

        Assert.EndsWith("/academics/registration/templateregistration/7", Uri);
    }

    [Fact]
    public void Batch_status_change_posts_the_new_status_of_the_students_found()
    {
        Api.Respond("/api/SystemConfigurationAPI/Statuses", new[]
        {
            new { id = 3, code = "AT", name = "Attending", statusTypeId = 50 },
            new { id = 4, code = "WD", name = "Withdrawn", statusTypeId = 60 },
        });
        Api.Respond("/api/SystemConfigurationAPI/Campuses", new[] { new { id = 1, code = "M", name = "Main" } });
        Api.Respond(Academics + "Students/Search", new[] { new { id = 31, name = "Grace Hopper", campusName = "Main", statusName = "Attending" } });
        Api.Respond(Academics + "Students/31/ValidStatusTransitions", new[] { new { id = 4, code = "WD", name = "Withdrawn", statusTypeId = 60 } });
        Api.Respond(Academics + "StudentStatusChangeReasons/Status/4", new[] { new { id = 9, code = "MV", name = "Moved" } });
        var cut = RenderPage<BatchStatusChange>();
        cut.WaitForAssertion(() => Assert.Contains("Attending", cut.Markup));

        // Status and campus are both set to value 0 before the search is submitted, and the found
        // student must then appear.
        cut.Find("#status").Change("0");
        cut.Find("#campus").Change("0");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("Grace Hopper", cut.Markup));
        // The row's new-status select is the last select, other than #status, that offers
        // Withdrawn, which comes from the student's valid transitions. Choosing it loads the
        // reasons for status 4, so Moved must appear.
        cut.FindAll("select").Last(s => s.Id != "status" && s.QuerySelectorAll("option").Any(o => o.TextContent.Trim() == "Withdrawn")).Change("0");
        cut.WaitForAssertion(() => Assert.Contains("Moved", cut.Markup));
        cut.Find("#reasonid").Change("0");
        cut.FindAll("button").Single(b => b.TextContent.Trim().EndsWith("POST")).Click();

        // The POST is expected on student 31's Statuses path, with statusId 4 as the Withdrawn
        // status chosen.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == Academics + "Students/31/Statuses"));
        Assert.Contains("\"statusId\":4", Sent(HttpMethod.Post).Single(r => r.Path.EndsWith("Students/31/Statuses")).Body);
    }
}
