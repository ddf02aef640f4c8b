namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

/// <summary>
/// The kind of SSCR file a process handles: a roster, or the corrections of a roster's errors.
/// The numbers are the ids of the SSCR file type list.
/// </summary>
public enum SSCRProcessTypeEnum
{
    Roster = 1,
    ErrorCorrection = 2
}
