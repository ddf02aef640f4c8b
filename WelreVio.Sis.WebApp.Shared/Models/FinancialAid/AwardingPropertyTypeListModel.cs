/*
 * An id and name pair for listing awarding property types.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AwardingPropertyTypeListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
