namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// An employer job being added or edited.
/// </summary>
public class EmployerJobEditModel
{
    public int Id { get; set; }

    public int EmployerId { get; set; }

    public string? JobTitle { get; set; }

    public int? JobTypeId { get; set; }

    public DateTimeOffset? DateAvailable { get; set; }

    public DateTimeOffset? DateClosed { get; set; }

    public string? JobStatus { get; set; }

    public string? ApplicationInstructions { get; set; }

    public bool IsActive { get; set; } = true;
}
