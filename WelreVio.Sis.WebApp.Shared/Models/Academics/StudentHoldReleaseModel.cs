/*
 * Requests releasing a student's hold, by hold id and reason, on a given date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentHoldReleaseModel
{
    public DateTime DateReleased { get; set; }

    public int HoldReasonId { get; set; }

    public int Id { get; set; }

    public int StudentId { get; set; }
}
