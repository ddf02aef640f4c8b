/*
 * Form data for a fund: flags for how it is treated and reported, the campus choice as both
 * CampusList text and SelectedCampuses ids, and a FundTypeId that must be 1 or more, so the
 * default 0 fails.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class FundEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool TitleIV { get; set; }

    public bool IsNeedBased { get; set; }

    public bool IncludeIn1098t { get; set; }

    public bool Institutional { get; set; }

    public bool MeritBased { get; set; }

    public decimal SeogMatch { get; set; }

    public bool DisplayAwardOnStudentPortal { get; set; }

    public bool OtherNonFederalResource { get; set; }

    public bool Exclude9010 { get; set; }

    public bool RestrictDisbursed { get; set; }

    public bool NonTitleIVFedEducationFund { get; set; }

    public bool CommingledFund { get; set; }

    /// <summary>
    /// No range attribute bounds it, so any decimal passes validation.
    /// </summary>
    public decimal NonFederalPercentage { get; set; }

    public string? CampusList { get; set; }

    public List<int> SelectedCampuses { get; set; } = new();

    [Range(1, int.MaxValue)]
    public int FundTypeId { get; set; }

    /// <summary>
    /// Unlike FundTypeId, this is not range-checked, so 0 passes.
    /// </summary>
    public int TransactionTypeId { get; set; }

    public string? OverpaymentOrder { get; set; }

    public string? SourceSystemRecordId { get; set; }

    public bool IsActive { get; set; }
}
