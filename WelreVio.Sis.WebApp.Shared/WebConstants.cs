namespace WelreVio.Sis.WebApp.Shared;

/// <summary>
/// Constants of the web app. Files import it with "using static" (the announcement
/// pages) but call none of it yet; a using static directive needs its type to exist.
/// </summary>
public static class WebConstants
{
}
