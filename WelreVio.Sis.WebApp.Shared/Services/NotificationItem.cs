using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// One notification: what it says, when, where it leads and the tag that groups it.
    /// </summary>
    public class NotificationItem
    {
        public Guid Id { get; set; }

        public string Title { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;

        public DateTimeOffset Date { get; set; }

        public FontIcon? Icon { get; set; }

        public string Url { get; set; } = string.Empty;

        public bool DisableClear { get; set; }

        public string Tag { get; set; } = string.Empty;
    }
}
