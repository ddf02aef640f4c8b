namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A grant that transaction types can be linked to for the general ledger; a plain settings
    /// entry (id, name, code, active) that the reference type form edits.
    /// </summary>
    public class GrantModel : BaseCrudModel
    {
    }
}
