namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>One of a student's GPAs, by GPA type name.</summary>
public class StudentGpaModel
{
    public string? GpaName { get; set; }

    public decimal Gpa { get; set; }
}
