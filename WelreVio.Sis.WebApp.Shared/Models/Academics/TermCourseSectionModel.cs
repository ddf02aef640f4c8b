namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionModel
{
    public bool AllowAudits { get; set; }

    public int CampusId { get; set; }

    public string? CampusName { get; set; }

    public string? CourseCode { get; set; }

    public int CourseId { get; set; }

    public string? CourseName { get; set; }

    public string? CrosslistCourseCode { get; set; }

    public string? CrosslistPrimaryCourseCode { get; set; }

    public DateTime EndDate { get; set; }

    public List<int> GradeScaleIds { get; set; } = new();

    public int Id { get; set; }

    public int InstructionalMethodId { get; set; }

    public string? InstructionalMethodName { get; set; }

    public bool IsCrosslistPrimary { get; set; }

    public bool IsCrosslisted { get; set; }

    public DateTime? LastDateAttendanceRecorded { get; set; }

    public int? MaximumStudents { get; set; }

    public int? MinimumStudents { get; set; }

    public int PortalRegistrationOptionId { get; set; }

    public string? PrimaryFacultyName { get; set; }

    public string? SectionCode { get; set; }

    public List<int> SharedCampusIds { get; set; } = new();

    public List<TermCourseSectionSpecificMeetingTimeModel> SpecificMeetingTimes { get; set; } = new();

    public DateTime StartDate { get; set; }

    public int StudentCount { get; set; }

    public int TermId { get; set; }

    public string? TermName { get; set; }

    public List<TransactionTypeModel> TransactionTypes { get; set; } = new();

    public List<TermCourseSectionFacultyModel> FacultyMembers { get; set; } = new();

    public List<TermCourseSectionGradeScaleModel> GradeScales { get; set; } = new();

    public List<TermCourseSectionMeetingTimeModel> MeetingTimes { get; set; } = new();

    public List<TermCourseSectionSharedCampusModel> SharedCampuses { get; set; } = new();

    public List<TermCourseSectionBookModel> TermCourseSectionBooks { get; set; } = new();

    public string? Status { get; set; }
}
