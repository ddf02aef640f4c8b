/*
 * An SSCR004 record pairing current and new values of a program's CIP code and year, credential
 * level, published length and its measurement, and weeks; the special program indicator has only a
 * new value, and every field is a string.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCR004Model : SSCRModel
{
    public string? CurrentCIPCode { get; set; }

    public string? NewCIPCode { get; set; }

    public string? CurrentCIPYear { get; set; }

    public string? NewCIPYear { get; set; }

    public string? CurrentCredentialLevel { get; set; }

    public string? NewCredentialLevel { get; set; }

    public string? CurrentPublishedProgramLength { get; set; }

    public string? NewPublishedProgramLength { get; set; }

    public string? CurrentWeeksInTitleIVAcademicYear { get; set; }

    public string? NewWeeksInTitleIVAcademicYear { get; set; }

    public string? CurrentPublishedProgramLengthMeasurement { get; set; }

    public string? NewPublishedProgramLengthMeasurement { get; set; }

    public string? NewSpecialProgramIndicator { get; set; }
}
