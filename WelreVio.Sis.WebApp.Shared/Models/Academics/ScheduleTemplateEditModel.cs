namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class ScheduleTemplateEditModel
{
    public int Id { get; set; }

    public List<ScheduleTemplatePatternEditModel> ScheduleTemplatePatterns { get; set; } = new();
}
