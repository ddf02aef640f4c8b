/*
 * Requests undoing one status history entry for a student.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentUndoStatusModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }
}
