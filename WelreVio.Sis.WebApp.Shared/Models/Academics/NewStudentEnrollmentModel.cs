/*
 * Carries the choices needed to enroll a person as a new student, with annotations that a
 * validator checks.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class NewStudentEnrollmentModel
{
    public int? AdvisorId { get; set; }

    /// <summary>
    /// Range(1, int.MaxValue) fails on the int default of 0, so campus, catalog, grade level,
    /// program, shift, start term and status must each be picked.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int CampusId { get; set; }

    [Range(1, int.MaxValue)]
    public int CatalogId { get; set; }

    /// <summary>
    /// Required on a nullable int fails only when the value is null.
    /// </summary>
    [Required]
    public int? CollegeLevelId { get; set; }

    public DateTime? DateEnrolled { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public DateTime? ExpectedStartDate { get; set; }

    public int? FeeScheduleId { get; set; }

    [Range(1, int.MaxValue)]
    public int GradeLevelId { get; set; }

    public int PersonId { get; set; }

    [Range(1, int.MaxValue)]
    public int ProgramId { get; set; }

    [Range(1, int.MaxValue)]
    public int ShiftId { get; set; }

    [Range(1, int.MaxValue)]
    public int StartTermId { get; set; }

    [Range(1, int.MaxValue)]
    public int StatusId { get; set; }
}
