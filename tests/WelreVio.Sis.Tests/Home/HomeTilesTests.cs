/*
 * Checks that the reports tile keeps only the custom reports flagged for the home page and links
 * each one to its report page by Id, after the constructor registers the localization, Telerik,
 * user, notification, authorization and Blazor services the tile needs.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.SummaryPages;

namespace WelreVio.Sis.Tests.Home;

public class HomeTilesTests : BunitTestContext
{
    public HomeTilesTests()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
    }

    [Fact]
    public void ReportsTile_lists_only_reports_marked_for_the_home_page()
    {
        // One report is flagged for the home page and one is not, so the test can see the filter
        // work in both directions.
        Api.Respond("/api/SystemConfigurationAPI/CustomReports", new[]
        {
            new ReportDefinitionModel { Id = 7, ReportTitle = "Enrollment", AddToHomePage = true },
            new ReportDefinitionModel { Id = 8, ReportTitle = "Hidden", AddToHomePage = false },
        });

        var tile = Render<ReportsTile>();

        tile.WaitForAssertion(() => Assert.Contains("Enrollment", tile.Markup));
        Assert.DoesNotContain("Hidden", tile.Markup);
        // The link is built from report Id 7 under the custom reports route.
        Assert.Equal("/reportingtools/customreports/7", tile.Find("a").GetAttribute("href"));
    }
}
