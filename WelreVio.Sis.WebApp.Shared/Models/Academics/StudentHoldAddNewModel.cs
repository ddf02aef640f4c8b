/*
 * Requests placing a student on hold for a reason from a given date.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentHoldAddNewModel
{
    public DateTime DatePlacedOnHold { get; set; }

    public int HoldReasonId { get; set; }

    public int StudentId { get; set; }
}
