namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One imported row of a batch: its own status and the row's fields as a JSON object whose keys
/// are the properties of the batch type's detail model (see BatchProcessJsonModels).
/// </summary>
public class BatchProcessDetailModel
{
    public int Id { get; set; }

    public int BatchProcessId { get; set; }

    public string? Status { get; set; }

    public string BatchDetailJson { get; set; } = "{}";
}
