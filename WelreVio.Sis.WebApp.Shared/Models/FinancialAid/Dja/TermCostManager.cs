/*
 * A named term cost record keyed by Guid and tied to an EcarId and an AcId.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class TermCostManager
{
    public Guid Id { get; set; }

    public string? Name { get; set; }

    public Guid EcarId { get; set; }

    public Guid AcId { get; set; }
}
