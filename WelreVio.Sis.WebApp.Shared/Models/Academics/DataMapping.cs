namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Id values of the API's lookup tables that the client compares against.
/// </summary>
public static class DataMapping
{
    /// <summary>
    /// Where a student's course came from; 1 is a course required by the student's program.
    /// </summary>
    public enum StudentCourseOriginType
    {
        Program = 1
    }
}
