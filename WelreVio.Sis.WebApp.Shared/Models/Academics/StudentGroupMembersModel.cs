namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupMembersModel
{
    public bool AddStudents { get; set; }

    public int Id { get; set; }
}
