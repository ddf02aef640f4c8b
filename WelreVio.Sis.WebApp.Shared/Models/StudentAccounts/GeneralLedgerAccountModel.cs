namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// An account of the general-ledger chart of accounts: Code is the account number, Name the
    /// account name.
    /// </summary>
    public class GeneralLedgerAccountModel : BaseCrudModel
    {
    }
}
