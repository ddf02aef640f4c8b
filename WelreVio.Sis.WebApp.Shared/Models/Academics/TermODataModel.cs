/*
 * Carries only a term's id, name, code and start and end dates.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermODataModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }
}
