namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The learning management system the student portal links to; the server sends it by name.
/// </summary>
public enum LmsSystemType
{
}
