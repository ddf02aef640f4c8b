namespace WelreVio.Sis.WebApp.Shared.Enums;

/// <summary>
/// Integration section ids as passed to IIntegrationSectionsService.GetIntegrationPreferencesAsync.
/// The ids follow the order of the integration settings menu (aid tracking, the third entry, is
/// section 3 where the app calls it by number); collections/payments is the sixth.
/// </summary>
public enum IntegrationSectionEnum
{
    EPayments = 6
}
