namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// Gives the base URL of each module's back-end API ("Academics", "Reports", ...).
    /// </summary>
    public interface IApiUrlProvider
    {
        string GetApiUrl(string module);
    }
}
