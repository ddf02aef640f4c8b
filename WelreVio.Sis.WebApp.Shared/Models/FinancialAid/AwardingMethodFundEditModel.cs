/*
 * A fund within an awarding method, placed by Sequence, with minimum and maximum award amounts and
 * its criteria, which start as an empty list.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AwardingMethodFundEditModel
{
    public int Id { get; set; }

    public int FundId { get; set; }

    public string? FundName { get; set; }

    public int Sequence { get; set; }

    public decimal MinimumAwardAmount { get; set; }

    public decimal MaximumAwardAmount { get; set; }

    public List<AwardingMethodFundCriterionEditModel> AwardingMethodFundCriteria { get; set; } = new();
}
