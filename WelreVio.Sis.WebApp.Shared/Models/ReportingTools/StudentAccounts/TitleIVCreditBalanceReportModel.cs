/*
 * Report request for a date range and listed students; nullable dates let Required fail when
 * either is unset.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;

public class TitleIVCreditBalanceReportModel
{
    [Required]
    public DateTime? StartDateTime { get; set; }

    [Required]
    public DateTime? EndDateTime { get; set; }

    public List<int> StudentIds { get; set; } = new();
}
