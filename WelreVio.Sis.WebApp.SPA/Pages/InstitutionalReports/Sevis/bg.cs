namespace WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Sevis;

/// <summary>
/// The body of a batch status change: the batch id and its new status code, sent as
/// { "id": ..., "status": ... } like the batch list's own status change.
/// </summary>
public record bg<T1, T2>(T1 id, T2 status);
