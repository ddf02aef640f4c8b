/*
 * One fund source of a student's academic year. The academic year, fund and aid year ids must each
 * be 1 or more, and the name and status text sit beside the ids for display. The scheduled lists
 * start empty and are not declared nullable, while the actual lists may be set to null.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class FundSourceEditModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    [Range(1, int.MaxValue)]
    public int StudentAcademicYearId { get; set; }

    public int StudentAcademicYearSequence { get; set; }

    [Range(1, int.MaxValue)]
    public int FundId { get; set; }

    public string? FundName { get; set; }

    public int FundTypeId { get; set; }

    [Range(1, int.MaxValue)]
    public int AidYearId { get; set; }

    public string? AidYearName { get; set; }

    /// <summary>
    /// Gross, net, bank fee and origination fee amounts are stored side by side; nothing here
    /// computes net from the others.
    /// </summary>
    public decimal GrossAmount { get; set; }

    public decimal NetAmount { get; set; }

    public decimal BankFees { get; set; }

    public decimal OriginationFees { get; set; }

    public int FundSourceStatusId { get; set; }

    public string? FundSourceStatusName { get; set; }

    public string? SourceSystemRecordId { get; set; }

    public List<ScheduledDisbursementEditModel> ScheduledDisbursements { get; set; } = new();

    public List<ScheduledRefundEditModel> ScheduledRefunds { get; set; } = new();

    public List<ActualDisbursementEditModel>? ActualDisbursements { get; set; } = new();

    public List<ActualRefundEditModel>? ActualRefunds { get; set; } = new();
}
