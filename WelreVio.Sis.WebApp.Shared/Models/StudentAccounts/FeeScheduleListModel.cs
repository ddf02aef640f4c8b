namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A fee schedule as lists show it.
    /// </summary>
    public class FeeScheduleListModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public int BillingMethodId { get; set; }
    }
}
