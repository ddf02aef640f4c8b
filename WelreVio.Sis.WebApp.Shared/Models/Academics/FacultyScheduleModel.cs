/*
 * Holds one schedule slot for a faculty id: start and end times plus a flag for each weekday, so a
 * single slot can cover several days.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FacultyScheduleModel
{
    public DateTime EndTime { get; set; }

    public int FacultyId { get; set; }

    public int Id { get; set; }

    public bool OnFriday { get; set; }

    public bool OnMonday { get; set; }

    public bool OnSaturday { get; set; }

    public bool OnSunday { get; set; }

    public bool OnThursday { get; set; }

    public bool OnTuesday { get; set; }

    public bool OnWednesday { get; set; }

    public string? ScheduleTime { get; set; }

    public DateTime StartTime { get; set; }
}
