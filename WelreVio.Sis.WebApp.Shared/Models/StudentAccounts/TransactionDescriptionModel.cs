namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A standard transaction description and the transaction types it applies to.
    /// </summary>
    public class TransactionDescriptionModel
    {
        public int Id { get; set; }

        public string? Name { get; set; }

        public string? Code { get; set; }

        public string Description { get; set; } = string.Empty;

        public bool IsActive { get; set; }

        public List<TransactionTypeListModel> TransactionTypes { get; set; } = new();
    }
}
