namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A sponsor who funds an international student, with the sponsor's bank details.
/// </summary>
public class InternationalSponsorModel
{
    public string? Name { get; set; }

    public string? RelationshipToStudent { get; set; }

    public string? EmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public DateTime DateOfBirth { get; set; }

    /// <summary>A code from the SEVIS country list.</summary>
    public string? CountryOfCitizenship { get; set; }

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
}
