namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// Integration sections, by the section id the integration preferences are read with.
/// </summary>
public enum IntegrationType
{
    FinancialAid = 3
}
