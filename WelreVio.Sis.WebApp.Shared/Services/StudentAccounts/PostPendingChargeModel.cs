namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// A pending charge selected for posting, and the date it is posted with:
    /// TransactionDateOption is the chosen option code ("D" means the date given in
    /// TransactionDate).
    /// </summary>
    public class PostPendingChargeModel
    {
        public int Id { get; set; }

        public string? TransactionDateOption { get; set; }

        public DateTime TransactionDate { get; set; }

        public string? ReferenceNumber { get; set; }
    }
}
