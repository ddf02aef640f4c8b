namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class Lead
{
    public string? Url { get; set; }
}
