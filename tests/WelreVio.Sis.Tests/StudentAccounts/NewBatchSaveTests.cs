/*
 * Checks that saving a new charge or payment batch leads to that batch's page. Api answers the
 * batch POST with a success flag and a batch id, and the test then expects the current URI to end
 * with that id.
 */
using Bunit;
using WelreVio.Sis.StudentAccounts.Components.BatchCharges;
using WelreVio.Sis.StudentAccounts.Components.BatchPayments;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>A new charge or payment batch, once saved, is opened by the id the save answers.</summary>
public class NewBatchSaveTests : StudentAccountsTestContext
{
    [Fact]
    public void A_saved_charge_batch_is_opened()
    {
        Api.Respond("/api/StudentAccountsAPI/ChargeBatches", new BatchChargeResponseModel { IsSuccess = true, BatchId = 12 });
        var cut = RenderPage<AccountBatchChargesNew>();
        // Waiting until the batch name is prefilled with its prefix means the page has finished
        // loading before the form is submitted.
        cut.WaitForAssertion(() => Assert.Contains("Charges Batch - ", cut.Find("#BatchName").GetAttribute("value")));

        cut.Find("form").Submit();

        // The id 12 in the URI can only come from the save response's BatchId.
        cut.WaitForAssertion(() => Assert.EndsWith("/studentaccounts/transactions/batchcharge/12", Navigation.Uri));
    }

    [Fact]
    public void A_saved_payment_batch_is_opened()
    {
        // Same flow as the charge batch, with its own endpoint, name prefix, route and id 7.
        Api.Respond("/api/StudentAccountsAPI/PaymentBatches", new BatchPaymentResponseModel { IsSuccess = true, BatchId = 7 });
        var cut = RenderPage<AccountBatchPaymentsNew>();
        cut.WaitForAssertion(() => Assert.Contains("Payments Batch - ", cut.Find("#BatchName").GetAttribute("value")));

        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith("/studentaccounts/transactions/batchpayment/7", Navigation.Uri));
    }
}
