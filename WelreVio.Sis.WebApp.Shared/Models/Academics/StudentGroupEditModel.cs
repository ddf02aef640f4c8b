/*
 * Carries a student group being saved: its visibility type, its flags, the roles and users it is
 * shared with, and its members, given either as student ids or as a student query.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupEditModel
{
    public StudentGroupType StudentGroupType { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public bool IsAppend { get; set; }

    public bool IsHoldGroup { get; set; }

    public bool IsSnapshot { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// SelectedRoles, SelectedUsers and StudentIds start as empty lists rather than null, so a new
    /// model can be filled in and serialised without null checks.
    /// </summary>
    public List<int> SelectedRoles { get; set; } = new();

    public List<int> SelectedUsers { get; set; } = new();

    public DateTimeOffset? SnapshotDateTime { get; set; }

    public List<int> StudentIds { get; set; } = new();

    public string? StudentQuery { get; set; }

    /// <summary>"N" saves a new group, "A" appends to an existing one, "R" replaces its members.</summary>
    public string? ReplaceOrAppendExistingGroup { get; set; }
}
