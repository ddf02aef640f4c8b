/*
 * An SSCR001 record adding to SSCRModel the student's birth date and current names, enrollment
 * status and its date, program indicator, permanent address with its date and flag, and a
 * certification date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCR001Model : SSCRModel
{
    /// <summary>
    /// DateOnly, like the other dates here, so these fields carry no time of day.
    /// </summary>
    public DateOnly? StudentDateOfBirth { get; set; }

    public string? StudentCurrentFirstName { get; set; }

    public string? StudentCurrentMiddleName { get; set; }

    public string? StudentCurrentLastName { get; set; }

    public DateOnly? EnrollmentEffectiveDate { get; set; }

    public string? EnrollmentStatus { get; set; }

    /// <summary>
    /// Because the class derives from SSCRModel, an instance can be held in
    /// SSCRErrorCorrectionModel.NewDataModel.
    /// </summary>
    public string? MoveToOPEID { get; set; }

    public string? ProgramIndicator { get; set; }

    public DateOnly? AddressEffectiveDate { get; set; }

    public string? GoodAddressFlag { get; set; }

    public string? StudentPermanentAddressLine1 { get; set; }

    public string? StudentPermanentAddressLine2 { get; set; }

    public string? StudentPermanentAddressCity { get; set; }

    public string? StudentPermanentAddressState { get; set; }

    public string? StudentPermanentAddressCountry { get; set; }

    public string? StudentPermanentAddressPostalCode { get; set; }

    public DateOnly? CertificationDate { get; set; }
}
