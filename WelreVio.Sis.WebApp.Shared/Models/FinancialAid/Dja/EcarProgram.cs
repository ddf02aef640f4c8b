/*
 * A program keyed by Guid, with its name and Cip code.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

public class EcarProgram
{
    public Guid Id { get; set; }

    public string? ProgramName { get; set; }

    public string? Cip { get; set; }
}
