/*
 * Pairs a graduate record's Id with the StudentId, display details for program, campus and status,
 * a nullable completion date, and the waiver flag with its reason.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// A graduate's career services record.
/// </summary>
public class GraduateEditModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public string? Name { get; set; }

    public string? Program { get; set; }

    public string? CampusName { get; set; }

    public string? StudentStatusName { get; set; }

    public DateTime? CompletionDate { get; set; }

    public bool Waiver { get; set; }

    public string? WaiverReason { get; set; }
}
