/*
 * Holds one student in an evaluation, with an optional notification id and that notification's
 * name.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SapEvaluationStudentEditModel
{
    public string? NotificationName { get; set; }

    public int StudentId { get; set; }

    public string? StudentName { get; set; }

    public int? NotificationId { get; set; }
}
