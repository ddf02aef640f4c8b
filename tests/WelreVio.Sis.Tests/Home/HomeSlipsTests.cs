/*
 * Checks that the user profile page fills the last-name input from a profile answer written as an
 * anonymous object, so only the camel-case JSON names tie the response to the field.
 */
using Bunit;
using WelreVio.Sis.Tests.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages;

namespace WelreVio.Sis.Tests.Home;

/// <summary>Top-row pages that stopped on good input.</summary>
public class HomeSlipsTests : SystemConfigurationTestContext
{
    [Fact]
    public void User_profile_shows_the_last_name()
    {
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new { personId = 3, lastName = "Lovelace", emailAddress = "ann@example.edu" });

        var cut = RenderPage<UserProfile>();

        // Waits for the asynchronous profile load and then reads the input's value attribute, not
        // its text.
        cut.WaitForAssertion(() => Assert.Equal("Lovelace", cut.Find("#LastName").GetAttribute("value")));
    }
}
