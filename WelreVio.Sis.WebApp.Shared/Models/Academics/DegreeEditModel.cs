/*
 * Carries the editable fields of a degree, where DegreeLevelId and DateObsolete are nullable, so
 * either may be left unset.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class DegreeEditModel
{
    public string? Code { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }

    public int? DegreeLevelId { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public bool IsDegree { get; set; }

    public string? Name { get; set; }
}
