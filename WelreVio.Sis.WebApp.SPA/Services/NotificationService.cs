/*
 * Keeps notifications in an in-memory list and raises NotificationCountChanged with the current
 * count after each add or remove, so listeners can refresh a badge; readers get new lists sorted
 * newest first by Date.
 */
using WelreVio.Sis.WebApp.Shared.Services;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Services
{
    public class NotificationService : INotificationService
    {
        public event EventHandler? NotificationCountChanged;
        /// <summary>
        /// Stored in insertion order; sorting happens only on read.
        /// </summary>
        private readonly List<NotificationItem> items = [];

        public void AddNotification(string title, string message, DateTimeOffset date, FontIcon? icon = null, string url = "", bool disableClear = false, string tag = "")
        {
            // Each item gets a fresh Guid, so adding the same title twice yields two separate
            // entries.
            items.Add(new NotificationItem()
            {
                Id = Guid.NewGuid(),
                Title = title,
                Message = message,
                Date = date,
                Icon = icon,
                Url = url,
                DisableClear = disableClear,
                Tag = tag
            });
            // Raised after the add, so ItemCount already includes the new item; skipped when
            // nobody subscribed.
            NotificationCountChanged?.Invoke(this, new NotificationEventArgs() { ItemCount = items.Count });
        }

        public void RemoveNotification(Guid id)
        {
            // Removes every match; an unknown id removes nothing, yet the event still fires with
            // the unchanged count.
            items.RemoveAll(r => r.Id == id);
            NotificationCountChanged?.Invoke(this, new NotificationEventArgs() { ItemCount = items.Count });
        }
        public void RemoveNotification(string tag)
        {
            // Clears every item sharing the tag in one call.
            items.RemoveAll(r => r.Tag == tag);
            NotificationCountChanged?.Invoke(this, new NotificationEventArgs() { ItemCount = items.Count });
        }

        public List<NotificationItem> GetNotificationItems()
        {
            return items.OrderByDescending(o => o.Date).ToList();
        }

        public List<string> GetNotificationTitles()
        {
            return [.. items.OrderByDescending(o => o.Date).Select(s => s.Title)];
        }
    }
}
