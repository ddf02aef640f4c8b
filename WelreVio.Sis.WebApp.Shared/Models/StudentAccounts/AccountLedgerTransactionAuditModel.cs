/*
 * Each row pairs a transaction's own fields with one changed property: its name, the previous and
 * new values as display text, when it changed and by whom.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// One change to a transaction of a student's ledger (Students/{id}/AccountLedger/Transactions/ChangeHistory).
/// </summary>
public class AccountLedgerTransactionAuditModel
{
    public int Id { get; set; }

    public int TransactionNumber { get; set; }

    public string? Description { get; set; }

    public DateTime TransactionDate { get; set; }

    public string? TermName { get; set; }

    public string? TransactionType { get; set; }

    public string? ReferenceNumber { get; set; }

    public decimal Amount { get; set; }

    public string? ProgramName { get; set; }

    public string? CampusName { get; set; }

    public string? PropertyName { get; set; }

    /// <summary>
    /// Previous and new values are kept as names, not typed values, so a change to any property
    /// fits the same string fields.
    /// </summary>
    public string? PreviousValueName { get; set; }

    public string? NewValueName { get; set; }

    public DateTime ChangeDate { get; set; }

    public string? ByPersonName { get; set; }
}
