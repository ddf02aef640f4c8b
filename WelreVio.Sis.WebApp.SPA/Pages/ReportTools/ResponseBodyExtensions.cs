using System.Text.Json;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools;

/// <summary>
/// Reads a reply's body for the message it carries, before its status is checked.
/// </summary>
public static class ResponseBodyExtensions
{
    /// <summary>
    /// The body read as JSON; a body that is empty or not JSON (a server's error page) reads as
    /// null, so the caller's status check still picks the notice to show.
    /// </summary>
    public static async Task<T?> ReadFromJsonOrDefaultAsync<T>(this HttpContent content)
    {
        try
        {
            return await content.ReadFromJsonAsync<T>();
        }
        catch (JsonException)
        {
            return default;
        }
    }
}
