/*
 * Checks that a detail form refuses to save while its validation fails, and saves once it passes.
 * The transaction type test submits twice on the same page: first without a charge-or-payment
 * choice, then after one is picked.
 */
using Bunit;
using WelreVio.Sis.StudentAccounts.Components;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : StudentAccountsTestContext
{
    [Fact]
    public void A_transaction_code_that_is_neither_charge_nor_payment_is_refused_and_saves_once_picked()
    {
        var cut = RenderPage<TransactionTypeDetails>(p => p.Add(x => x.id, 0));
        cut.Find("input#Name").Change("Tuition");

        cut.Find("form").Submit();
        // The check runs right after submit, without retrying, so the refusal must happen
        // synchronously.
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("The ChargeOrPayment field is required.", cut.Markup);

        // Picking the first option of the charge-or-payment group is enough for the second submit
        // to send exactly one POST.
        cut.FindAll("#trxtype input")[0].Change(true);
        cut.Find("form").Submit();
        Assert.Single(Sent(HttpMethod.Post));
    }

    [Fact]
    public void A_new_payment_plan_template_with_equal_payments_is_saved()
    {
        var cut = RenderPage<PaymentPlanTemplateDetails>(p => p.Add(x => x.id, 0));
        // Only the name is filled in; every other template field stays at its initial value and
        // still passes validation.
        cut.Find("#Name").Change("Ten months");

        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("\"name\":\"Ten months\"", Assert.Single(Sent(HttpMethod.Post)).Body));
    }
}
