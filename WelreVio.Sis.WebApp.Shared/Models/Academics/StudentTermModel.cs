/*
 * Describes one term of a student's record: the term and its count, term and cumulative GPAs
 * overall and per GPA type, credits taking, attempted and complete, attendance percent and
 * academic standing.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentTermModel
{
    public int Id { get; set; }

    public int TermCount { get; set; }

    public TermListModel? Term { get; set; }

    public List<StudentTermGpaModel> StudentTermGpas { get; set; } = new List<StudentTermGpaModel>();

    public decimal? Gpa { get; set; }

    public decimal? CumulativeGpa { get; set; }

    public decimal CreditsTaking { get; set; }

    public decimal CreditsAttempted { get; set; }

    public decimal CreditsComplete { get; set; }

    public decimal? PercentAttended { get; set; }

    public AcademicStandingStatusModel? AcademicStandingStatus { get; set; }
}
