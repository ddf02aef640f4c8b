namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One address of a record (a person, an institution ...) of one address type, as edited in the
/// address editor and saved in a list of addresses.
/// </summary>
public class EntityAddressModel
{
    public int Id { get; set; }

    public int AddressTypeId { get; set; }

    public string? AddressTypeName { get; set; }

    public int CountryId { get; set; }

    public string? CountryName { get; set; }

    public string? Address { get; set; }

    public string? Address2 { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Zip { get; set; }
}
