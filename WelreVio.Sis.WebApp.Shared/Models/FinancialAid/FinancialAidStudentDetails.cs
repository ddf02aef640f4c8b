/*
 * One flat row pairing a student, by id and identifier, with an institution, a status, a fund
 * code, gross and net amounts and a scheduled date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class FinancialAidStudentDetails
{
    public string? InstitutionCode { get; set; }

    public string? InstitutionName { get; set; }

    public string? PersonLastName { get; set; }

    public string? PersonFirstName { get; set; }

    public string? StudentIdentifier { get; set; }

    public int StudentId { get; set; }

    public string? StatusCode { get; set; }

    public string? StatusName { get; set; }

    public string? FundCode { get; set; }

    /// <summary>
    /// GrossAmount and NetAmount are both stored; nothing here derives one from the other.
    /// </summary>
    public decimal GrossAmount { get; set; }

    public decimal NetAmount { get; set; }

    public DateTime ScheduledDate { get; set; }
}
