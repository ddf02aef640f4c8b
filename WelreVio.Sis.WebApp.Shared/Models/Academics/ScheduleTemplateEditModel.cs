/*
 * Holds a schedule template for editing; its pattern list starts empty rather than null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class ScheduleTemplateEditModel
{
    public int Id { get; set; }

    public List<ScheduleTemplatePatternEditModel> ScheduleTemplatePatterns { get; set; } = new();

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }
}
