/*
 * Carries one user id that a student group is shared with.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupSharedUserListModel
{
    public int UserId { get; set; }
}
