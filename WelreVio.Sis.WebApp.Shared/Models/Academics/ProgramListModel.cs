namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Holds one program row for lists: name, code, display and program names, Cip,
/// NcesProgramCodeCode, GlMapCode, hour totals, active flag and an optional NewLeafId Guid.
/// </summary>
public class ProgramListModel
{
    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? DisplayName { get; set; }

    public string? Cip { get; set; }

    public int Id { get; set; }

    public Guid? NewLeafId { get; set; }

    public string? ProgramName { get; set; }

    public string? GlMapCode { get; set; }

    public bool IsActive { get; set; }

    public decimal? TotalClockHours { get; set; }

    public decimal? TotalCreditHours { get; set; }

    public string? NcesProgramCodeCode { get; set; }
}
