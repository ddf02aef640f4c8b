namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One connection to a source database.
/// </summary>
public class SourceDatabaseConnectionModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? ConnectionString { get; set; }

    public int SequenceNumber { get; set; }
}
