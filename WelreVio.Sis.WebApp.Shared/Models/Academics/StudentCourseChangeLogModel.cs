namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>One status change of a student's course, as the course list's detail rows show it.</summary>
public class StudentCourseChangeLogModel
{
    public DateTime? DateAdded { get; set; }

    public string? PreviousStatus { get; set; }

    public string? Status { get; set; }

    public string? PersonName { get; set; }

    public string? Comment { get; set; }

    public string? StatusReasonName { get; set; }
}
