/*
 * Holds the profile as the user edits it: first, last and full name and email are required and
 * fail validation when null, empty or blank, while AllowSms is a nullable bool, so unset differs
 * from false.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The signed-in user's profile.
/// </summary>
public class UserProfileModel
{
    public int Id { get; set; }

    public int UserId { get; set; }

    public int PersonId { get; set; }

    [Required]
    public string? FirstName { get; set; }

    [Required]
    public string? LastName { get; set; }

    [Required]
    public string? FullName { get; set; }

    [Required]
    public string? EmailAddress { get; set; }

    public string? SmsPhoneNumber { get; set; }

    public bool? AllowSms { get; set; }

    public DateTimeOffset? InactiveDate { get; set; }

    public bool IsSystemAdministrator { get; set; }

    public bool CanImpersonateStudent { get; set; }
}
