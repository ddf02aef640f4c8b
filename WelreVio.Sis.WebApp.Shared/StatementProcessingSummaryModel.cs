/*
 * Holds one batch's header fields and its detail rows; AsOfDate is a DateTime, TransactionDate a
 * DateOnly and the start and completion times DateTimeOffsets, with completion, term, late fee and
 * transaction date nullable.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared;

/// <summary>
/// A statement generation batch as the StudentAccounts API returns it from StatementGenerationProcess/Summaries/{id}.
/// </summary>
public class StatementProcessingSummaryModel
{
    public int Id { get; set; }
    public string? StatusCode { get; set; }
    public string? StatusName { get; set; }
    public DateTime AsOfDate { get; set; }
    public DateTimeOffset DateStarted { get; set; }
    public DateTimeOffset? DateCompleted { get; set; }
    public string? FullName { get; set; }
    public string? ProgramName { get; set; }
    public string? TermName { get; set; }
    public string? BillingMethodName { get; set; }
    public string? ReferenceNumber { get; set; }
    public DateOnly? TransactionDate { get; set; }
    public int? TermId { get; set; }
    public decimal? LateFeePercent { get; set; }
    public int? LateFeeTransactionTypeId { get; set; }
    /// <summary>
    /// Starts as an empty list, so a response that leaves out details still gives a list to
    /// enumerate.
    /// </summary>
    public List<StatementProcessingDetailModel> Details { get; set; } = new();
}
