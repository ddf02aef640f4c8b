namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A bank account as its detail form edits it: identification, general ledger accounts,
    /// address and contact, the campuses that use it, and whether it is the default deposit
    /// account.
    /// </summary>
    public class BankAccountEditModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Code { get; set; }

        public bool IsActive { get; set; }

        public string? AccountNumber { get; set; }

        public string? RoutingNumber { get; set; }

        public string? GLDebitAccount { get; set; }

        public string? GLCreditAccount { get; set; }

        public string? WireTransferAccount { get; set; }

        public string? Address { get; set; }

        public string? Address2 { get; set; }

        public string? City { get; set; }

        public string? State { get; set; }

        public string? Zip { get; set; }

        public int? CountryId { get; set; }

        public string? EmailAddress { get; set; }

        public string? Phone { get; set; }

        public string? PrimaryContactName { get; set; }

        public List<int> CampusIds { get; set; } = new();

        public bool IsDefaultDepositAccount { get; set; }
    }
}
