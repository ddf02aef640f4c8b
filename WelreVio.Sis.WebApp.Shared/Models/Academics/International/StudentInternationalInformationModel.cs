/*
 * Holds a student's international details: birth, citizenship, passport and visa countries and
 * numbers, foreign phone, health insurance, entry date, a JSON string of country-defined extras,
 * and the student's dependents.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics.International;

public class StudentInternationalInformationModel
{
    /// <summary>
    /// This class holds the value as an unparsed string.
    /// </summary>
    public string? CountryDefinedExtraDetailsJson { get; set; }

    public int? CountryOfBirthId { get; set; }

    public int? CountryOfCitizenshipId { get; set; }

    public int Id { get; set; }

    public bool IsInternationalStudent { get; set; }

    public int? PassportIssuingCountryId { get; set; }

    public int StudentId { get; set; }

    public int? VisaIssuingCountryId { get; set; }

    public string? ForeignTelephoneNumber { get; set; }

    public string? ForeignTelephoneCode { get; set; }

    public string? HealthInsurance { get; set; }

    public string? InsuranceProvider { get; set; }

    public DateTime? InsuranceThroughDate { get; set; }

    public string? CityOfBirth { get; set; }

    public string? VisaNumber { get; set; }

    public string? PassportNumber { get; set; }

    public string? PassportName { get; set; }

    public DateTime? PassportExpDate { get; set; }

    public DateTime? DateOfEntry { get; set; }

    public List<StudentDependentModel> StudentDependents { get; set; } = new();
}
