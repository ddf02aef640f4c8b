/*
 * Primes one StudentAccountsAPI collection endpoint per test, renders the matching settings list
 * with no parameters, and waits for the primed name to appear. Each list model sets only Id and
 * Name, and only the name is checked, so any column that needs more data is not covered.
 */
using Bunit;
using WelreVio.Sis.StudentAccounts.Components;
using WelreVio.Sis.StudentAccounts.Components.FeeSchedules;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>Each settings list shows what its service returns.</summary>
public class SettingsListTests : StudentAccountsTestContext
{
    [Fact]
    public void Transaction_codes_list_shows_the_transaction_types()
    {
        // Most lists use a dedicated list model as their row type.
        Api.Respond("/api/StudentAccountsAPI/TransactionTypes", new[] { new TransactionTypeListModel { Id = 4, Name = "Tuition charge" } });

        // The list loads after its first render, so the check below is retried until the row
        // appears in the markup.
        var cut = RenderPage<TransactionTypeList>();

        cut.WaitForAssertion(() => Assert.Contains("Tuition charge", cut.Markup));
    }

    [Fact]
    public void Transaction_descriptions_list_shows_the_descriptions()
    {
        Api.Respond("/api/StudentAccountsAPI/TransactionDescriptions", new[] { new TransactionDescriptionModel { Id = 2, Name = "Lab fee" } });

        var cut = RenderPage<TransactionDescriptionList>();

        cut.WaitForAssertion(() => Assert.Contains("Lab fee", cut.Markup));
    }

    [Fact]
    public void Bank_accounts_list_shows_the_bank_accounts()
    {
        Api.Respond("/api/StudentAccountsAPI/BankAccounts", new[] { new BankAccountListModel { Id = 1, Name = "Operating account" } });

        var cut = RenderPage<BankAccountList>();

        cut.WaitForAssertion(() => Assert.Contains("Operating account", cut.Markup));
    }

    [Fact]
    public void Billing_methods_list_shows_the_billing_methods()
    {
        Api.Respond("/api/StudentAccountsAPI/BillingMethods", new[] { new BillingMethodListModel { Id = 1, Name = "Per term" } });

        var cut = RenderPage<BillingMethodList>();

        cut.WaitForAssertion(() => Assert.Contains("Per term", cut.Markup));
    }

    [Fact]
    public void Fee_schedules_list_shows_the_fee_schedules()
    {
        // The fee schedules list comes from its own FeeSchedules namespace but reads the same API
        // prefix as the others.
        Api.Respond("/api/StudentAccountsAPI/FeeSchedules", new[] { new FeeScheduleListModel { Id = 1, Name = "Day school fees" } });

        var cut = RenderPage<FeeScheduleList>();

        cut.WaitForAssertion(() => Assert.Contains("Day school fees", cut.Markup));
    }

    [Fact]
    public void Payment_plan_templates_list_shows_the_templates()
    {
        // Unlike the lists above, templates are listed with PaymentPlanTemplateModel itself as the
        // row type.
        Api.Respond("/api/StudentAccountsAPI/PaymentPlanTemplates", new[] { new PaymentPlanTemplateModel { Id = 1, Name = "Ten months" } });

        var cut = RenderPage<PaymentPlanTemplateList>();

        cut.WaitForAssertion(() => Assert.Contains("Ten months", cut.Markup));
    }
}
