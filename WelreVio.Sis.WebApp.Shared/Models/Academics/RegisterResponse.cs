namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>The answer to registering a student in a course section: the new section record and a message (e.g. COREQUISITE_CHECK_FAILED).</summary>
public class RegisterResponse
{
    public int? Id { get; set; }

    public string? Message { get; set; }
}
