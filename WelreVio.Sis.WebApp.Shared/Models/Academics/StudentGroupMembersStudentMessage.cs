namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>One student to add to a student group.</summary>
public class StudentGroupMembersStudentMessage
{
    public int StudentId { get; set; }
}
