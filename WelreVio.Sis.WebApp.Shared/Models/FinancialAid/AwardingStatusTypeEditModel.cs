/*
 * An id and name pair for editing an awarding status type.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AwardingStatusTypeEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
