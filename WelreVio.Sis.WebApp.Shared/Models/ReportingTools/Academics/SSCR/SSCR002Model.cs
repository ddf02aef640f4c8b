/*
 * An SSCR002 record adding program fields to SSCRModel: CIP code and year, credential level, begin
 * and enrollment dates, enrollment status, published length and its measurement, and weeks;
 * lengths and weeks are strings, not numbers.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCR002Model : SSCRModel
{
    public string? CIPCode { get; set; }

    public string? CIPYear { get; set; }

    public string? CredentialLevel { get; set; }

    public DateOnly? ProgramBeginDate { get; set; }

    public DateOnly? ProgramEnrollmentEffectiveDate { get; set; }

    public string? ProgramEnrollmentStatus { get; set; }

    public string? PublishedProgramLength { get; set; }

    public string? PublishedProgramLengthMeasurement { get; set; }

    public string? SpecialProgramIndicator { get; set; }

    public string? WeeksInTitleIVAcademicYear { get; set; }
}
