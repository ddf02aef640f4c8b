namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

/// <summary>
/// The financial aid system options: the awarding status and student status given by default.
/// </summary>
public class GeneralSettingsModel
{
    public int DefaultAwardingStatusId { get; set; }

    public int DefaultStudentStatusId { get; set; }

    public int? SelectedServicerId { get; set; }
}
