/*
 * Has the same members as AdvisorEditModel plus a Code, so a list row also carries the student id
 * list and AddOrReplace.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AdvisorListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public int PersonId { get; set; }

    public string? AdvisementArea { get; set; }

    public bool IsPrimary { get; set; }

    public List<int> StudentList { get; set; } = new();

    public string? AddOrReplace { get; set; }

    public string? Code { get; set; }
}
