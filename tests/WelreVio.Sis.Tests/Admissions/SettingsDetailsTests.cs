/*
 * Drives three admissions settings forms through a save and checks the request each one sends. A
 * new lead source is posted and the page returns to its list, an edited high school is put with
 * its id, and the institution settings are read and put back. Each test registers the replies the
 * form reads, sets fields through Change, submits, and inspects the single request of the expected
 * method.
 */
using Bunit;
using WelreVio.Sis.Admissions.Components;
using WelreVio.Sis.Admissions.Components.Configuration.LeadSources;
using WelreVio.Sis.Admissions.Components.HighSchools;

namespace WelreVio.Sis.Tests.Admissions;

/// <summary>Each admissions settings form sends the model it holds to its service's API.</summary>
public class SettingsDetailsTests : AdmissionsTestContext
{
    [Fact]
    public void A_new_lead_source_is_posted_and_the_page_goes_back_to_the_list()
    {
        Api.Respond("/api/AdmissionsAPI/ReferenceTypes/LeadCategories", new[] { new { id = 2, name = "Events" } });
        // The start URI ends in /0 for a new record. After the save, the test expects that segment
        // dropped, leaving the list path.
        Open("/settings/config/0/admissions/leadsources/0");
        var cut = RenderPage<LeadSourceDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Open house");
        cut.WaitForAssertion(() => Assert.Contains("Events", cut.Markup));
        // Picks the first listed category, id 2. Without it the form refuses to post.
        cut.Find("#LeadCategoryId").Change("0");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/AdmissionsAPI/LeadSources", post.Path);
        Assert.Contains("\"name\":\"Open house\"", post.Body);
        Assert.EndsWith("/settings/config/0/admissions/leadsources", Uri);
    }

    [Fact]
    public void An_edited_high_school_is_put_with_its_id()
    {
        Api.Respond("/api/AdmissionsAPI/HighSchools/5", new { id = 5, name = "Lincoln High", code = "LH", isActive = true });
        var cut = RenderPage<HighSchoolDetails>(p => p.Add(x => x.id, 5));

        // The wait ends only once the loaded name fills the field, so the Change below edits the
        // loaded record and not an empty one.
        cut.WaitForAssertion(() => Assert.Equal("Lincoln High", cut.Find("#Name").GetAttribute("value")));
        cut.Find("#Name").Change("Lincoln Senior High");
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal("/api/AdmissionsAPI/HighSchools", put.Path);
        // The PUT goes to the collection path rather than HighSchools/5, so the id travels only in
        // the body.
        Assert.Contains("\"id\":5", put.Body);
        Assert.Contains("\"name\":\"Lincoln Senior High\"", put.Body);
    }

    [Fact]
    public void Admissions_settings_read_and_save_the_auto_assign_advisor_setting()
    {
        Api.Respond("/api/SystemConfigurationAPI/Institutions/Settings", new[] { new { name = "AutoAssignAdvisor", value = "True" } });
        var cut = RenderPage<AdmissionsSettings>();

        // The stored value "True" must render as a checked box, and the put sends the same name
        // and value back.
        cut.WaitForAssertion(() => Assert.True(cut.Find("#autoassignadvisor").HasAttribute("checked")));
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal("/api/SystemConfigurationAPI/Institutions/Settings", put.Path);
        Assert.Contains("\"name\":\"AutoAssignAdvisor\"", put.Body);
        Assert.Contains("\"value\":\"True\"", put.Body);
    }
}
