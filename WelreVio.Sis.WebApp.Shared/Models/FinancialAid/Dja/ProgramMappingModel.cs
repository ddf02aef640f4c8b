/*
 * Links a local program id to an optional NewLeafId Guid.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class ProgramMappingModel
{
    public int ProgramId { get; set; }

    public Guid? NewLeafId { get; set; }
}
