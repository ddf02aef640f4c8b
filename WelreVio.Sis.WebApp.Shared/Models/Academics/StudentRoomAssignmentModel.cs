/*
 * Describes a student's room assignment: building, room id, name and number, meal plan, optional
 * move-in and move-out dates, and the student's person and student ids.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentRoomAssignmentModel
{
    public string? BuildingName { get; set; }

    public string? FullName { get; set; }

    public int MealPlanId { get; set; }

    public string? MealPlanName { get; set; }

    public DateTime? MoveInDate { get; set; }

    public DateTime? MoveOutDate { get; set; }

    public int PersonId { get; set; }

    public int RoomAssignmentId { get; set; }

    public int RoomId { get; set; }

    public string? RoomName { get; set; }

    public string? RoomNumber { get; set; }

    public int StudentId { get; set; }
}
