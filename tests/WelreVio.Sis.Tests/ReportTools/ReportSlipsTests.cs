/*
 * Covers report pages that stopped on valid parameters or on a save answered with an HTML error
 * page. Render checks use the shared RenderPage helper. Save checks go through SaveShowsError,
 * which renders its own notifier, cascades it into the page, clicks the first SAVE button and
 * waits until the notifier holds the expected text. The services behind each save are NSubstitute
 * fakes returning ErrorPage, so the page gets a 500 status with an HTML body instead of JSON.
 */
using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Sevis;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.ReportTools;

/// <summary>Report pages that stopped on good input or on a server's plain error page.</summary>
public class ReportSlipsTests : ReportToolsTestContext
{
    [Fact]
    public void Clearing_house_value_mapping_renders_its_pickers_before_the_lists_arrive()
    {
        // Set so that, as the test name says, the option lists are still unanswered when the page
        // is first checked; the #withdrawn picker must already be there.
        Api.AnswersLater = true;

        var cut = RenderPage<ClearingHouseConfigurationValueMapping>(p => p.Add(x => x.Id, 0));

        Assert.NotNull(cut.Find("#withdrawn"));
    }

    [Fact]
    public void Sevis_item_detail_takes_the_batch_and_item_of_its_route()
    {
        var cut = RenderPage<SevisReportingItemDetail>(p => p.Add(x => x.BatchId, 3).Add(x => x.ItemId, 7));

        // The localization key in the markup shows that the page rendered with batch 3 and item 7
        // instead of stopping.
        Assert.Contains("SEVIS_REPORTS_AND_PROCESSING", cut.Markup);
    }

    /// <summary>The server's answer to a refused save: an error status with an HTML page, not JSON.</summary>
    private static HttpResponseMessage ErrorPage() =>
        new(HttpStatusCode.InternalServerError) { Content = new StringContent("<html><body>Server Error</body></html>", System.Text.Encoding.UTF8, "text/html") };

    /// <summary>Clicks the page's SAVE and checks the error notice it shows.</summary>
    private void SaveShowsError<TPage>(string error, Action<ComponentParameterCollectionBuilder<TPage>>? parameters = null) where TPage : IComponent
    {
        // The notifier is rendered here instead of through RenderPage so that the test keeps a
        // handle on it and can read the notice text afterwards.
        var notifier = Render<NotificationComponent>().Instance;
        var cut = Render<TPage>(p => { p.AddCascadingValue(notifier); parameters?.Invoke(p); });

        // First takes the earliest match if several buttons contain SAVE.
        cut.FindAll("button").First(b => b.TextContent.Contains("SAVE")).Click();

        cut.WaitForAssertion(() => Assert.Equal(error, notifier.GetNotificationText()));
    }

    [Fact]
    public void Configuration_saves_answered_by_an_error_page_show_the_error()
    {
        var clearingHouse = Substitute.For<IClearingHouseReportsService>();
        // The factory form of Returns builds a new response on each call, so every page reads its
        // own content.
        clearingHouse.PostClearingHouseConfigurationAsync(Arg.Any<ClearingHouseConfigurationModel>()).Returns(_ => ErrorPage());
        var sevis = Substitute.For<ISevisService>();
        sevis.PostSevisConfigurationAsync(Arg.Any<SevisConfigurationModel>()).Returns(_ => ErrorPage());
        var sscr = Substitute.For<ISSCRProcessesService>();
        sscr.PostSSCRConfigurationAsync(Arg.Any<SSCRConfigurationModel>()).Returns(_ => ErrorPage());
        Services.AddSingleton(clearingHouse).AddSingleton(sevis).AddSingleton(sscr);

        // The clearing house page words its failure differently from the other two, so each call
        // names its own expected text.
        SaveShowsError<ClearingHouseConfigurationDetails>("Failed to create clearing house configuration");
        SaveShowsError<SevisConfigurationDetails>("Failed to create configuration");
        SaveShowsError<SSCRConfigurationDetails>("Failed to create configuration");
    }

    [Fact]
    public void Sscr_error_correction_update_answered_by_an_error_page_shows_the_error_and_refreshes_the_grid()
    {
        var service = Substitute.For<ISSCRProcessesService>();
        service.PutSSCRErrorCorrectionAsync(5, Arg.Any<SSCRErrorCorrectionModel>()).Returns(_ => ErrorPage());
        Services.AddSingleton(service);
        var refreshed = 0;

        // Route id 5 matches the id the PutSSCRErrorCorrectionAsync stub expects; any other id
        // would not reach the stubbed error page.
        SaveShowsError<SSCRErrorCorrectionDetails>("Failed to update", p => p.Add(x => x.id, 5)
            .Add(x => x._entity, new SSCRErrorCorrectionModel { Id = 9, NewDataModel = new SSCR001Model() })
            .Add(x => x.UpdateSSCRErrorCorrectionGrid, _ => refreshed++));

        // The grid refresh callback must run exactly once, even though the update failed.
        Assert.Equal(1, refreshed);
    }

    [Fact]
    public void Sscr_error_correction_grid_renders_before_a_row_is_opened()
    {
        var cut = RenderPage<SSCRErrorCorrectionGrid>(p => p.Add(x => x.Id, 5));

        // A column header key in the markup shows that the grid rendered before any row was
        // opened.
        cut.WaitForAssertion(() => Assert.Contains("HAS_DATA_BEEN_UPDATED", cut.Markup));
    }
}
