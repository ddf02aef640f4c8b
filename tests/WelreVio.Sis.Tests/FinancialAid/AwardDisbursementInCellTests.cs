/*
 * Builds an award in a student's fund source details, adds a disbursement, and edits its date and
 * amount inside the payment-period grid. It then checks that both values reach the FundSources
 * POST. The answers give student 7 one academic year, id 9, to hold the award, plus one aid year
 * and one fund.
 */
using Bunit;
using WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.Tests.FinancialAid;

/// <summary>A scheduled disbursement's date and amount, typed in the award's in-cell grid, are in the award's save.</summary>
public class AwardDisbursementInCellTests : FinancialAidTestContext
{
    [Fact]
    public void An_awards_disbursement_typed_in_cell_is_posted()
    {
        Api.Respond("/api/FinancialAidAPI/AidYears", new[] { new AidYearListModel { Id = 25, Name = "2025-2026" } });
        Api.Respond("/api/FinancialAidAPI/Funds?activeOnly=True", new[] { new { Id = 4, Name = "Pell Grant", FundTypeId = 1 } });
        Api.Respond("/api/FinancialAidAPI/Students/7", new StudentEditModel { Id = 7, StudentAcademicYears = [new() { Id = 9, StudentAcademicYearSequence = 1 }] });
        var cut = RenderPage<FundSourceDetails>(p => p.Add(x => x.StudentId, 7));
        // ADD is clicked inside the retried assertion, so the click happens once the student has
        // loaded and the button exists.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Contains("ADD")).Click());
        cut.Find("#fund").Change("0");
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_A_DISBURSEMENT")).Click();

        // Clicking the first body cell of the grid headed by PAYMENT_PERIOD opens the row for
        // editing, where the date and number inputs are then found.
        cut.FindAll(".k-grid").First(g => g.TextContent.Contains("PAYMENT_PERIOD")).QuerySelector("tbody td")!.Click();
        cut.Find("tbody input[type=date]").Change("2026-11-02");
        cut.Find("tbody input[type=number]").Change("750");
        // Leaving the amount field ends the cell edit before the form is submitted.
        cut.Find("tbody input[type=number]").FocusOut();
        cut.Find("form").Submit();

        // Exactly one POST to FundSources is waited for, since the save completes asynchronously.
        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post), s => s.Path == "/api/FinancialAidAPI/FundSources"));
        string? body = Sent(HttpMethod.Post).Single(s => s.Path == "/api/FinancialAidAPI/FundSources").Body;
        // The date is matched as a prefix, since the serialized value may carry a time after the
        // day.
        Assert.Contains("\"scheduledDate\":\"2026-11-02", body);
        Assert.Contains("\"scheduledAmount\":750", body);
    }
}
