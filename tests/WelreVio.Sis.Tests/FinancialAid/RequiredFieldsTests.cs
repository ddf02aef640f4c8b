/*
 * Shows that the fund form will not post while no fund type is picked, and that it posts once one
 * is.
 */
using Bunit;
using WelreVio.Sis.FinancialAid.Components.Funds;

namespace WelreVio.Sis.Tests.FinancialAid;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : FinancialAidTestContext
{
    [Fact]
    public void A_fund_without_its_fund_type_is_refused_and_saves_once_picked()
    {
        Api.Respond("/api/FinancialAidAPI/FundTypes", new[] { new { id = 3, name = "Grant" } });
        var cut = RenderPage<FundDetails>(p => p.Add(x => x.id, 0));
        cut.Find("#Name").Change("State grant");

        cut.Find("form").Submit();
        // With no fund type picked, the submit sends no POST and the range message for FundTypeId
        // shows.
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("The field FundTypeId must be between", cut.Markup);

        // The closing angle bracket pins the match to an option whose text ends in Grant.
        cut.WaitForAssertion(() => Assert.Contains("Grant<", cut.Markup));
        cut.FindAll("select").First(s => s.TextContent.Contains("Grant")).Change("0");
        cut.Find("form").Submit();
        // The POST carries fundTypeId 3, the id of the loaded Grant, though the select was changed
        // to "0".
        cut.WaitForAssertion(() => Assert.Contains("\"fundTypeId\":3", Assert.Single(Sent(HttpMethod.Post)).Body));
    }
}
