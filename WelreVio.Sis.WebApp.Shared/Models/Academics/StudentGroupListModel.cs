/*
 * Describes a student group for listing: its type as both an enum value and text, its member
 * count, its owner and creator, and flags for hold, snapshot and active groups.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupListModel
{
    public string? Name { get; set; }

    public string? DisplayName { get; set; }

    public DateTime? SnapshotDateTime { get; set; }

    public StudentGroupType StudentGroupType { get; set; }

    public string? StudentGroupTypeText { get; set; }

    public int GroupMembersCount { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public bool IsHoldGroup { get; set; }

    public bool IsSnapshot { get; set; }

    public int OwnedByPersonId { get; set; }

    public int CreatorUserId { get; set; }

    public string? OwnerName { get; set; }
}
