namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// Voids a ledger transaction (Transactions/{id}/Void), with the reason.
/// </summary>
public class VoidTransactionModel
{
    public string? Notes { get; set; }

    public DateTime TransactionDateTime { get; set; }
}
