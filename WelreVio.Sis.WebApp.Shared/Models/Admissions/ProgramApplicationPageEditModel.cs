namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A page of a program application form being added or edited.
/// </summary>
public class ProgramApplicationPageEditModel
{
    public int Id { get; set; }

    public string? PageTitle { get; set; }

    public int PageSequence { get; set; }

    public List<ProgramApplicationFieldModel> ProgramApplicationFields { get; set; } = [];

    public string? MenuText { get; set; }

    public int NumberOfColumns { get; set; }
}
