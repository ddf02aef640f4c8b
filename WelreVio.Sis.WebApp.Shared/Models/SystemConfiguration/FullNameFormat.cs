namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The order in which a full name is written.
/// </summary>
public enum FullNameFormat
{
    FirstNameLastName,
    LastNameFirstName
}
