/*
 * Holds notification items and raises NotificationCountChanged for subscribers. Items can be
 * removed by their Guid id or by the tag given when they were added.
 */
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// The notifications shown in the app's notification area.
    /// </summary>
    public interface INotificationService
    {
        event EventHandler? NotificationCountChanged;

        /// <summary>
        /// Only title, message and date are required; the others default to no icon, empty url and
        /// tag, and disableClear false.
        /// </summary>
        void AddNotification(string title, string message, DateTimeOffset date, FontIcon? icon = null, string url = "", bool disableClear = false, string tag = "");

        void RemoveNotification(Guid id);

        void RemoveNotification(string tag);

        List<NotificationItem> GetNotificationItems();

        List<string> GetNotificationTitles();
    }
}
