/*
 * A list row for a grade level with its name and active flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class GradeLevelListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public bool IsActive { get; set; }
}
