/*
 * Carries a student's terms as a list that starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentTermQueryModel
{
    public int Id { get; set; }

    public List<StudentTermModel> StudentTerms { get; set; } = new List<StudentTermModel>();
}
