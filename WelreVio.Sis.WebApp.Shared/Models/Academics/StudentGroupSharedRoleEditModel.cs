/*
 * Carries the role ids a student group is shared with, starting empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupSharedRoleEditModel
{
    public int Id { get; set; }

    public List<int> RolesId { get; set; } = new();
}
