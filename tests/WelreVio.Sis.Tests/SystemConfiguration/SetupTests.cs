/*
 * Tests the setup pages. Setup shows the organization that is already stored. ApiUserDetails with
 * id 0 creates a new API user from a chosen system user and posts it to the tenant users. Without
 * a chosen username, the form shows a validation message and posts nothing.
 */
using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

public class SetupTests : SystemConfigurationTestContext
{
    [Fact]
    public void Setup_shows_the_organization_already_set_up()
    {
        Api.Respond("/api/SystemConfigurationAPI/Organization", new OrganizationModel { Id = 1, Name = "Welre Schools" });
        var cut = RenderPage<Setup>();
        cut.WaitForAssertion(() => Assert.Contains("Welre Schools", cut.Markup));
    }

    [Fact]
    public void A_new_api_user_is_posted_to_the_tenant_users()
    {
        // Users are offered from the active-only list. The user's Code, "lms-sync", is what
        // becomes the API username.
        Api.Respond("/api/SystemConfigurationAPI/Users?activeOnly=True", new[] { new UserListModel { Id = 4, Code = "lms-sync", Name = "LMS sync" } });
        // The POST reply returns the created user with its new Id, 8.
        Api.Respond("/api/Tenants/TenantUsers", new ApiUserModel { Id = 8, Username = "lms-sync", IsActive = true });
        var cut = RenderPage<ApiUserDetails>(p => p.Add(x => x.id, 0));

        // Waits until the options have loaded, because the select is empty before the reply
        // arrives.
        cut.WaitForAssertion(() => Assert.Contains("lms-sync", cut.Find("select").TextContent));
        // The combo box offers the users by position; the first user is option 0.
        cut.Find("select").Change("0");
        cut.Find("form").Submit();

        // The posted username comes from the chosen user's Code, not its Name.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/Tenants/TenantUsers" && r.Body!.Contains("\"username\":\"lms-sync\"")));
    }

    [Fact]
    public void An_api_user_without_a_username_is_not_saved()
    {
        // With id 0 and no user list reply, the form starts empty.
        var cut = RenderPage<ApiUserDetails>(p => p.Add(x => x.id, 0));

        cut.Find("form").Submit();

        Assert.Empty(Sent(HttpMethod.Post));
        // Form validation blocks the submit, so no POST is made and a validation message is shown
        // instead.
        Assert.Contains("validation-message", cut.Markup);
    }
}
