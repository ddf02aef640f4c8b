/*
 * Carries a designation's code, name, active and obsolete state, plus three independent booleans
 * for transcript inclusion and for degree or graduation honors use, each set on its own.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class DesignationModel
{
    public string? Code { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }

    public int Id { get; set; }

    public bool IncludeOnTranscript { get; set; }

    public bool IsActive { get; set; }

    public bool IsDegreeDesignation { get; set; }

    public bool IsGraduationHonorsDesignation { get; set; }

    public string? Name { get; set; }
}
