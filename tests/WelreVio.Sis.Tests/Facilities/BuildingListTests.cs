/*
 * Checks that the buildings list shows its canned rows. It also checks that ADD_NEW opens the
 * new-building page, id 0, of the institution passed to the list, even when the address names
 * another institution.
 */
using Bunit;
using WelreVio.Sis.Facilities.Components.Buildings;

namespace WelreVio.Sis.Tests.Facilities;

/// <summary>The buildings list of an institution's settings.</summary>
public class BuildingListTests : FacilitiesTestContext
{
    [Fact]
    public void The_buildings_list_shows_the_buildings_and_adds_one_under_its_institution()
    {
        Api.Respond("/api/FacilitiesAPI/Buildings", new[] { new { id = 1, name = "North Hall", code = "NH", isActive = true } });
        Open("/settings/config/3/facilities/buildings");

        var cut = RenderPage<BuildingList>(p => p.Add(x => x.institutionId, 3));
        cut.WaitForAssertion(() => Assert.Contains("North Hall", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();

        // The navigation follows the click, so the address is checked inside a retried wait.
        cut.WaitForAssertion(() => Assert.EndsWith("/settings/config/3/facilities/buildings/0", Uri));
    }

    [Fact]
    public void Adding_opens_the_detail_page_of_the_lists_institution_not_of_the_address()
    {
        // The address names institution 1 while the parameter is 3; the new page must use 3.
        Open("/settings/config/1/facilities/buildings");

        var cut = RenderPage<BuildingList>(p => p.Add(x => x.institutionId, 3));
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();

        cut.WaitForAssertion(() => Assert.EndsWith("/settings/config/3/facilities/buildings/0", Uri));
    }
}
