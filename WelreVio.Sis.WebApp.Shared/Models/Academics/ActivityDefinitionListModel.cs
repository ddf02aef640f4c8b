/*
 * List row for an activity definition, including its graded flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class ActivityDefinitionListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public bool IsGraded { get; set; }
}
