namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// One entry of a menu: its text key, where it leads and, for settings pages, the component
    /// types that show its list and its detail.
    /// </summary>
    public class NavMenuItem
    {
        public NavMenuItem()
        {
        }

        public NavMenuItem(string text, string navItemType)
        {
            Text = text;
            NavItemType = navItemType;
        }

        public string Text { get; set; } = string.Empty;

        public string? NavItemType { get; set; }

        public string NavigatePath { get; set; } = string.Empty;

        public string? IconName { get; set; }

        public string? IconColor { get; set; }

        public string? ListType { get; set; }

        public string? DetailType { get; set; }

        public Dictionary<string, object>? ListTypeParameters { get; set; } = new();

        public bool SupportsSubArea { get; set; }

        public List<NavMenuItem> Children { get; set; } = new();

        public bool IsDenied { get; set; }

        public bool IsReadonly { get; set; }

        public bool IsCollapsed { get; set; }
    }
}
