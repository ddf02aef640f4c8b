/*
 * Checks the system configuration list pages. Each simple list shows the name from its one API
 * answer. The place lists for counties, municipalities and zip codes ask for states and counties
 * by the country and state picked. The pickers are moved to one option, away and back, and the
 * last GET must follow the final choice. The county form tests check that the form's own country
 * picker leaves the page's state list alone, and that each municipality row keeps its own pick.
 */
using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes;
using WelreVio.Sis.SystemConfiguration.Components.Statuses;
using WelreVio.Sis.SystemConfiguration.Components.Workflows;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>Each settings list shows what its service reads from the API.</summary>
public class SettingsListsTests : SystemConfigurationTestContext
{
    [Fact]
    public void Terms_of_use_list_shows_the_consent_forms()
    {
        // Each list test sets one row for the list's path and waits for its name. With the fake's
        // default empty array the list would have no rows.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/TermsOfUse", new[] { new TermOfUseListModel { Id = 1, Name = "Privacy consent" } });
        var cut = RenderPage<TermsOfUseList>();
        cut.WaitForAssertion(() => Assert.Contains("Privacy consent", cut.Markup));
    }

    [Fact]
    public void Institution_list_shows_the_institutions()
    {
        Api.Respond("/api/SystemConfigurationAPI/Institutions", new[] { new InstitutionModel { Id = 1, Name = "North College" } });
        var cut = RenderPage<InstitutionList>();
        cut.WaitForAssertion(() => Assert.Contains("North College", cut.Markup));
    }

    [Fact]
    public void Roles_list_shows_the_roles()
    {
        Api.Respond("/api/SystemConfigurationAPI/Roles", new[] { new RoleListModel { Id = 4, Name = "Registrar" } });
        var cut = RenderPage<RolesList>();
        cut.WaitForAssertion(() => Assert.Contains("Registrar", cut.Markup));
    }

    [Fact]
    public void Users_list_shows_the_users()
    {
        Api.Respond("/api/SystemConfigurationAPI/Users", new[] { new UserListModel { Id = 9, Name = "Ada Byron", Username = "ada" } });
        var cut = RenderPage<UsersList>();
        cut.WaitForAssertion(() => Assert.Contains("Ada Byron", cut.Markup));
    }

    [Fact]
    public void Announcement_list_shows_the_announcements()
    {
        Api.Respond("/api/SystemConfigurationAPI/Announcements", new[] { new AnnouncementListModel { Id = 2, Name = "Campus closed" } });
        var cut = RenderPage<AnnouncementList>();
        cut.WaitForAssertion(() => Assert.Contains("Campus closed", cut.Markup));
    }

    [Fact]
    public void Status_list_shows_the_student_status_codes()
    {
        Api.Respond("/api/SystemConfigurationAPI/Statuses", new[] { new StatusModel { Id = 5, Name = "Enrolled", IsActive = true } });
        var cut = RenderPage<StatusList>();
        cut.WaitForAssertion(() => Assert.Contains("Enrolled", cut.Markup));
    }

    [Fact]
    public void Relationship_type_list_shows_the_types()
    {
        Api.Respond("/api/SystemConfigurationAPI/RelationshipTypes", new[] { new RelationshipTypeModel { Id = 3, Name = "Guardian" } });
        var cut = RenderPage<RelationshipTypeList>();
        cut.WaitForAssertion(() => Assert.Contains("Guardian", cut.Markup));
    }

