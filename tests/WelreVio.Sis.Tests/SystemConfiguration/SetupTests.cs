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
        var cut = RenderPage<ApiUserDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Username").Change("lms-sync");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/Tenants/TenantUsers" && r.Body!.Contains("\"username\":\"lms-sync\"")));
    }
}
