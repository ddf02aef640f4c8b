/*
 * Holds one row of a student hold grid: the hold's placement and release dates, reason, state and
 * request; the student's identity, contact and citizenship details; enrollment placement such as
 * campus, program, degree, catalog, shift, grade level and start term as code and name pairs;
 * academic standing and SapStatus; credit and OverallGpa figures; key dates; and advisors by area.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class HoldGridModel
{
    /// <summary>
    /// DatePlacedOnHold and LeadCreationDate are non-nullable, so unset values read as
    /// DateTime.MinValue, while every other date here is nullable.
    /// </summary>
    public DateTime DatePlacedOnHold { get; set; }

    public DateTime LeadCreationDate { get; set; }

    public string? Name { get; set; }

    public string? Request { get; set; }

    public string? State { get; set; }

    /// <summary>
    /// StudentId is the integer key, and StudentIdentifier is a separate string.
    /// </summary>
    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    /// <summary>
    /// Data, Details, Key and Total are untyped strings in this class, and Total holds text rather
    /// than a number.
    /// </summary>
    public string? Data { get; set; }

    public string? Details { get; set; }

    public string? Key { get; set; }

    public string? Total { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? StatusName { get; set; }

    public string? CampusName { get; set; }

    public string? ProgramName { get; set; }

    public string? StartTermName { get; set; }

    public string? HoldReason { get; set; }

    public DateTime? DateHoldReleased { get; set; }

    public string? AcademicStandingStatusName { get; set; }

    public string? AcademicStandingStatusCode { get; set; }

    public string? SapStatusName { get; set; }

    public string? CountryCode { get; set; }

    public string? CountryName { get; set; }

    public string? City { get; set; }

    public string? Address { get; set; }

    public string? ZipCode { get; set; }

    public string? SchoolEmailAddress { get; set; }

    public string? EmailAddress { get; set; }

    public string? MobileNumber { get; set; }

    public string? OtherNumber { get; set; }

    public DateTime? BirthDate { get; set; }

    public string? CitizenshipCode { get; set; }

    public string? CitizenshipName { get; set; }

    public string? NationalityCode { get; set; }

    public string? NationalityName { get; set; }

    public string? Sex { get; set; }

    public string? ShiftName { get; set; }

    public string? ShiftCode { get; set; }

    public string? StatusCode { get; set; }

    public string? SapStatusCode { get; set; }

    /// <summary>
    /// CreditsComplete, CreditsTaking and OverallGpa are nullable decimals, so a missing figure is
    /// null rather than 0.
    /// </summary>
    public decimal? CreditsComplete { get; set; }

    public decimal? CreditsTaking { get; set; }

    public string? CampusCode { get; set; }

    public string? DegreeCode { get; set; }

    public string? DegreeName { get; set; }

    public string? GradeLevelCode { get; set; }

    public string? GradeLevelName { get; set; }

    public string? ProgramCode { get; set; }

    public string? StartTermCode { get; set; }

    public decimal? OverallGpa { get; set; }

    public string? CipName { get; set; }

    public string? CatalogCode { get; set; }

    public string? CatalogName { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public DateTime? ExpectedStartDate { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public DateTime? LOAStartDate { get; set; }

    public DateTime? LOAEndDate { get; set; }

    public DateTime? ApplicationStartedDate { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? CompletionDate { get; set; }

    public DateTime? DateEnrolled { get; set; }

    public DateTime? DateSubmitted { get; set; }

    /// <summary>
    /// Each advisor is a single string per area, not an id.
    /// </summary>
    public string? AcademicsAdvisor { get; set; }

    public string? AdmissionsAdvisor { get; set; }

    public string? CareerServicesAdvisor { get; set; }

    public string? FinancialAidAdvisor { get; set; }

    public string? InternationalAdvisor { get; set; }

    public string? StudentAccountAdvisor { get; set; }
}
