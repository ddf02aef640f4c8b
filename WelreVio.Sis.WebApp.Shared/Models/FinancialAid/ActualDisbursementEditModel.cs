/*
 * Edits an actual disbursement's status id and amount, found by Id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class ActualDisbursementEditModel
{
    public int Id { get; set; }

    public int ActualDisbursementStatusId { get; set; }

    public decimal ActualAmount { get; set; }
}
