namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A discount a sponsor grants; ViewModelId tells rows apart on screen.
/// </summary>
public class SponsorDiscountEditModel
{
    public int Id { get; set; }

    public int ViewModelId { get; set; }

    public string? Name { get; set; }

    public decimal DiscountAmount { get; set; }

    public int DiscountTypeId { get; set; }
}
