/*
 * Holds an exam's settings, with its module definitions in ExamModules, which starts empty.
 * MinimumPercentage and AttemptsAllowed may be null, and IsActive and IsGraded default to false.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// An entrance exam being added or edited.
/// </summary>
public class ExamEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public int ExamTypeId { get; set; }

    public bool IsGraded { get; set; }

    public decimal? MinimumPercentage { get; set; }

    public List<ExamModuleEditModel> ExamModules { get; set; } = [];

    public int? AttemptsAllowed { get; set; }
}
