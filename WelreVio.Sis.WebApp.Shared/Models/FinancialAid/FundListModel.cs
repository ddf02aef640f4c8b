/*
 * A list row for a fund with its type id and active flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class FundListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int FundTypeId { get; set; }

    public bool IsActive { get; set; }
}
