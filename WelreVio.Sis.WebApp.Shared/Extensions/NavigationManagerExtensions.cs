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
}
