namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One address of a person, as listed under People/{personId}/Addresses.
/// </summary>
public class PersonAddressModel
{
    public int Id { get; set; }
    public int AddressTypeId { get; set; }
}
