/*
 * Carries a grade scale's code, name and active flag with its letter grades, which start as an
 * empty list.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GradeScaleEditModel
{
    public int Id { get; set; }

    public List<LetterGradeEditModel> LetterGrades { get; set; } = new();

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
