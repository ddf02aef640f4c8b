/*
 * Holds a term and its nested child terms for editing, with key dates, revenue units and exam-code
 * generation details. Data annotations mark the fields that validation requires.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermEditModel
{
    /// <summary>
    /// This is recursive: each child is a full TermEditModel that can hold its own children. The
    /// list starts empty, not null.
    /// </summary>
    public List<TermEditModel> ChildTerms { get; set; } = new();

    public string? Code { get; set; }

    /// <summary>
    /// The date is nullable so Required can see an unset value. A plain DateTime would hold
    /// DateTime.MinValue and always pass.
    /// </summary>
    [Required]
    public DateTime? EndDate { get; set; }

    public string? FirstMonthLabel { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public decimal? RevenueUnits { get; set; }

    public string? RevenueUnitsFirstMonth { get; set; }

    public bool Selected { get; set; }

    [Required]
    public DateTime? StartDate { get; set; }

    public string? ExamCodesGeneratedByPersonName { get; set; }

    public DateTime? ExamCodesGeneratedDate { get; set; }

    /// <summary>
    /// Required also rejects an empty or whitespace-only string.
    /// </summary>
    [Required]
    public string? TermType { get; set; }

    public DateTime? AddDropEndDate { get; set; }

    public DateTime? AddDropStartDate { get; set; }

    public DateTime? RegistrationEndDate { get; set; }

    public DateTime? RegistrationStartDate { get; set; }

    public DateTime? ScheduledBreakEndDate { get; set; }

    public DateTime? ScheduledBreakStartDate { get; set; }
}
