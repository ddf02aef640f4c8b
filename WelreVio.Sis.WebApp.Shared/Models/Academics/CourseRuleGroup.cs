/*
 * Prerequisite group identified by GroupNumber, with an optional Id and a deleted flag alongside
 * its rules.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// A group of prerequisite rules of a course.
/// </summary>
public class CourseRuleGroup
{
    public CourseRuleGroup()
    {
    }

    /// <summary>
    /// For example, new CourseRuleGroup(2) gives group 2 with Id null and IsDeleted false.
    /// </summary>
    public CourseRuleGroup(int groupNumber, int? id = null, bool isDeleted = false)
    {
        GroupNumber = groupNumber;
        Id = id;
        IsDeleted = isDeleted;
    }

    public int? Id { get; set; }

    public int GroupNumber { get; set; }

    public bool IsDeleted { get; set; }

    public List<CourseRule> CoursePrerequisiteItems { get; set; } = new();
}
