/*
 * Covers the SEVIS reporting pages, which read and write batches through the communications API:
 * the batch list, the batch detail, cancelling a batch and previewing an item. Each test stubs the
 * batch endpoints, renders the page with its route values and waits for the data before acting.
 * Buttons are found by localized text taken from the same string localizer the pages use, so the
 * tests keep working whatever the resource value is. Writes are checked through Sent, by method,
 * path and the camel-case JSON body.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Sevis;

namespace WelreVio.Sis.Tests.ReportTools;

/// <summary>SEVIS reporting batches come from the communications API.</summary>
public class SevisReportingTests : ReportToolsTestContext
{
    [Fact]
    public void Batch_list_shows_the_current_batches()
    {
        Api.Respond("/api/CommunicationsAPI/SevisReports/Batches", new[]
        {
            new SevisBatchModel { Id = 9, TransactionNumber = "TX-0009", FileName = "batch9.xml", StatusName = "Pending" }
        });

        var cut = RenderPage<SevisReportingBatchList>();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("TX-0009", cut.Markup);
            Assert.Contains("batch9.xml", cut.Markup);
        });
    }

    [Fact]
    public void Batch_detail_lists_the_students_of_the_batch()
    {
        Api.Respond("/api/CommunicationsAPI/SevisReports/Batches/9", new SevisBatchModel
        {
            Id = 9,
            TransactionNumber = "TX-0009",
            Data = [new SevisBatchDetailModel { Id = 1, StudentName = "Grace Hopper", SevisId = "N0001234567" }]
        });

        // The route parameter is named batchId in lower camel case, and its value 9 picks the
        // Batches/9 endpoint.
        var cut = RenderPage<SevisReportingBatchDetail>(p => p.Add(x => x.batchId, 9));

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("TX-0009", cut.Markup);
            Assert.Contains("Grace Hopper", cut.Markup);
        });
    }

    [Fact]
    public void Cancelling_a_batch_puts_its_id_with_status_X()
    {
        Api.Respond("/api/CommunicationsAPI/SevisReports/Batches/9", new SevisBatchModel { Id = 9, TransactionNumber = "TX-0009" });
        var cut = RenderPage<SevisReportingBatchDetail>(p => p.Add(x => x.batchId, 9));
        cut.WaitForAssertion(() => Assert.Contains("TX-0009", cut.Markup));

        // The cancel button has no text of its own, so it is found by its localized title.
        var title = Services.GetRequiredService<IStringLocalizer<SharedResourceStrings>>()["CANCEL_THIS_BATCH"].Value;
        cut.FindAll("button").First(b => b.GetAttribute("title") == title).Click();

        cut.WaitForAssertion(() =>
        {
            // Cancelling sends exactly one PUT, to the collection path, with the batch Id in the
            // body rather than in the URL.
            var put = Assert.Single(Sent(HttpMethod.Put));
            Assert.Equal("/api/CommunicationsAPI/SevisReports/Batches", put.Path);
            Assert.Contains("\"id\":9", put.Body);
            // "X" is the status the page sends for a cancelled batch.
            Assert.Contains("\"status\":\"X\"", put.Body);
        });
    }

    [Fact]
    public void Item_preview_posts_the_terms_picked_in_the_selection_form()
    {
        // Terms are stubbed as anonymous objects, so only their camel-case names have to match the
        // client model.
        Api.Respond("/api/AcademicsAPI/Terms", new[]
        {
            new { id = 5, name = "Fall 2026", code = "F26", isActive = true },
            new { id = 7, name = "Spring 2027", code = "S27", isActive = true }
        });
        // The stubbed batch answer gives the page a transaction number to display.
        Api.Respond("/api/CommunicationsAPI/SevisReports/Batches", new { transactionNumber = "TX-0010" });
        var cut = RenderPage<SevisReportingItemDetail>(p => p.Add(x => x.BatchId, 9).Add(x => x.ItemId, 1));
        // Two selects must list the terms, one for the current term and one for the next, before
        // either is changed.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("select").Count(s => s.TextContent.Contains("Spring 2027"))));

        var termBoxes = cut.FindAll("select").Where(s => s.TextContent.Contains("Spring 2027")).ToList();
        termBoxes[0].Change(termBoxes[0].QuerySelectorAll("option").First(o => o.TextContent == "Fall 2026").GetAttribute("value"));
        // The selects are looked up again, since the first change re-renders the form.
        termBoxes = cut.FindAll("select").Where(s => s.TextContent.Contains("Spring 2027")).ToList();
        termBoxes[1].Change(termBoxes[1].QuerySelectorAll("option").First(o => o.TextContent == "Spring 2027").GetAttribute("value"));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() =>
        {
            var post = Assert.Single(Sent(HttpMethod.Post), r => r.Path == "/api/CommunicationsAPI/SevisReports/Batches");
            // The first picker becomes termId and the second nextTermId, so Fall (5) and Spring
            // (7) must not be swapped.
            Assert.Contains("\"termId\":5", post.Body);
            Assert.Contains("\"nextTermId\":7", post.Body);
        });
    }
}
