namespace WelreVio.Sis.WebApp.Shared.Models.Academics.International;

public class StudentInternationalInformationModel
{
    public string? CountryDefinedExtraDetailsJson { get; set; }

    public int CountryOfBirthId { get; set; }

    public int CountryOfCitizenshipId { get; set; }

    public int Id { get; set; }

    public bool IsInternationalStudent { get; set; }

    public int PassportIssuingCountryId { get; set; }

    public int StudentId { get; set; }

    public int VisaIssuingCountryId { get; set; }
}
