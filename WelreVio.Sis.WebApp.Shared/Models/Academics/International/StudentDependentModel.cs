/*
 * Describes one dependent of a student: a nested PersonEditModel, name, birth and citizenship
 * country ids, mailing and United States addresses, and relationship text.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.International;

public class StudentDependentModel
{
    public int Id { get; set; }

    public PersonEditModel DependentPerson { get; set; } = new();

    public int? CountryOfBirthId { get; set; }

    public string? CityOfBirth { get; set; }

    public int? CountryOfCitizenshipId { get; set; }

    public string? FirstName { get; set; }

    public bool IsMailingAdressSameAsPhysicalAddress { get; set; }

    public string? LastName { get; set; }

    /// <summary>
    /// Both addresses are nullable yet start as new objects, so they stay non-null until a caller
    /// assigns null.
    /// </summary>
    public PersonAddressModel? MailingAddress { get; set; } = new();

    public PersonAddressModel? UnitedStatesAddress { get; set; } = new();

    public int? PermanentResidenceCountryId { get; set; }

    public string? RelationshipToStudent { get; set; }
}
