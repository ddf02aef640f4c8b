namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A document a program requires.
/// </summary>
public class ProgramDocumentDefinitionModel
{
    public int Id { get; set; }

    public int DocumentDefinitionId { get; set; }

    public string? Scope { get; set; }
}
