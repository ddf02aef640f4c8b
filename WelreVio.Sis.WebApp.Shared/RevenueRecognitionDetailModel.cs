namespace WelreVio.Sis.WebApp.Shared;

/// <summary>
/// One student's earnings line in a revenue recognition batch.
/// </summary>
public class RevenueRecognitionDetailModel
{
    public int StudentId { get; set; }
    public string? FullName { get; set; }
    public string? StudentIdentifier { get; set; }
    public string? StatusName { get; set; }
    public string? ProgramName { get; set; }
    public string? CampusName { get; set; }
    public string? TransactionType { get; set; }
    public string? TermName { get; set; }
    public decimal Earnings { get; set; }
}
