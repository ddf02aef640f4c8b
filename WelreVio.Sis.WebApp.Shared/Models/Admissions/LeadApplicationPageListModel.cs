namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One page of a lead application form.
/// </summary>
public class LeadApplicationPageListModel
{
    public int Id { get; set; }

    public string? PageTitle { get; set; }

    public int PageSequence { get; set; }

    public string? MenuText { get; set; }

    public int NumberOfColumns { get; set; }
}
