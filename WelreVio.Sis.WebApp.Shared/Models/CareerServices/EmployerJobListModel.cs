/*
 * Lists an employer job with both the employer's id and name, the job type name and whether that
 * type is active. It also holds the job's own status text and active flag. Name and JobTitle are
 * separate fields.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One job offered by an employer.
/// </summary>
public class EmployerJobListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? JobTitle { get; set; }

    public int EmployerId { get; set; }

    public string? Employer { get; set; }

    public DateTimeOffset? DateAvailable { get; set; }

    public DateTimeOffset? DateClosed { get; set; }

    public string? JobStatus { get; set; }

    public string? JobType { get; set; }

    public bool JobTypeActive { get; set; }

    public string? ApplicationInstructions { get; set; }

    public bool IsActive { get; set; }
}
