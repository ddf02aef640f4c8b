/*
 * Describes a designation recorded for a student in a term, optionally tied to a degree and a
 * conferral date, with a flag for whether it appears on the transcript.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentDesignationModel
{
    public int Id { get; set; }

    public DateTime? DateAdded { get; set; }

    public DateOnly? DateConferred { get; set; }

    public int? DegreeId { get; set; }

    public string? DegreeName { get; set; }

    public string? DesignationCode { get; set; }

    public int DesignationId { get; set; }

    public string? DesignationName { get; set; }

    public bool IncludeOnTranscript { get; set; }

    public int StudentId { get; set; }

    public int TermId { get; set; }

    public string? TermName { get; set; }

    public string? Comment { get; set; }
}
