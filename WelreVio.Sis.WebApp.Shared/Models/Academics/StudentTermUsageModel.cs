/*
 * Describes a term with its optional dates and a string saying where it is used.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentTermUsageModel
{
    public string? Code { get; set; }

    public DateOnly? EndDate { get; set; }

    public string? Name { get; set; }

    public DateOnly? StartDate { get; set; }

    public int TermId { get; set; }

    public string? WhereUsed { get; set; }
}
