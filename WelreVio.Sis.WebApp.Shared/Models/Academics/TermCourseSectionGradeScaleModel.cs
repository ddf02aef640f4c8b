/*
 * Links a grade scale to a term course section, with the scale's name.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionGradeScaleModel
{
    public int GradeScaleId { get; set; }

    public int TermCourseSectionId { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }
}
