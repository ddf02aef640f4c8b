namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The addresses of a record, one per address type, as edited together and saved as
/// <c>{ Values = [...] }</c>.
/// </summary>
public class EntityAddressesModel
{
    public List<EntityAddressModel> Values { get; set; } = new();

    /// <summary>
    /// Adds one address; an address of the same type already in Values is replaced, so loading
    /// the same record again does not list a type twice.
    /// </summary>
    public void AddNewAddress(int id, int addressTypeId, string? addressTypeName, int? countryId, string? countryName,
        string? address, string? address2, string? city, string? state, string? zip)
    {
        Values.RemoveAll(v => v.AddressTypeId == addressTypeId);
        Values.Add(new EntityAddressModel
        {
            Id = id,
            AddressTypeId = addressTypeId,
            AddressTypeName = addressTypeName,
            CountryId = countryId ?? 0,
            CountryName = countryName,
            Address = address,
            Address2 = address2,
            City = city,
            State = state,
            Zip = zip
        });
    }
}
