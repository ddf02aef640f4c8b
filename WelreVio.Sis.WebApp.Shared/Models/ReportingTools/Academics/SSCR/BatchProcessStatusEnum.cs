namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

/// <summary>
/// Where the server is with an SSCR process; the numbers are the ids of the batch status list.
/// </summary>
public enum BatchProcessStatusEnum
{
    InProgress = 1,
    Completed = 2,
    Failed = 3
}
