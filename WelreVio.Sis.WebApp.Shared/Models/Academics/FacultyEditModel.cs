/*
 * Carries editable faculty fields and schedule times, with data annotations that a validator
 * checks.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FacultyEditModel
{
    /// <summary>
    /// By default, Required on a string rejects null, empty and whitespace-only values.
    /// </summary>
    [Required]
    public string? AdjunctOrFullTime { get; set; }

    public bool? AllowSms { get; set; }

    /// <summary>
    /// Range(1, int.MaxValue) rejects the int default of 0, so an unset CampusId fails validation,
    /// and the same rule guards DepartmentId and JobTitleId.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int CampusId { get; set; }

    public int? FacultyTypeId { get; set; }

    public int Id { get; set; }

    public List<FacultyScheduleModel> ScheduleTimes { get; set; } = new();

    public string? SmsPhoneNumber { get; set; }

    public int? SubjectAreaId { get; set; }

    [Range(1, int.MaxValue)]
    public int DepartmentId { get; set; }

    public bool IsActive { get; set; }

    [Range(1, int.MaxValue)]
    public int JobTitleId { get; set; }

    public decimal? BudgetHoursPerWeek { get; set; }

    public decimal? CostPerCourse { get; set; }

    public decimal? CostPerHour { get; set; }

    public string? LastName { get; set; }

    public string? PreferredName { get; set; }
}
