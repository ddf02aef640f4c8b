namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A refund method as the list shows it.
    /// </summary>
    public class RefundMethodListModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;
    }
}
