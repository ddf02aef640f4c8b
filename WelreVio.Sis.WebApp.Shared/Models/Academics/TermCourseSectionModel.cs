/*
 * Describes a term course section for viewing and editing: course, campus, dates, enrollment
 * limits, crosslisting, faculty, grade scales, meeting times, books, shared campuses and
 * transaction types. Every setter passes the compiler-made backing field and the new value to the
 * base class's Set, so the base class decides how each assignment is stored. DataAnnotations
 * attributes mark the members a form must fill.
 */
using System.ComponentModel.DataAnnotations;
using WelreVio.Sis.WebApp.Shared.Models;
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionModel : ObservableModel
{
    public bool AllowAudits { get; set => Set(ref field, value); }

    /// <summary>
    /// Range(1, int.MaxValue) fails the default of 0, so campus, course, instructional method and
    /// portal registration option must be chosen before the model validates.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int CampusId { get; set => Set(ref field, value); }

    public string? CampusName { get; set => Set(ref field, value); }

    public string? CourseCode { get; set => Set(ref field, value); }

    [Range(1, int.MaxValue)]
    public int CourseId { get; set => Set(ref field, value); }

    public string? CourseName { get; set => Set(ref field, value); }

    public string? CrosslistCourseCode { get; set => Set(ref field, value); }

    public string? CrosslistPrimaryCourseCode { get; set => Set(ref field, value); }

    public DateTime EndDate { get; set => Set(ref field, value); }

    /// <summary>
    /// Collection initializers fill the backing field directly without calling Set, so each list
    /// starts empty; only later assignments go through Set.
    /// </summary>
    public List<int> GradeScaleIds { get; set => Set(ref field, value); } = new();

    public int Id { get; set => Set(ref field, value); }

    [Range(1, int.MaxValue)]
    public int InstructionalMethodId { get; set => Set(ref field, value); }

    public string? InstructionalMethodName { get; set => Set(ref field, value); }

    public bool IsCrosslistPrimary { get; set => Set(ref field, value); }

    public bool IsCrosslisted { get; set => Set(ref field, value); }

    public DateTime? LastDateAttendanceRecorded { get; set => Set(ref field, value); }

    /// <summary>
    /// Required on a nullable int rejects only null, so 0 passes. The minimum and maximum student
    /// counts are not compared with each other here.
    /// </summary>
    [Required]
    public int? MaximumStudents { get; set => Set(ref field, value); }

    [Required]
    public int? MinimumStudents { get; set => Set(ref field, value); }

    [Range(1, int.MaxValue)]
    public int PortalRegistrationOptionId { get; set => Set(ref field, value); }

    public string? PrimaryFacultyName { get; set => Set(ref field, value); }

    /// <summary>
    /// Required on a string also rejects empty and whitespace-only text by default, so SectionCode
    /// must contain visible characters.
    /// </summary>
    [Required]
    public string? SectionCode { get; set => Set(ref field, value); }

    public List<int> SharedCampusIds { get; set => Set(ref field, value); } = new();

    public ICollection<TermCourseSectionSpecificMeetingTimeModel> SpecificMeetingTimes { get; set => Set(ref field, value); } = new List<TermCourseSectionSpecificMeetingTimeModel>();

    public DateTime StartDate { get; set => Set(ref field, value); }

    public int StudentCount { get; set => Set(ref field, value); }

    public int TermId { get; set => Set(ref field, value); }

    public int TermCourseSectionStatusId { get; set => Set(ref field, value); }

    public string? Name { get; set => Set(ref field, value); }

    public string? TermName { get; set => Set(ref field, value); }

    public List<TransactionTypeModel> TransactionTypes { get; set => Set(ref field, value); } = new();

    /// <summary>
    /// Changing a list in place, such as adding a faculty member, bypasses Set, which only sees a
    /// whole list being replaced.
    /// </summary>
    public List<TermCourseSectionFacultyModel> FacultyMembers { get; set => Set(ref field, value); } = new();

    public List<TermCourseSectionGradeScaleModel> GradeScales { get; set => Set(ref field, value); } = new();

    public ICollection<TermCourseSectionMeetingTimeModel> MeetingTimes { get; set => Set(ref field, value); } = new List<TermCourseSectionMeetingTimeModel>();

    public List<TermCourseSectionSharedCampusModel> SharedCampuses { get; set => Set(ref field, value); } = new();

    public List<TermCourseSectionBookModel> TermCourseSectionBooks { get; set => Set(ref field, value); } = new();

    public string? Status { get; set => Set(ref field, value); }
}
