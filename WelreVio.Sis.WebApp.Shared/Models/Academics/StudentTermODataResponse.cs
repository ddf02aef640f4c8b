namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>OData envelope of the student query that expands the student's terms.</summary>
public class StudentTermODataResponse
{
    public StudentTermQueryModel[] value { get; set; } = Array.Empty<StudentTermQueryModel>();
}
