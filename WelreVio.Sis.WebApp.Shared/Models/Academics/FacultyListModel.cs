/*
 * Flattens one faculty row for a list, giving campus, department, type, subject area and job title
 * as names rather than ids, alongside cost figures and flags.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FacultyListModel
{
    public string? AdjunctOrFullTime { get; set; }

    public decimal? BudgetHoursPerWeek { get; set; }

    public string? CampusName { get; set; }

    public decimal? CostPerCourse { get; set; }

    public decimal? CostPerHour { get; set; }

    public string? Department { get; set; }

    public string? FacultyTypeName { get; set; }

    public int Id { get; set; }

    /// <summary>
    /// Nullable here, whereas FacultyEditModel requires a CampusId of at least 1.
    /// </summary>
    public int? CampusId { get; set; }

    public bool IsCurrentlyTeaching { get; set; }

    public string? JobTitle { get; set; }

    public string? Name { get; set; }

    public string? SubjectAreaName { get; set; }

    public bool IsActive { get; set; }

    public int PersonId { get; set; }
}
