using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Web.Shared.Framework
{
    /// <summary>
    /// Decides which routes the signed-in user may open. App renders one instance around the router
    /// and cascades it as <c>RoutingAuthRef</c>: App asks RouteIsAuthorized and RouteIsReadonly on
    /// every navigation; pages and menus ask GetFirstValidRoute / GetFirstValidStudentRoute for the
    /// address to go to instead of one the user may not open. A route that no menu defines is open
    /// to every signed-in user; a route a menu defines is open only when the user's authorized menu
    /// holds it and does not deny it. Menu paths hold "{instid}" for the institution and 0 for the
    /// student; either stands for any value in that segment.
    /// </summary>
    public partial class RoutingAuthorizationComponent : ComponentBase
    {
        private static readonly MenuType[] MenuTypes = { MenuType.Main, MenuType.Configuration, MenuType.Student, MenuType.ReportTools };

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Inject] private IMenuService _menuService { get; set; } = null!;

        /// <summary>The authorized items of every menu; null until they are loaded.</summary>
        public List<NavMenuItem>? AuthorizedItems { get; private set; }

        private readonly Dictionary<MenuType, List<NavMenuItem>> _definedByMenu = new();
        private readonly Dictionary<MenuType, List<NavMenuItem>> _authorizedByMenu = new();
        private Task? _loading;

        /// <summary>True when the user may open the path (relative or with a leading "/").</summary>
        public async Task<bool> RouteIsAuthorized(string path)
        {
            await EnsureLoadedAsync();
            return IsAuthorized(path);
        }

        /// <summary>True when the user's menu item for the path is read-only.</summary>
        public bool RouteIsReadonly(string path)
        {
            if (AuthorizedItems == null)
                return false;
            var item = BestMatch(Flatten(AuthorizedItems), Segments(path));
            return item?.IsReadonly ?? false;
        }

        /// <summary>
        /// The route itself, unchanged, when the user may open it (or before the menus are
        /// loaded); otherwise the first route of that menu the user may open, in the same
        /// institution and student as the requested one, or "/" when there is none.
        /// </summary>
        public string GetFirstValidRoute(string requestedRoute, MenuType menuType)
        {
            if (AuthorizedItems == null || IsAuthorized(requestedRoute))
                return requestedRoute;

            var requested = Segments(requestedRoute);
            if (_authorizedByMenu.TryGetValue(menuType, out var items))
            {
                foreach (var item in Flatten(items))
                {
                    if (item.IsDenied || string.IsNullOrWhiteSpace(item.NavigatePath))
                        continue;
                    var candidate = "/" + string.Join("/", Fill(Segments(item.NavigatePath), requested, menuType));
                    if (IsAuthorized(candidate))
                        return candidate;
                }
            }
            return "/";
        }

        /// <summary>GetFirstValidRoute for the student record's menu.</summary>
        public string GetFirstValidStudentRoute(string requestedRoute) => GetFirstValidRoute(requestedRoute, MenuType.Student);

        private Task EnsureLoadedAsync()
        {
            if (_loading == null || _loading.IsFaulted || (_loading.IsCompleted && AuthorizedItems == null))
                _loading = LoadAsync();
            return _loading;
        }

        private async Task LoadAsync()
        {
            var authorized = new List<NavMenuItem>();
            foreach (var menuType in MenuTypes)
            {
                _definedByMenu[menuType] = await _menuService.GetDefinedMenuItems(menuType) ?? new List<NavMenuItem>();
                // Null for an inactive profile: that user may open no menu route.
                var items = await _menuService.GetAuthorizedMenuItems(menuType) ?? new List<NavMenuItem>();
                _authorizedByMenu[menuType] = items;
                authorized.AddRange(items);
            }
            AuthorizedItems = authorized;
        }

        private bool IsAuthorized(string path)
        {
            var route = Segments(path);
            // Home is open to everyone, so it is always a place to send the user back to.
            if (route.Length == 0 || (route.Length == 2 && route[0] == "home" && route[1] == "summary"))
                return true;

            var defined = _definedByMenu.SelectMany(m => Flatten(m.Value).Select(item => (m.Key, item)))
                .Any(d => Matches(Segments(d.item.NavigatePath), route, d.Key));
            if (!defined)
                return true;

            foreach (var (menuType, items) in _authorizedByMenu)
            {
                var item = BestMatch(Flatten(items), route, menuType);
                if (item != null && !item.IsDenied)
                    return true;
            }
            return false;
        }

        private static NavMenuItem? BestMatch(IEnumerable<NavMenuItem> items, string[] route, MenuType? menuType = null)
        {
            return items.Select(item => (item, path: Segments(item.NavigatePath)))
                .Where(x => x.path.Length > 0 && (menuType is MenuType m ? Matches(x.path, route, m) : MenuTypes.Any(t => Matches(x.path, route, t))))
                .OrderByDescending(x => x.path.Length)
                .Select(x => x.item)
                .FirstOrDefault();
        }

        /// <summary>The item path is the route or a leading part of it.</summary>
        private static bool Matches(string[] itemPath, string[] route, MenuType menuType)
        {
            if (itemPath.Length == 0 || itemPath.Length > route.Length)
                return false;
            for (int i = 0; i < itemPath.Length; i++)
            {
                if (!IsPlaceholder(itemPath, i, menuType) && itemPath[i] != route[i])
                    return false;
            }
            return true;
        }

        private static bool IsPlaceholder(string[] itemPath, int index, MenuType menuType)
        {
            return itemPath[index] == "{instid}"
                || (menuType == MenuType.Student && index == 1 && itemPath[0] == "students" && itemPath[1] == "0");
        }

        private static IEnumerable<string> Fill(string[] itemPath, string[] requested, MenuType menuType)
        {
            for (int i = 0; i < itemPath.Length; i++)
                yield return IsPlaceholder(itemPath, i, menuType) && i < requested.Length ? requested[i] : itemPath[i];
        }

        private static string[] Segments(string? path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return Array.Empty<string>();
            var end = path.IndexOfAny(new[] { '?', '#' });
            if (end >= 0)
                path = path[..end];
            return path.ToLowerInvariant().Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        private static IEnumerable<NavMenuItem> Flatten(IEnumerable<NavMenuItem> items)
        {
            foreach (var item in items)
            {
                yield return item;
                foreach (var child in Flatten(item.Children ?? new List<NavMenuItem>()))
                    yield return child;
            }
        }
    }
}
