/*
 * A named fixed cost breakdown keyed by Guid and tied to an EcarId and an AcId.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class CostManager
{
    public Guid Id { get; set; }

    public string? NameOfFixedCostBreakdown { get; set; }

    public Guid EcarId { get; set; }

    public Guid AcId { get; set; }
}
