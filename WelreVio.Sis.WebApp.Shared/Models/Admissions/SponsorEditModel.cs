/*
 * Holds a sponsor's type, address, contact details, web site and domain, plus self-registration
 * and active flags. Its contacts, discounts and catalogs are in lists that start empty, so callers
 * can add items without a null check.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A sponsor with its contacts, discounts and catalogs.
/// </summary>
public class SponsorEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int SponsorTypeId { get; set; }

    public string? Address { get; set; }

    public string? Address2 { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Zip { get; set; }

    public string? EmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public string? WebSiteUrl { get; set; }

    public string? DomainName { get; set; }

    /// <summary>
    /// AllowSelfRegistration and IsActive both default to false on a new instance.
    /// </summary>
    public bool AllowSelfRegistration { get; set; }

    public bool IsActive { get; set; }

    public List<SponsorContactEditModel> SponsorContacts { get; set; } = [];

    public List<SponsorDiscountEditModel> SponsorDiscounts { get; set; } = [];

    public List<SponsorCatalogEditModel> SponsorCatalogs { get; set; } = [];
}
