/*
 * Carries the user ids a student group is shared with, starting empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupSharedUserEditModel
{
    public int Id { get; set; }

    public List<int> UsersId { get; set; } = new();
}
