namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A page of a lead application form being added or edited.
/// </summary>
public class LeadApplicationPageEditModel
{
    public int Id { get; set; }

    public string? PageTitle { get; set; }

    public int PageSequence { get; set; }

    public int NumberOfColumns { get; set; }

    public List<LeadApplicationFieldModel> LeadApplicationFields { get; set; } = [];

    public string? MenuText { get; set; }
}
