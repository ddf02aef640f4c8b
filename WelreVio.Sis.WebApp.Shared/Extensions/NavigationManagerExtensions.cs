using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.WebApp.Shared.Extensions;

/// <summary>
/// Leaves a details page for the page one path segment above it (for example
/// /settings/config/0/campuses/5 -> /settings/config/0/campuses); query and fragment are dropped.
/// </summary>
public static class NavigationManagerExtensions
{
    public static void NavigateUpOneLevel(this NavigationManager navigationManager)
    {
        var path = navigationManager.ToBaseRelativePath(navigationManager.Uri);
        var end = path.IndexOfAny(new[] { '?', '#' });
        if (end >= 0)
        {
            path = path.Substring(0, end);
        }
        path = path.TrimEnd('/');
        var lastSlash = path.LastIndexOf('/');
        navigationManager.NavigateTo(lastSlash > 0 ? path.Substring(0, lastSlash) : string.Empty);
    }

    /// <summary>
    /// Leaves a page for the page <paramref name="levels"/> path segments above it, followed by
    /// <paramref name="append"/> when given (for example /students/5/contact with (1, "summary")
    /// -> /students/5/summary); query and fragment are dropped.
    /// </summary>
    public static void NavigateUp(this NavigationManager navigationManager, int levels, string? append = null)
    {
        var path = navigationManager.ToBaseRelativePath(navigationManager.Uri);
        var end = path.IndexOfAny(new[] { '?', '#' });
        if (end >= 0)
        {
            path = path.Substring(0, end);
        }
        var segments = path.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        segments = segments.Take(Math.Max(0, segments.Count - levels)).ToList();
        if (!string.IsNullOrEmpty(append))
        {
            segments.Add(append.Trim('/'));
        }
        navigationManager.NavigateTo("/" + string.Join("/", segments));
    }
}
