/*
 * Carries a term GPA and cumulative GPA for one GPA type.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentTermGpaModel
{
    public int Id { get; set; }

    public decimal? Gpa { get; set; }

    public decimal? CumulativeGpa { get; set; }

    public GpaTypeListModel? GpaType { get; set; }
}
