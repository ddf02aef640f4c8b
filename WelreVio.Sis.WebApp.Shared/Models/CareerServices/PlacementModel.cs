/*
 * Holds one placement record as edited on a form, with ids that tie it to a student, employer,
 * job, advisor and verification staff, plus dates and free-text notes.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One job placement of a graduate; PartOrFullTime is "P" or "F".
/// </summary>
public class PlacementModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    [Required]
    public int? EmployerId { get; set; }

    [Required]
    public int? EmployerJobId { get; set; }

    public string? JobTitle { get; set; }

    public int? PlacementStatusId { get; set; }

    public string? PlacementStatus { get; set; }

    public DateTime PlacementDate { get; set; }

    [Required]
    public DateTime? StartDate { get; set; }

    public DateTime? ExitDate { get; set; }

    public DateTime? VerifyDate { get; set; }

    public int? VerificationStatusId { get; set; }

    public int? VerificationAgentId { get; set; }

    public int? VerificationStaffId { get; set; }

    public string? VerificationNotes { get; set; }

    public string? JobSource { get; set; }

    public int? AdvisorId { get; set; }

    public string? PlacementNotes { get; set; }

    public string? PartOrFullTime { get; set; }

    public bool IsFieldOfStudy { get; set; }
}
