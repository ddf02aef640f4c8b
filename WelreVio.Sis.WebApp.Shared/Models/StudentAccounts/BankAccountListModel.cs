namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A bank account as lists show it.
    /// </summary>
    public class BankAccountListModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? AccountNumber { get; set; }
    }
}
