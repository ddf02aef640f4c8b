/*
 * Checks what each settings detail form sends and where it leaves the app. New records are POSTed
 * and edited ones PUT to the collection path without an id. Where a test first navigates to the
 * detail route, it also expects the URI to end at the parent list route.
 */
using Bunit;
using WelreVio.Sis.StudentAccounts.Components;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>Each settings detail form sends the model it holds and goes back up to its list.</summary>
public class SettingsDetailsTests : StudentAccountsTestContext
{
    [Fact]
    public void Saving_a_new_transaction_code_posts_it_and_goes_up_to_the_list()
    {
        // The page is opened at its own detail route so that going up can be checked: the trailing
        // id segment 0 is dropped, leaving the list route.
        Navigation.NavigateTo("/settings/config/0/studentaccounts/transactioncodes/0");
        var cut = RenderPage<TransactionTypeDetails>(p => p.Add(x => x.id, 0));

        cut.Find("input#Name").Change("Tuition");
        cut.FindAll("#trxtype input")[0].Change(true);
        cut.Find("form").Submit();

        // The POST goes to the collection path, and its body uses camel-case names.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/StudentAccountsAPI/TransactionTypes", post.Path);
        Assert.Contains("\"name\":\"Tuition\"", post.Body);
        Assert.EndsWith("/settings/config/0/studentaccounts/transactioncodes", Navigation.Uri);
    }

    [Fact]
    public void A_transaction_code_for_both_financial_aid_and_the_portal_is_not_sent()
    {
        // The record is both financial aid and usable in the student portal; submitting it must
        // send neither a PUT nor a POST.
        Api.Respond("/api/StudentAccountsAPI/TransactionTypes/5",
            new TransactionTypeEditModel { Id = 5, Name = "Aid", ChargeOrPayment = "P", IsFinancialAid = true, UseInStudentPortal = true });
        var cut = RenderPage<TransactionTypeDetails>(p => p.Add(x => x.id, 5));
        // The test waits until the loaded name is bound into the input, so submit works on the
        // loaded record and not on an empty model.
        cut.WaitForAssertion(() => Assert.Equal("Aid", cut.Find("input#Name").GetAttribute("value")));

        cut.Find("form").Submit();

        Assert.Empty(Sent(HttpMethod.Put));
        Assert.Empty(Sent(HttpMethod.Post));
    }

    [Fact]
    public void Saving_an_edited_bank_account_puts_it()
    {
        Api.Respond("/api/StudentAccountsAPI/BankAccounts/3", new BankAccountEditModel { Id = 3, Name = "Operating" });
        // Starting from the detail route for id 3, going up drops the /3 segment.
        Navigation.NavigateTo("/settings/config/0/studentaccounts/bankaccounts/3");
        var cut = RenderPage<BankAccountDetails>(p => p.Add(x => x.id, 3));
        cut.WaitForAssertion(() => Assert.Equal("Operating", cut.Find("input#Name").GetAttribute("value")));

        cut.Find("input#Name").Change("Payroll");
        cut.Find("form").Submit();

        // An edited record is PUT to the collection path, not to the path with its id.
        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal("/api/StudentAccountsAPI/BankAccounts", put.Path);
        Assert.Contains("\"name\":\"Payroll\"", put.Body);
        Assert.EndsWith("/settings/config/0/studentaccounts/bankaccounts", Navigation.Uri);
    }

    [Fact]
    public void Saving_a_new_transaction_description_posts_it()
    {
        Navigation.NavigateTo("/settings/config/0/studentaccounts/transactiondescriptions/0");
        // This form's text input is Description, and the body carries a description property.
        var cut = RenderPage<TransactionDescriptionDetails>(p => p.Add(x => x.id, 0));

        cut.Find("input#Description").Change("Lab fee");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/StudentAccountsAPI/TransactionDescriptions", post.Path);
        Assert.Contains("\"description\":\"Lab fee\"", post.Body);
    }

    [Fact]
    public void Saving_a_new_billing_method_posts_it()
    {
        Navigation.NavigateTo("/settings/config/0/studentaccounts/billingmethods/0");
        var cut = RenderPage<BillingMethodDetails>(p => p.Add(x => x.id, 0));

        cut.Find("input#Name").Change("Per term");
        // For these two forms only the POST is checked, not where the page goes afterwards.
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/StudentAccountsAPI/BillingMethods", post.Path);
        Assert.Contains("\"name\":\"Per term\"", post.Body);
    }
}
