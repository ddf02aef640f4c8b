namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The admissions settings form: whether admissions advisors are assigned automatically
/// (institution setting "AutoAssignAdvisor").
/// </summary>
public class GeneralSettingsModel
{
    public bool AutoAssignAdmissionsAdvisor { get; set; }
}
