namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// Carries the number of notifications after a change.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        public int ItemCount { get; set; }
    }
}
