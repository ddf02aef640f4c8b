/*
 * An id and name pair for listing campuses.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class CampusListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
