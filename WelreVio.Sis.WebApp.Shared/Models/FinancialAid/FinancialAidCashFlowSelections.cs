/*
 * Filter choices for a cash flow query: id lists that start empty, plus low and high date bounds
 * for student start and disbursement schedule.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class FinancialAidCashFlowSelections
{
    public List<int> InstitutionIds { get; set; } = new();

    public List<int> AidYears { get; set; } = new();

    public List<int> StudentStatuses { get; set; } = new();

    public List<int> Funds { get; set; } = new();

    public List<int> DisbursementStatusIds { get; set; } = new();

    /// <summary>
    /// Non-nullable, so an unset bound reads as DateTime.MinValue rather than as no bound.
    /// </summary>
    public DateTime StudentStartEDateLow { get; set; }

    public DateTime StudentStartDateHigh { get; set; }

    public DateTime DisbursementScheduleDateLow { get; set; }

    public DateTime DisbursementScheduleDateHigh { get; set; }
}
