namespace WelreVio.Sis.WebApp.Shared;

/// <summary>
/// A revenue recognition batch as the StudentAccounts API returns it from RevenueRecognitionProcess/Summaries/{id}.
/// </summary>
public class RevenueRecognitionSummaryModel
{
    public int Id { get; set; }
    public string? StatusCode { get; set; }
    public string? StatusName { get; set; }
    public DateTimeOffset DateStarted { get; set; }
    public DateTimeOffset? DateCompleted { get; set; }
    public List<RevenueRecognitionDetailModel> Details { get; set; } = new();
    public string? FullName { get; set; }
}
