namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The admissions summary chart: one column per status, split into deposits and no deposits.
/// </summary>
public class ApplicantsSummaryStackChartModel
{
    public string[] StatusNames { get; set; } = [];

    public IEnumerable<object> Deposits { get; set; } = [];

    public IEnumerable<object> NoDeposits { get; set; } = [];
}
