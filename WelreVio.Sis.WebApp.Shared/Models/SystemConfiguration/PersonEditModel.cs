/*
 * Carries a person for editing: name parts, student identifier, birth date, sex and visa ids,
 * email and phone fields, SMS consent and several sync and privacy flags. No validation attributes
 * are present, so every field may be empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One person as edited.
/// </summary>
public class PersonEditModel
{
    public int Id { get; set; }

    public string? FirstName { get; set; }

    public string? MiddleName { get; set; }

    public string? LastName { get; set; }

    public string? Suffix { get; set; }

    public string? PreferredName { get; set; }

    public string? StudentIdentifier { get; set; }

    public DateTime? BirthDate { get; set; }

    public int? SexId { get; set; }

    public int? VisaStatusId { get; set; }

    public string? EmailAddress { get; set; }

    public string? PersonalEmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public string? PhoneNumber2 { get; set; }

    public string? SmsPhoneNumber { get; set; }

    /// <summary>
    /// bool? gives three states: true, false, and null when unset.
    /// </summary>
    public bool? AllowSms { get; set; }

    public string? DirectoryId { get; set; }

    public bool DirectoryDataSynced { get; set; }

    public bool SendtoFaServicer { get; set; }

    public bool PushtoFaServicer { get; set; }

    public bool BlockFERPAInformation { get; set; }
}
