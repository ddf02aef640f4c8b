namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A new password for an applicant's portal account.
/// </summary>
public class PasswordModel
{
    public string? Password { get; set; }

    public string? ConfirmPassword { get; set; }

    public string? PersonalEmailAddress { get; set; }

    public string? Token { get; set; }
}
