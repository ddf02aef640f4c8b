namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One batch of imported records with its status and the kind of record it imports.
/// </summary>
public class BatchProcessModel
{
    public int Id { get; set; }

    public int EntityTypeId { get; set; }

    public string? EntityType { get; set; }

    public int BatchStatusId { get; set; }

    public string? BatchStatus { get; set; }

    public DateTimeOffset? BatchStatusDate { get; set; }

    public string? PersonName { get; set; }
}
