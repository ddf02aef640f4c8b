/*
 * Checks that the lead source form blocks a save while no category is picked and posts once one
 * is. The first submit sends nothing and the markup names LeadCategoryId; the second submit sends
 * the chosen category's id.
 */
using Bunit;
using WelreVio.Sis.Admissions.Components.Configuration.LeadSources;

namespace WelreVio.Sis.Tests.Admissions;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : AdmissionsTestContext
{
    [Fact]
    public void A_lead_source_without_its_category_is_refused_and_saves_once_picked()
    {
        Api.Respond("/api/AdmissionsAPI/ReferenceTypes/LeadCategories", new[] { new { id = 2, name = "Events" } });
        var cut = RenderPage<LeadSourceDetails>(p => p.Add(x => x.id, 0));
        cut.Find("#Name").Change("Open house");

        cut.Find("form").Submit();
        // This is checked right after submit with no wait, so the refusal must happen without any
        // request going out.
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("LeadCategoryId", cut.Markup);

        cut.WaitForAssertion(() => Assert.Contains("Events", cut.Markup));
        // The select value "0" is not the id: the post must carry 2, the id of the only category
        // the reply lists.
        cut.Find("#LeadCategoryId").Change("0");
        cut.Find("form").Submit();
        Assert.Contains("\"leadCategoryId\":2", Assert.Single(Sent(HttpMethod.Post)).Body);
    }
}
