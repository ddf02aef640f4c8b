namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionFacultyModel
{
    public int FacultyId { get; set; }

    public string? FacultyName { get; set; }

    public int FacultyTypeId { get; set; }

    public int Id { get; set; }

    public bool IsPrimaryFaculty { get; set; }
}
