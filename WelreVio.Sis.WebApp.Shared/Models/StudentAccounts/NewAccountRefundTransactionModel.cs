namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// A refund to post to a student's ledger (Students/{id}/AccountLedger/RefundTransactions) against the payments of one payment type.
/// </summary>
public class NewAccountRefundTransactionModel
{
    public int StudentId { get; set; }

    public int TermId { get; set; }

    public DateTime TransactionDateTime { get; set; }

    public int RefundTypeId { get; set; }

    public string? PaymentTypeName { get; set; }

    public int BankAccountId { get; set; }

    public string? Description { get; set; }

    public string? ReferenceNumber { get; set; }

    public decimal TransactionAmount { get; set; }

    public decimal TotalPaymentAmount { get; set; }

    public string? RefundPayableTo { get; set; }

    public int? ActualDisbursementId { get; set; }

    public int? FundSourceId { get; set; }

    public int? StudentAcademicYearId { get; set; }

    public int PaymentPeriodId { get; set; }
}
