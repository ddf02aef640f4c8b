/*
 * Drives one statement batch, id 42, whose summary and lines are primed with a status code chosen
 * per test. Actions are started by clicking buttons found through their localized texts. The tests
 * then deserialize the PUT bodies with web JSON options and check the status, the late-fee type or
 * the lines marked to post. Select all saves the lines to the details path, while cancel and post
 * save the summary to the batch path.
 */
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.StudentAccounts.Components.StatementProcessing;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>Statement processing: one statement batch, its lines, and posting or canceling it.</summary>
public class StatementProcessingTests : StudentAccountsTestContext
{
    /// <summary>
    /// The batch summary path; the lines are read and saved under its Details sub-path.
    /// </summary>
    private const string Batch = "/api/StudentAccountsAPI/StatementGenerationProcess/Summaries/42";

    /// <summary>
    /// Looks up the localized text for a key from the test container, so button searches match
    /// exactly what the page renders.
    /// </summary>
    private string Text(string key) => Services.GetRequiredService<IStringLocalizer<SharedResourceStrings>>()[key];

    private IRenderedComponent<StatementGenerationBatchDetail> RenderBatch(string statusCode)
    {
        // Two lines with balances 100 and 50; only the second is already marked to post. The
        // status code is the test's choice, and the shown name stays Open either way.
        Api.Respond($"{Batch}/Details", new StatementProcessingSummaryModel
        {
            Id = 42,
            StatusCode = statusCode,
            StatusName = "Open",
            Details =
            [
                new StatementProcessingDetailModel { BatchDetailId = 1, StudentId = 7, Fullname = "Ana Diaz", Balance = 100m },
                new StatementProcessingDetailModel { BatchDetailId = 2, StudentId = 8, Fullname = "Luis Mora", Balance = 50m, IsOkToPost = true },
            ]
        });
        var cut = RenderPage<StatementGenerationBatchDetail>(p => p.Add(x => x.BatchId, 42));
        // Waiting for the second line's name ensures the lines have rendered before the caller
        // acts.
        cut.WaitForAssertion(() => Assert.Contains("Luis Mora", cut.Markup));
        return cut;
    }

    /// <summary>
    /// Clicks the first button whose text contains the given text; First throws if none matches,
    /// which fails the test.
    /// </summary>
    private static void Click<T>(IRenderedComponent<T> cut, string text) where T : Microsoft.AspNetCore.Components.IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Contains(text)).Click();

    [Fact]
    public void A_batch_shows_its_number_and_student_lines()
    {
        var cut = RenderBatch("O");

        // The batch number is shown as 42 padded with zeros to eight digits.
        Assert.Contains("00000042", cut.Markup);
        Assert.Contains("Ana Diaz", cut.Markup);
    }

    [Fact]
    public void Select_all_marks_every_line_to_post_at_its_balance_and_saves_them()
    {
        var cut = RenderBatch("O");

        // After select all, each line is marked to post with OkToPostAmount equal to its balance,
        // 100 and 50, and the lines are PUT once, wrapped in SaveInfo under Data.
        Click(cut, Text("SELECT_ALL"));

        cut.WaitForAssertion(() =>
        {
            var (_, body) = Assert.Single(Sent(HttpMethod.Put), r => r.Path == $"{Batch}/Details");
            var lines = JsonSerializer.Deserialize<SaveInfo<List<StatementProcessingDetailModel>>>(body!, JsonSerializerOptions.Web)!.Data;
            Assert.Equal([(true, 100m), (true, 50m)], lines.Select(l => (l.IsOkToPost, l.OkToPostAmount)));
        });
    }

    [Fact]
    public void Canceling_a_batch_puts_it_canceled_and_goes_back_to_the_batches()
    {
        var cut = RenderBatch("N");

        Click(cut, Text("CANCEL_BATCH"));
        // Cancel first shows a confirmation form; wrapping Find in WaitForAssertion retries until
        // that form exists, and then submits it once.
        cut.WaitForAssertion(() => cut.Find("form").Submit());

        cut.WaitForAssertion(() =>
        {
            var (_, body) = Assert.Single(Sent(HttpMethod.Put), r => r.Path == Batch);
            // The summary is PUT to the batch path with status X, and the page then returns to the
            // batches list.
            Assert.Equal("X", JsonSerializer.Deserialize<StatementProcessingSummaryModel>(body!, JsonSerializerOptions.Web)!.StatusCode);
            Assert.EndsWith("/studentaccounts/statementprocessing", Navigation.Uri);
        });
    }

    [Fact]
    public void Posting_a_batch_sends_the_late_fee_type_chosen_on_the_post_form()
    {
        // Active transaction types are primed, and Late fee, id 6, is the only one offered.
        Api.Respond("/api/StudentAccountsAPI/TransactionTypes?activeOnly=True", new[] { new TransactionTypeListModel { Id = 6, Name = "Late fee", ChargeOrPayment = "C" } });
        var cut = RenderBatch("O");

        Click(cut, Text("POST_BATCH"));
        // The late-fee select is changed to the value 0, and the PUT body is then expected to
        // carry type 6.
        cut.WaitForAssertion(() => cut.Find("#lateFeeTransactionTypeId").Change("0"));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() =>
        {
            var (_, body) = Assert.Single(Sent(HttpMethod.Put), r => r.Path == Batch);
            Assert.Equal(6, JsonSerializer.Deserialize<StatementProcessingSummaryModel>(body!, JsonSerializerOptions.Web)!.LateFeeTransactionTypeId);
        });
    }

    [Fact]
    public void Only_an_open_batch_can_be_posted()
    {
        // With status N the post button is rendered but carries the disabled attribute, while
        // tests using O can post.
        var cut = RenderBatch("N");

        var post = cut.FindAll("button").First(b => b.TextContent.Contains(Text("POST_BATCH")));

        Assert.True(post.HasAttribute("disabled"));
    }
}
