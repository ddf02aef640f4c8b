/*
 * Chooses, one flag at a time, what a term copy includes: active, pending and cancelled items, and
 * assignments, books and materials, faculty, meeting times and specific meeting times.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCopyModel
{
    public bool IncludeActive { get; set; }

    public bool IncludeAssignments { get; set; }

    public bool IncludeBooksAndMaterials { get; set; }

    public bool IncludeCancelled { get; set; }

    public bool IncludeFaculty { get; set; }

    public bool IncludeMeetingTimes { get; set; }

    public bool IncludePending { get; set; }

    public bool IncludeSpecificMeetingTimes { get; set; }
}
