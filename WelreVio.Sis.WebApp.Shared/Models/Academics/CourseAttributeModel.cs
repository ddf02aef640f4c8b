/*
 * Link pair joining one course id to one attribute id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CourseAttributeModel
{
    public int CourseId { get; set; }

    public int AttributeId { get; set; }
}
