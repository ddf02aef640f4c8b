namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One program application form and the programs it serves.
/// </summary>
public class ProgramApplicationListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool ApplicationFeeRequired { get; set; }

    public decimal? ApplicationFeeAmount { get; set; }

    public List<ReferenceItemModel> Programs { get; set; } = [];
}
