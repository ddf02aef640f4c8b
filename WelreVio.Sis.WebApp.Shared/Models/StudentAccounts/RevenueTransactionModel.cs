namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// One entry of a student's revenue ledger (Students/{id}/RevenueLedger/Transactions): a deferred
/// amount or the part of it earned, by term and units. RecordType is "Deferred" or "Earned".
/// </summary>
public class RevenueTransactionModel
{
    public int Id { get; set; }

    public string? RecordType { get; set; }

    public DateTime TransactionDate { get; set; }

    public string? TransactionTypeName { get; set; }

    public string? TermName { get; set; }

    public decimal TotalUnits { get; set; }

    public decimal UnitsEarned { get; set; }

    public decimal Amount { get; set; }

    public decimal Earned { get; set; }

    public decimal Balance { get; set; }

    public DateTime EarnAsOfDate { get; set; }
}