    [Theory]
    [InlineData(typeof(CountiesList))]
    [InlineData(typeof(MunicipalitiesList))]
    [InlineData(typeof(ZipcodesList))]
    public void Place_list_reads_the_country_and_state_picked_after_earlier_ones(Type page)
    {
        // States are set only for country 1, so a States request for any other country gets an
        // empty array.
        Api.Respond("/api/SystemConfigurationAPI/Countries", new[] { new CountryModel { Id = 1, Name = "Canada" }, new CountryModel { Id = 2, Name = "Mexico" } });
        Api.Respond("/api/SystemConfigurationAPI/Countries/1/States", new[] { new StateModel { Id = 10, CountryId = 1, Name = "Ontario" }, new StateModel { Id = 11, CountryId = 1, Name = "Quebec" } });
        // The page type comes from the theory data, so the component is opened through a render
        // fragment and no notifier is cascaded.
        var cut = Render(b => { b.OpenComponent(0, page); b.CloseComponent(); });
        // Three options means the two countries have loaded along with one more entry. In the
        // changes below, 0 stands for Canada and 1 for Mexico.
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("#countryId option").Count));

        cut.Find("#countryId").Change("0");
        cut.Find("#countryId").Change("1");
        cut.Find("#countryId").Change("0");

        // The picks go Canada, Mexico, Canada, so the last States request must be the one for
        // country 1, even though country 2 was asked for in between.
        Assert.Equal("/api/SystemConfigurationAPI/Countries/1/States", Sent(HttpMethod.Get).Last(r => r.Path.EndsWith("/States")).Path);
        Assert.Equal("Canada", cut.FindAll("#countryId option").Single(o => o.HasAttribute("selected")).TextContent);

        // The same pattern on the state picker goes Ontario, Quebec, Ontario, so the last Counties
        // request must be for state 10 of country 1, whichever of the three pages is rendered.
        cut.Find("#stateId").Change("0");
        cut.Find("#stateId").Change("1");
        cut.Find("#stateId").Change("0");

        Assert.Equal("/api/SystemConfigurationAPI/Countries/1/States/10/Counties", Sent(HttpMethod.Get).Last(r => r.Path.EndsWith("/Counties")).Path);
    }

    [Fact]
    public void County_form_country_leaves_the_page_state_list_to_the_page_country()
    {
        Api.Respond("/api/SystemConfigurationAPI/Countries", new[] { new CountryModel { Id = 1, Name = "Canada" }, new CountryModel { Id = 2, Name = "Mexico" } });
        Api.Respond("/api/SystemConfigurationAPI/Countries/1/States", new[] { new StateModel { Id = 10, CountryId = 1, Name = "Ontario" } });
        // Both countries have states here, so a state list filled from the wrong country would
        // show Jalisco where only Ontario belongs.
        Api.Respond("/api/SystemConfigurationAPI/Countries/2/States", new[] { new StateModel { Id = 20, CountryId = 2, Name = "Jalisco" } });
        var cut = RenderPage<CountiesList>();
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("#countryId option").Count));
        // The page's country is set to Canada before the add form opens.
        cut.Find("#countryId").Change("0");
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();

        // Picking Mexico in the form's own country picker must fill only the form's state list.
        cut.Find("form #countryId").Change("1");

        cut.WaitForAssertion(() => Assert.Contains("Jalisco", cut.Find("form #stateId").TextContent));
        // The first #stateId, the page's own, must still list just a blank option and Ontario.
        Assert.Equal(new[] { "", "Ontario" }, cut.FindAll("#stateId")[0].QuerySelectorAll("option").Select(o => o.TextContent));
    }

    [Fact]
    public void New_county_keeps_each_municipality_picked_in_its_own_row()
    {
        Api.Respond("/api/SystemConfigurationAPI/Countries", new[] { new CountryModel { Id = 1, Name = "Canada" } });
        // Municipalities are read per country, and here country 1 has two.
        Api.Respond("/api/SystemConfigurationAPI/Countries/1/Municipalities", new[] { new MunicipalityModel { Id = 5, Name = "Ottawa" }, new MunicipalityModel { Id = 6, Name = "Toronto" } });
        var cut = RenderPage<CountiesList>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("#countryId option").Count));
        cut.Find("#countryId").Change("0");
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();
        var addMunicipality = () => cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW_MUNICIPALITY")).Click();
        addMunicipality();
        addMunicipality();

        // Row 0 is clicked and its select set to 0, then row 1 is clicked and set to 1, so the
        // rows should end with Ottawa (5) and Toronto (6).
        for (var row = 0; row < 2; row++)
        {
            cut.FindAll("form tbody tr")[row].Click();
            cut.Find("form tbody select").Change(row.ToString());
            cut.Find("form tbody select").Click();
        }
        cut.Find("form").Submit();

        // The last POST is the county save. Finding both municipality ids in it shows each row
        // kept its own pick, and the second pick did not overwrite the first.
        var post = Sent(HttpMethod.Post).Last();
        Assert.Contains("\"municipalityId\":5", post.Body);
        Assert.Contains("\"municipalityId\":6", post.Body);
    }
}
