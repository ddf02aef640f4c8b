/*
 * A lead with a URL, a begin date, a type, the most recent ISIR award year and a nullable
 * PrimaryEFC.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class Lead
{
    public string? Url { get; set; }

    public DateTime? LeadBeginDate { get; set; }

    public string? LeadType { get; set; }

    public string? MostRecentISIRAwardYear { get; set; }

    public decimal? PrimaryEFC { get; set; }
}
