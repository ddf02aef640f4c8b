/*
 * Display row for an evaluation list, where program, group, term and person appear only as names.
 * Every field except Id may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingEvaluationListModel
{
    public DateTime? EvaluationDate { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public string? EvaluationStatusName { get; set; }

    public string? ProgramName { get; set; }

    public string? StudentGroupName { get; set; }

    public string? TermName { get; set; }

    public string? StartedByPersonName { get; set; }
}
