/*
 * Holds one address of a person, with type and country each as id and name. CountryId is nullable,
 * but AddressTypeId and PersonId are plain ints that read 0 when unset.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One address of a person, as listed under People/{personId}/Addresses.
/// </summary>
public class PersonAddressModel
{
    public int Id { get; set; }
    public int AddressTypeId { get; set; }
    public string? AddressTypeName { get; set; }
    public int PersonId { get; set; }
    public int? CountryId { get; set; }
    public string? CountryName { get; set; }
    public string? Address { get; set; }
    public string? Address2 { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? Zip { get; set; }
}
