namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The international-student record of a student: visa, immigration, dependents, advisor and
/// sources of funds. Read from and saved to the Communications API (InternationalStudents).
/// </summary>
public class ApplicantInternationalModel
{
    public int PersonId { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public int CampusId { get; set; }

    public bool IsInternational { get; set; }

    public bool CurrentlyInUS { get; set; }

    /// <summary>A code from the SEVIS visa list.</summary>
    public string? VisaType { get; set; }

    public string? InternationalAdmissionNumber { get; set; }

    public string? TaxId { get; set; }

    public string? BirthCity { get; set; }

    public bool HealthInsurance { get; set; }

    public string? InsuranceProvider { get; set; }

    public DateTime? InsuranceThroughDate { get; set; }

    /// <summary>A code from the SEVIS country list.</summary>
    public string? CountryOfBirth { get; set; }

    /// <summary>A code from the SEVIS country list.</summary>
    public string? CountryOfCitizenship { get; set; }

    public string? I20Remarks { get; set; }

    public bool EnglishRequired { get; set; }

    public bool EnglishMet { get; set; }

    public string? EnglishRemarks { get; set; }

    public string? SevisId { get; set; }

    public string? PassportNumber { get; set; }

    public string? VisaNumber { get; set; }

    public bool HasDependents { get; set; }

    public List<InternationalDependent> Dependents { get; set; } = new();

    public int? AdvisorId { get; set; }

    public bool UsingPersonalFunds { get; set; }

    public bool UsingSponsorFunds { get; set; }

    public string? BankInfo_Name { get; set; }

    public string? BankInfo_PhoneNumber { get; set; }

    public string? BankInfo_Address { get; set; }

    public string? BankInfo_City { get; set; }

    public string? BankInfo_State { get; set; }

    /// <summary>A code from the SEVIS country list.</summary>
    public string? BankInfo_Country { get; set; }

    public string? BankInfo_PostalCode { get; set; }

    public decimal BankInfo_ForeignCurrencyFunds { get; set; }

    public decimal BankInfo_USDEquivalentFunds { get; set; }

    public List<InternationalSponsorModel> Sponsors { get; set; } = new();
}
