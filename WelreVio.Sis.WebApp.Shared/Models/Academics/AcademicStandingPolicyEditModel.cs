namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingPolicyEditModel
{
    public string Basis { get; set; } = string.Empty;

    public string? Code { get; set; }

    public decimal? CompletionRate { get; set; }

    public int Id { get; set; }

    public int InstitutionGpaTypeId { get; set; }

    public bool IsActive { get; set; }

    public decimal? MaximumHoursCompleted { get; set; }

    public decimal? MaximumTimeFrame { get; set; }

    public decimal? MinimumHoursCompleted { get; set; }

    public string? Name { get; set; }

    public string? PolicyType { get; set; }

    public List<AcademicStandingPolicyRuleEditModel> Rules { get; set; } = new();
}
