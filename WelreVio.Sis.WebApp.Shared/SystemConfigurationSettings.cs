namespace WelreVio.Sis.WebApp.Shared;

/// <summary>
/// Names from the app's configuration, for use with nameof so that a name is written once.
/// </summary>
public static class SystemConfigurationSettings
{
    /// <summary>
    /// The named HTTP clients of the back-end APIs (the names Program.cs registers).
    /// </summary>
    public enum HttpClients
    {
        SystemConfigurationAPI,
        StudentPortalAPI,
    }
}
