/*
 * Gathers a student's enrollment detail, GPAs and advisors into one read model for display. Lookup
 * references are non-nullable int ids beside display names, so an absent reference reads as 0.
 * PortalUserId is the only nullable id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentDetailModel
{
    public List<StudentGpaModel> Gpas { get; set; } = new List<StudentGpaModel>();

    /// <summary>
    /// Advisors reuses the advisor list model from the FinancialAid models, named in full here.
    /// Like Gpas, it starts as an empty list rather than null.
    /// </summary>
    public List<WelreVio.Sis.WebApp.Shared.Models.FinancialAid.AdvisorListModel> Advisors { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.FinancialAid.AdvisorListModel>();

    public int Id { get; set; }

    public int CampusId { get; set; }

    public string? CampusName { get; set; }

    public int CatalogId { get; set; }

    public string? CatalogName { get; set; }

    public string? CurrentEnrollmentLevel { get; set; }

    public DateTime? DateEnrolled { get; set; }

    public int DegreeId { get; set; }

    public string? EmailAddress { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public DateTime? ExpectedStartDate { get; set; }

    public int FeeScheduleId { get; set; }

    public string? FeeScheduleName { get; set; }

    public int GradeLevelId { get; set; }

    public string? GradeLevelName { get; set; }

    public int InstitutionId { get; set; }

    public string? Name { get; set; }

    public int PersonId { get; set; }

    public int? PortalUserId { get; set; }

    public string? ProgramClockOrCredit { get; set; }

    public int ProgramId { get; set; }

    public string? ProgramName { get; set; }

    public int ShiftId { get; set; }

    public string? ShiftName { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? LastDateAttended { get; set; }

    public DateTime? DateConfirmedDisclosureAndConsent { get; set; }

    public int StartTermId { get; set; }

    public string? StartTermName { get; set; }

    public int StatusId { get; set; }

    public string? StatusName { get; set; }

    /// <summary>
    /// StatusName and StudentStatusName are separate strings, and nothing here ties either one to
    /// StatusId or StatusTypeId.
    /// </summary>
    public int StatusTypeId { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatusName { get; set; }

    public int GradeScaleId { get; set; }
}
