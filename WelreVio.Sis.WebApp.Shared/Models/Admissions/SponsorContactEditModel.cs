namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A contact person of a sponsor; ViewModelId tells rows apart on screen.
/// </summary>
public class SponsorContactEditModel
{
    public int Id { get; set; }

    public int ViewModelId { get; set; }

    public string? FullName { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? EmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public string? Title { get; set; }

    public bool IsPrimaryContact { get; set; }

    public bool AllowLoginToPortal { get; set; }
}
