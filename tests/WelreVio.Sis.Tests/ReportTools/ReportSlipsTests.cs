/*
 * Render checks for two report pages: one must show its pickers before its lookup lists load, the
 * other must render from route values alone.
 */
using Bunit;
using WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Sevis;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse;

namespace WelreVio.Sis.Tests.ReportTools;

/// <summary>Report pages that stopped on good input.</summary>
public class ReportSlipsTests : ReportToolsTestContext
{
    [Fact]
    public void Clearing_house_value_mapping_renders_its_pickers_before_the_lists_arrive()
    {
        Api.AnswersLater = true;

        // Id 0 stands for a mapping that has no saved data yet.
        var cut = RenderPage<ClearingHouseConfigurationValueMapping>(p => p.Add(x => x.Id, 0));

        // Checked right after rendering, without waiting, so the picker must exist before any
        // stubbed list has answered.
        Assert.NotNull(cut.Find("#withdrawn"));
    }

    [Fact]
    public void Sevis_item_detail_takes_the_batch_and_item_of_its_route()
    {
        // Batch 3 and item 7 are given only as route parameters; no endpoint is stubbed for them.
        var cut = RenderPage<SevisReportingItemDetail>(p => p.Add(x => x.BatchId, 3).Add(x => x.ItemId, 7));

        Assert.Contains("SEVIS_REPORTS_AND_PROCESSING", cut.Markup);
    }
}
