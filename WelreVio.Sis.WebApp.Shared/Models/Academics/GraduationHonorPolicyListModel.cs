namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GraduationHonorPolicyListModel
{
    public string? PolicyType { get; set; }
}
