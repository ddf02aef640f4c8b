/*
 * Carries one role id that a student group is shared with.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupSharedRoleListModel
{
    public int RoleId { get; set; }
}
