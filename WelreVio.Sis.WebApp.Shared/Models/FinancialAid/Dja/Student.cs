/*
 * Gender is held both as an int and as GenderName text; nothing here keeps the two in step.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class Student
{
    public Guid Id { get; set; }

    public int Gender { get; set; }

    public string? GenderName { get; set; }

    public string? Address2 { get; set; }

    public string? Url { get; set; }
}
