/*
 * Fills a new payment plan for student 5 and checks either the validation refusal or the schedule
 * sent in the plan's POST. Each test fixes the culture, enters a total and a first due date, picks
 * how payments are counted, and then presses the calculate button. The JSON body is parsed to read
 * back each scheduled row.
 */
using System.Globalization;
using System.Text.Json;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>A student's payment plan form: its required number of payments and the dates of its schedule.</summary>
public class PaymentPlanTests : StudentAccountsTestContext
{
    public PaymentPlanTests()
    {
        // Fixes the culture so that the entered amount and date, and the validation text, read the
        // same on every machine.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        // The student is primed because the plan page loads student 5.
        Api.Respond("/api/FinancialAidAPI/Students/5", new StudentEditModel { Id = 5 });
    }

    private IRenderedComponent<StudentPaymentPlanDetails> RenderNewPlan(decimal totalAmount)
    {
        var cut = RenderPage<StudentPaymentPlanDetails>(p => p.Add(x => x.studentId, 5).Add(x => x.id, 0));
        cut.WaitForAssertion(() => cut.Find("#TotalAmount"));
        // The amount is written with the invariant culture, so it is typed in with a dot decimal
        // separator.
        cut.Find("#TotalAmount").Change(totalAmount.ToString(CultureInfo.InvariantCulture));
        cut.Find("#FirstPaymentDueDate").Change("2025-10-15");
        return cut;
    }

    [Fact]
    public void A_plan_without_a_number_of_payments_is_refused()
    {
        var cut = RenderNewPlan(1200m);

        cut.Find("form").Submit();

        Assert.Empty(Sent(HttpMethod.Post));
        // The POST is checked right after submit, without retrying, and the refusal leaves the
        // standard required-field message.
        Assert.Contains("The NumberOfPayments field is required.", cut.Markup);
    }

    [Fact]
    public void The_saved_schedule_is_dated_from_the_first_payment_due_date()
    {
        var cut = RenderNewPlan(1200m);
        cut.Find("#numberofpayments").Change("3");

        // The button calculates the schedule and, being the form's submit button, saves the plan.
        cut.FindAll("button").First(b => b.TextContent.Contains("CALCULATE_PAYMENTS")).Click();

        cut.WaitForAssertion(() =>
        {
            var plan = JsonDocument.Parse(Assert.Single(Sent(HttpMethod.Post)).Body!).RootElement;
            var dates = plan.GetProperty("scheduledPayments").EnumerateArray().Select(p => p.GetProperty("scheduledDateTime").GetDateTime()).ToList();
            // Three payments fall on the first due date and then one calendar month apart each.
            Assert.Equal([new DateTime(2025, 10, 15), new DateTime(2025, 11, 15), new DateTime(2025, 12, 15)], dates);
        });
    }

    [Fact]
    public void A_schedule_by_payment_amount_repays_the_total_with_the_instalments_and_a_last_remainder()
    {
        var cut = RenderNewPlan(1000m);
        // The second option of the calculate-by list switches the schedule to a fixed payment
        // amount.
        cut.FindAll("#calculatebylist input")[1].Change(true);
        cut.Find("#paymentsamount").Change("300");

        cut.FindAll("button").First(b => b.TextContent.Contains("CALCULATE_PAYMENTS")).Click();

        cut.WaitForAssertion(() =>
        {
            var plan = JsonDocument.Parse(Assert.Single(Sent(HttpMethod.Post)).Body!).RootElement;
            var rows = plan.GetProperty("scheduledPayments").EnumerateArray().ToList();
            // For a total of 1000 at 300 each, three full payments leave 1000 - 900 = 100, which
            // becomes a fourth payment; that last row starts with a balance of 100.
            Assert.Equal([300d, 300d, 300d, 100d], rows.Select(r => Math.Round(r.GetProperty("paymentAmount").GetDouble(), 2)));
            Assert.Equal([300d, 300d, 300d], rows.Take(3).Select(r => Math.Round(r.GetProperty("principalAmount").GetDouble(), 2)));
            Assert.Equal(100d, Math.Round(rows[3].GetProperty("beginningBalance").GetDouble(), 2));
        });
    }
}
