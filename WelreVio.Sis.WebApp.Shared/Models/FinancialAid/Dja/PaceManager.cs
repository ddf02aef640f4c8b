/*
 * A named enrollment pace keyed by Guid and tied to an EcarId and an AcId.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class PaceManager
{
    public Guid Id { get; set; }

    public string? EnrollmentPaceName { get; set; }

    public Guid EcarId { get; set; }

    public Guid AcId { get; set; }
}
