/*
 * Holds one evaluation row for lists: date, name, status name and the name of the person who
 * started it.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SapEvaluationListModel
{
    public DateTime? EvaluationDate { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public string? EvaluationStatusName { get; set; }

    public string? StartedByPersonName { get; set; }
}
