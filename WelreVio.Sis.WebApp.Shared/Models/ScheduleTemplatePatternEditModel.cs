namespace WelreVio.Sis.WebApp.Shared.Models;

public class ScheduleTemplatePatternEditModel
{
    public int? FrequencyInWeeks { get; set; }

    public int? FrequencyType { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public bool OnFriday { get; set; }

    public bool OnMonday { get; set; }

    public bool OnSaturday { get; set; }

    public bool OnSunday { get; set; }

    public bool OnThursday { get; set; }

    public bool OnTuesday { get; set; }

    public bool OnWednesday { get; set; }

    public int PatternType { get; set; }

    public DateTime? EndTime { get; set; }

    public DateTime? StartTime { get; set; }
}
