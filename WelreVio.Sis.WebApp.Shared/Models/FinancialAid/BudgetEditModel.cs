/*
 * A budget with its campuses, held both as text and as selected ids, and one entry per living
 * arrangement, each holding its own cost items.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class BudgetEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? CampusList { get; set; }

    public List<int> SelectedCampuses { get; set; } = new();

    public List<BudgetStudentLivesWithEditModel> BudgetStudentLivesWithList { get; set; } = new();

    public string? SourceSystemRecordId { get; set; }

    public bool IsActive { get; set; }
}
