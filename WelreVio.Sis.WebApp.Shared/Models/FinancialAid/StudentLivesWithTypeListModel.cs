/*
 * Id and optional display Name for listing student-lives-with types.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class StudentLivesWithTypeListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
