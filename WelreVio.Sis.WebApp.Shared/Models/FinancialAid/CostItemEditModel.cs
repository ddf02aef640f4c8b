/*
 * One cost of a budget entry, with its cost type by id and name, an amount and an institutional
 * flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class CostItemEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public int CostTypeId { get; set; }

    public string? CostTypeName { get; set; }

    public decimal Amount { get; set; }

    public bool IsInstitutionalCost { get; set; }
}
