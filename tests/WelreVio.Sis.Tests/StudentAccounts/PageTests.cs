/*
 * Renders student accounts pages over the fake API or NSubstitute services and checks what they
 * list, what they send and which error they show. Most tests register answers with Api.Respond and
 * read the markup. Failing cases use RefuseWhere to refuse requests by method or path and read the
 * notice from a notifier cascaded into the page. SaveGroupsWithRefusedUpdates is shared by two
 * ledger pages and runs two saves in a fixed order on one render: it first creates a group, then
 * appends to an existing one.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.StudentAccounts.Components;
using WelreVio.Sis.StudentAccounts.Components.BatchCharges;
using WelreVio.Sis.StudentAccounts.Components.BatchPayments;
using WelreVio.Sis.StudentAccounts.Components.MiscReceiptTransactions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>The student accounts pages list what their services return.</summary>
public class PageTests : StudentAccountsTestContext
{
    [Fact]
    public void Batch_charges_page_lists_the_open_batches()
    {
        Api.Respond("/api/StudentAccountsAPI/ChargeBatches", new[] { new BatchChargeSummaryModel { Id = 7, BatchName = "Fall lab fees" } });

        var cut = RenderPage<AccountBatchCharges>();

        cut.WaitForAssertion(() => Assert.Contains("Fall lab fees", cut.Markup));
    }

    [Fact]
    public void A_charges_file_refused_with_an_empty_body_is_reported()
    {
        Api.Respond("/api/StudentAccountsAPI/ChargeBatches/7", new BatchChargeSummaryModel { Id = 7, BatchName = "Fall lab fees" });
        // Every POST is refused, so the upload fails while the GET of batch 7 still answers.
        RefuseWhere(r => r.Method == HttpMethod.Post);
        var notifier = Render<NotificationComponent>().Instance;
        // batchId 7 matches the batch path registered above, and the test waits for that batch's
        // name before using the form.
        var cut = Render<AccountBatchChargeImportFile>(p => p.Add(x => x.batchId, 7).AddCascadingValue(notifier));
        cut.WaitForAssertion(() => Assert.Contains("Fall lab fees", cut.Markup));

        // The one-row CSV with a header only has to reach the upload, which is refused.
        cut.FindComponents<InputFile>()[0].UploadFiles(InputFileContent.CreateFromText("StudentIdentifier,Amount\nS1,10", "charges.csv", contentType: "text/csv"));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal("CHARGES_FILE_FAILED_TO_UPLOAD", notifier.GetNotificationText()));
    }

    [Fact]
    public void A_payment_batch_lists_its_payments()
    {
        Api.Respond("/api/StudentAccountsAPI/PaymentBatches/5", new BatchPaymentSummaryModel
        {
            Id = 5,
            BatchName = "Spring deposits",
            BatchPaymentDetails = [new BatchPaymentDetailModel { Id = 1, FullName = "Ana Diaz", Amount = 75m }]
        });

        var cut = RenderPage<AccountBatchPaymentsEdit>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() => Assert.Contains("Ana Diaz", cut.Markup));
    }

    [Fact]
    public void Bank_deposits_page_lists_the_previous_deposits_of_the_first_account()
    {
        Api.Respond("/api/StudentAccountsAPI/BankAccounts", new[] { new BankAccountListModel { Id = 2, Name = "Operating" } });
        Api.Respond("/api/StudentAccountsAPI/BankAccounts/2/Deposits", new[] { new BankDepositListModel { Id = 11, BankAccountName = "Operating", Total = 321.5m } });

        var cut = RenderPage<BankDeposits>();
        // Both tabs must be present before the second one, the previous deposits tab, is clicked.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("button[role='tab']").Count));
        cut.FindAll("button[role='tab']")[1].Click();

        // Total 321.5 is checked only by its whole part, so the number format shown does not
        // matter.
        cut.WaitForAssertion(() => Assert.Contains("321", cut.Markup));
    }

    [Fact]
    public void Getting_the_deposits_of_another_account_drops_the_rows_ticked_before()
    {
        Api.Respond("/api/StudentAccountsAPI/BankAccounts", new[] { new BankAccountListModel { Id = 2, Name = "Operating" }, new BankAccountListModel { Id = 3, Name = "Payroll" } });
        var receipts = Substitute.For<IMiscReceiptTransactionsService>();
        // The substitute builds its row from the account id: account 2 gives Parking permit and
        // any other id gives Payroll receipt, so the rows show which account was read.
        receipts.GetUndepositedTransactionsAsync(default, default, default).ReturnsForAnyArgs(c => new[] { new MiscReceiptTransactionEditModel { Id = c.ArgAt<int>(0), Description = c.ArgAt<int>(0) == 2 ? "Parking permit" : "Payroll receipt", BankAccountId = c.ArgAt<int>(0) } });
        Services.AddSingleton(receipts);

        var cut = RenderPage<BankDeposits>();
        // The tick sits inside WaitForAssertion so that it retries until the rows for account 2
        // have loaded.
        cut.WaitForAssertion(() => cut.FindAll("tr").First(r => r.TextContent.Contains("Parking permit")).QuerySelector("input[type=checkbox]")!.Change(true));
        // Choosing account 3 and pressing GET_DEPOSITS replaces the rows, including the ticked
        // one.
        cut.Find("select.k-combobox").Change("3");
        cut.FindAll("button").First(b => b.TextContent.Contains("GET_DEPOSITS")).Click();

        cut.WaitForAssertion(() => Assert.Contains("Payroll receipt", cut.Markup));
        // With the ticked row gone, COMPLETE_DEPOSIT must be disabled.
        Assert.True(cut.FindAll("button").First(b => b.TextContent.Contains("COMPLETE_DEPOSIT")).HasAttribute("disabled"));
    }

    [Fact]
    public void General_ledger_mapping_shows_the_mapped_transaction_types()
    {
        // The map row is an anonymous object, and its debit account 1 is expected to show as code
        // 1200-AR from the accounts list.
        Api.Respond("/api/StudentAccountsAPI/TransactionTypes/GeneralLedgerMap", new[] { new { TransactionTypeId = 4, TransactionTypeName = "Tuition charge", DebitGeneralLedgerAccountId = 1 } });
        Api.Respond("/api/StudentAccountsAPI/GeneralLedgerAccounts", new[] { new GeneralLedgerAccountModel { Id = 1, Code = "1200-AR", Name = "Receivables" } });
        Api.Respond("/api/SystemConfigurationAPI/Institutions/DefaultInstitution", new { Id = 1 });

        var cut = RenderPage<GLAccountsMap>();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Tuition charge", cut.Markup);
            Assert.Contains("1200-AR", cut.Markup);
        });
    }

    [Fact]
    public void Misc_receipts_report_covers_only_the_rows_the_grid_search_leaves()
    {
        Api.Respond("/api/StudentAccountsAPI/MiscReceiptTransactions", new[]
        {
            new MiscReceiptTransactionListModel { Id = 1, Description = "Parking permit" },
            new MiscReceiptTransactionListModel { Id = 2, Description = "Library fine" },
        });
        Api.Respond("/api/StudentAccountsAPI/MiscReceiptTransactions/Generate", new MiscReceiptReportResponse());

        var cut = RenderPage<MiscReceiptTransactionList>();
        cut.WaitForAssertion(() => Assert.Contains("Library fine", cut.Markup));
        // Typing Parking in the grid search leaves one of the two rows.
        cut.Find("input.k-grid-search").Input("Parking");
        cut.WaitForAssertion(() => Assert.DoesNotContain("Library fine", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("GENERATE")).Click();

        // GENERATE must send exactly one PUT, and its body may hold only the row that is still
        // visible.
        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Put)));
        var body = Sent(HttpMethod.Put)[0].Body;
        Assert.Contains("Parking permit", body);
        Assert.DoesNotContain("Library fine", body);
    }

    [Fact]
    public void A_refused_misc_receipts_report_shows_the_error()
    {
        // Only the PUT is refused, so the list GET still answers and the page renders GENERATE.
        RefuseWhere(r => r.Method == HttpMethod.Put);

        var cut = RenderPage<MiscReceiptTransactionList>();
        cut.WaitForAssertion(() => Assert.Contains("GENERATE", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("GENERATE")).Click();

        // The status name of the refused response appears after the Error: prefix.
        cut.WaitForAssertion(() => Assert.Contains("Error: InternalServerError", cut.Markup));
    }

    [Fact]
    public void A_misc_receipts_report_call_that_throws_hides_the_loader_and_shows_the_error()
    {
        var service = Substitute.For<IMiscReceiptTransactionsService>();
        service.GetListAsync().Returns([new MiscReceiptTransactionListModel { Id = 1, Description = "Parking permit" }]);
        // The throwing callback makes each GenerateReportAsync call fail with the exception, as a
        // failed fetch would.
        service.GenerateReportAsync(default!).ReturnsForAnyArgs<HttpResponseMessage>(_ => throw new HttpRequestException("Failed to fetch"));
        Services.AddSingleton(service);

        var cut = RenderPage<MiscReceiptTransactionList>();
        cut.WaitForAssertion(() => Assert.Contains("Parking permit", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("GENERATE")).Click();

        cut.WaitForAssertion(() => Assert.Contains("Error: Failed to fetch", cut.Markup));
        // No loader container may remain once the error shows.
        Assert.Empty(cut.FindAll(".k-loader-container"));
    }

    [Fact]
    public void Saving_rows_as_a_group_reports_a_refused_member_or_group_update_instead_of_success()
    {
        Api.Respond("/api/StudentAccountsAPI/Transactions/Query", new DataEnvelope<AccountLedgerTransactionGridResultModel>
        {
            CurrentPageData = [new AccountLedgerTransactionGridResultModel { Id = 1, StudentId = 31, Name = "Ana Diaz" }],
            TotalItemCount = 1
        });
        Api.Respond("/api/StudentAccountsAPI/Transactions/Balances", new[] { new AccountBalanceModel { StudentId = 31, PersonName = "Ana Diaz" } });
        // The group path answers with id 4, and the page uses that id in the GroupMembers path
        // refused below.
        Api.Respond("/api/AcademicsAPI/StudentGroups", new EntityServiceResponseModel { Id = 4 });
        Api.Respond("/api/AcademicsAPI/StudentGroups?activeOnly=true", new[] { new StudentGroupListModel { Id = 7, Name = "Honors" } });
        // Refusing the PUT on the group and the PUT on group 4's members makes each save fail at a
        // different step.
        RefuseWhere(r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath is "/api/AcademicsAPI/StudentGroups" or "/api/AcademicsAPI/StudentGroups/4/GroupMembers");
        // Each page runs the whole two-save sequence on a fresh render.
        SaveGroupsWithRefusedUpdates<AccountLedgerTransactions>();
        SaveGroupsWithRefusedUpdates<AccountBalances>();
    }

    /// <summary>
    /// Saves Ana's row as a new group (its members refused), then appends it to Honors (the group
    /// update refused, its members taken); each save must end in the error, not in SAVED.
    /// </summary>
    private void SaveGroupsWithRefusedUpdates<TPage>() where TPage : Microsoft.AspNetCore.Components.IComponent
    {
        var notifier = Render<NotificationComponent>().Instance;
        var cut = Render<TPage>(p => p.AddCascadingValue(notifier));
        // The tick retries inside WaitForAssertion until the student row has loaded.
        cut.WaitForAssertion(() => cut.FindAll("tr").First(r => r.TextContent.Contains("Ana Diaz")).QuerySelector("input[type=checkbox]")!.Change(true));

        // The group dialog opens from the button with the users icon.
        cut.FindAll("button").First(b => b.QuerySelector("i.fa-users") != null).Click();
        cut.WaitForAssertion(() => cut.Find("form input.k-textbox").Change("Fall cohort"));
        cut.Find("form").Submit();
        // The notice names the new group and the status text of its refused members update.
        cut.WaitForAssertion(() => Assert.Equal("STUDENT_GROUP Fall cohort: Internal Server Error", notifier.GetNotificationText()));

        // The second radio switches the dialog from a new group to an existing one.
        cut.FindAll("form input[type=radio]")[1].Change(true);
        // The test waits for the group list and reads the Honors option's value from it instead of
        // assuming 7.
        var honors = cut.WaitForElement("form select.k-combobox").QuerySelectorAll("option").First(o => o.TextContent == "Honors");
        cut.Find("form select.k-combobox").Change(honors.GetAttribute("value"));
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Equal("STUDENT_GROUP Honors: Internal Server Error", notifier.GetNotificationText()));
    }
}
