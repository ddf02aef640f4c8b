namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// Status ids of an import batch as the API stores them: a batch is open (Imported) until it is
/// posted or cancelled.
/// </summary>
public enum ProcessBatchStatusEnum
{
    Imported = 1,
    Cancelled = 2,
    Posted = 3
}
