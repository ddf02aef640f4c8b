namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The number of applicants with one status and deposit state.
/// </summary>
public class ApplicantsSummaryChartModel
{
    public string StatusName { get; set; } = string.Empty;

    public string? DepositName { get; set; }

    public int AppCount { get; set; }
}
