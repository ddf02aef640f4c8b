/*
 * Carries one student's graduation processing entry. Each of its degree, designation, conferral
 * date, notes and post fields has a matching Edit flag, and the entry also holds hold reasons,
 * account balance and display names.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GraduationProcessingStudentEditModel
{
    public DateOnly? DateConferred { get; set; }

    public int? DegreeId { get; set; }

    public int? DesignationId { get; set; }

    public bool EditDateConferred { get; set; }

    public bool EditDegree { get; set; }

    public bool EditDesignation { get; set; }

    public bool EditNotes { get; set; }

    public bool EditOkToPost { get; set; }

    public string? HoldReasons { get; set; }

    public int Id { get; set; }

    public bool IsOkToPost { get; set; }

    /// <summary>
    /// Starts as an empty string, unlike the nullable strings around it, so Notes is never null on
    /// construction.
    /// </summary>
    public string Notes { get; set; } = string.Empty;

    public int StudentId { get; set; }

    public string? StudentName { get; set; }

    public int? NotificationId { get; set; }

    public decimal? AccountBalance { get; set; }

    public string? DesignationName { get; set; }

    public string? DegreeName { get; set; }
}
