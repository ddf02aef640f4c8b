/*
 * Holds only settable properties with no validation or logic, so any rules on these values are
 * kept by whatever fills or reads it.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// A payment to post to a student's ledger (Students/{id}/AccountLedger/PaymentTransactions), unscheduled or from a scheduled financial-aid disbursement.
/// </summary>
public class NewAccountPaymentTransactionModel
{
    public int StudentId { get; set; }

    public int TermId { get; set; }

    public DateTime TransactionDateTime { get; set; }

    public int PaymentTypeId { get; set; }

    public int BankAccountId { get; set; }

    public string? Description { get; set; }

    public string? ReferenceNumber { get; set; }

    public decimal TransactionAmount { get; set; }

    public int? FundSourceId { get; set; }

    /// <summary>
    /// Nullable, unlike PaymentTypeId and PaymentPeriodId, so a request can leave the disbursement
    /// unset.
    /// </summary>
    public int? FinancialAidDisbursementId { get; set; }

    public string? StudentPaymentType { get; set; }

    /// <summary>
    /// Nullable decimals kept apart from TransactionAmount; nothing in this class ties them to it.
    /// </summary>
    public decimal? InterestAmount { get; set; }

    public decimal? PrincipalAmount { get; set; }

    public int? StudentAcademicYearId { get; set; }

    public int PaymentPeriodId { get; set; }
}
