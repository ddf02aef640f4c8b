/*
 * Carries a grade level progression's code, name and active flag with its list of ranges, which
 * starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GradeLevelProgressionEditModel
{
    public int Id { get; set; }

    public List<GradeLevelProgressionRangeModel> GradeLevelProgressionRanges { get; set; } = new();

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }
}
