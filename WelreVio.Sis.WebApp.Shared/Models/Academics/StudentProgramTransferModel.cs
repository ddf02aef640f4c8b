namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentProgramTransferModel
{
    public int StudentId { get; set; }

    public int CampusId { get; set; }

    public int CatalogId { get; set; }

    public string? CurrentEnrollmentLevel { get; set; }

    public DateTimeOffset DateEffective { get; set; }

    public DateTime? DateEnrolled { get; set; }

    public DateTime? ExpectedCompletionDate { get; set; }

    public DateTime? ExpectedStartDate { get; set; }

    public int? FeeScheduleId { get; set; }

    public int GradeLevelId { get; set; }

    public int PersonId { get; set; }

    public int ProgramId { get; set; }

    public int ShiftId { get; set; }

    public int StartTermId { get; set; }

    public int StatusId { get; set; }

    public bool CreateNewStudentEnrollmentRecord { get; set; }

    public int CreateNewStudentEnrollmentRecordId { get; set; }

    public int? CurrentStudentNewStatusId { get; set; }

    public int? NewStudentStatusId { get; set; }
}
