namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One discount of a sponsor.
/// </summary>
public class SponsorDiscountListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
