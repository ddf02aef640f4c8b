/*
 * A student's Id with the academic years to edit; the list starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class StudentEditModel
{
    public int Id { get; set; }

    public List<StudentAcademicYearEditModel> StudentAcademicYears { get; set; } = new();
}
