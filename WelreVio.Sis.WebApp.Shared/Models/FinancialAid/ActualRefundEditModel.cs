/*
 * Edits only the amount of an actual refund, found by Id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class ActualRefundEditModel
{
    public int Id { get; set; }

    public decimal ActualAmount { get; set; }
}
