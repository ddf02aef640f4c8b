/*
 * Extends the edit model with display names for campuses, programs and statuses and with an
 * evaluation date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GraduationProcessingListModel : GraduationProcessingEditModel
{
    public string? CampusNames { get; set; }

    public DateTime? EvaluationDate { get; set; }

    public string? ProgramNames { get; set; }

    public string? StatusNames { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }
}
