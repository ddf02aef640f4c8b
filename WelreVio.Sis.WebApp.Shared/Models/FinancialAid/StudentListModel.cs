/*
 * Lists a student by Id only; it carries no other field.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class StudentListModel
{
    public int Id { get; set; }
}
