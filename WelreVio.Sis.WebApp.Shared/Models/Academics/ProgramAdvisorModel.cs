namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Links an AdvisorId to a program for one advisement area, and carries an AdvisorListModel list
/// from the FinancialAid models named for that area.
/// </summary>
public class ProgramAdvisorModel
{
    public string? AdvisementArea { get; set; }

    public int AdvisorId { get; set; }

    public List<WelreVio.Sis.WebApp.Shared.Models.FinancialAid.AdvisorListModel> AdvisorListByAdvisementArea { get; set; } = new();

    public int Id { get; set; }

    public string? Name { get; set; }

    public int PersonId { get; set; }

    public int ProgramId { get; set; }
}
