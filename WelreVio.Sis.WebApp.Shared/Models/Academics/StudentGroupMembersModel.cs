/*
 * Carries students to add to the group with the given Id; AddStudents starts empty, not null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupMembersModel
{
    public List<StudentGroupMembersStudentMessage> AddStudents { get; set; } = new();

    public string? ReplaceOrAppendExistingGroup { get; set; }

    public int Id { get; set; }
}
