/*
 * An id and name pair for listing cost types.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class CostTypeListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
