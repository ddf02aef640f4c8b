/*
 * Requests moving a student to another program, campus or catalog. It carries an effective date,
 * enrollment details, and options for creating a new enrollment record and setting new statuses.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentProgramTransferModel
{
    public int StudentId { get; set; }

    /// <summary>
    /// Each Range(1, int.MaxValue) id fails validation at 0, its default, so campus, catalog, grade
    /// level, program, shift and start term must all be chosen.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int CampusId { get; set; }

    [Range(1, int.MaxValue)]
    public int CatalogId { get; set; }

    public string? CurrentEnrollmentLevel { get; set; }

    public DateTimeOffset DateEffective { get; set; }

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

    public int StatusId { get; set; }

    public bool CreateNewStudentEnrollmentRecord { get; set; }

    public int CreateNewStudentEnrollmentRecordId { get; set; }

    public int? CurrentStudentNewStatusId { get; set; }

    public int? NewStudentStatusId { get; set; }
}
