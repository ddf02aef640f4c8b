namespace WelreVio.Sis.WebApp.Shared.Models.StudentPortal;

/// <summary>
/// One sign-in to the student portal (StudentPortalAPI Profile/LoginHistory): who signed in, when,
/// from where, and the staff member who signed in as the student, if any.
/// </summary>
public class PortalUserLoginLog
{
    public int Id { get; set; }

    public string? FullName { get; set; }

    public DateTime LoginTime { get; set; }

    public string? IpAddress { get; set; }

    public string? Impersonator { get; set; }
}
