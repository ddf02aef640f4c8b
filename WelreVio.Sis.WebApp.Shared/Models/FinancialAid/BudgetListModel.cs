/*
 * A list row for a budget with its name, code and active flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class BudgetListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
