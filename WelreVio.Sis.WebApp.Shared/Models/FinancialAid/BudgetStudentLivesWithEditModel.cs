/*
 * The costs of one budget for one StudentLivesWith type; CostItems starts empty rather than null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class BudgetStudentLivesWithEditModel
{
    public int Id { get; set; }

    public int BudgetId { get; set; }

    public int StudentLivesWithTypeId { get; set; }

    public string? StudentLivesWithTypeName { get; set; }

    public List<CostItemEditModel> CostItems { get; set; } = new();
}
