namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingPolicyListModel
{
    public string? PolicyType { get; set; }
}
