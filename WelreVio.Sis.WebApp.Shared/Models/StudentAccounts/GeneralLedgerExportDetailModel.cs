namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One general-ledger account line of an export batch: the account and its debit and credit
    /// totals.
    /// </summary>
    public class GeneralLedgerExportDetailModel
    {
        public string? AccountNumber { get; set; }

        public string? AccountName { get; set; }

        public decimal DebitAmount { get; set; }

        public decimal CreditAmount { get; set; }
    }
}
