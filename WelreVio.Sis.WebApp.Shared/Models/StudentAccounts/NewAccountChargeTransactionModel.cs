namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// A charge to post to a student's ledger (Students/{id}/AccountLedger/ChargeTransactions).
/// </summary>
public class NewAccountChargeTransactionModel
{
    public int StudentId { get; set; }

    public int TermId { get; set; }

    public DateTime TransactionDateTime { get; set; }

    public int TransactionTypeId { get; set; }

    public string? Description { get; set; }

    public string? ReferenceNumber { get; set; }

    public decimal Amount { get; set; }
}
