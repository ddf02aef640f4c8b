/*
 * A named, activatable clearing house configuration choosing an address type and an optional
 * identification type, with value mappings in a list that starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

public class ClearingHouseConfigurationModel
{
    public int AddressTypeId { get; set; }

    public int Id { get; set; }

    public int? IdentificationTypeId { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public List<ClearingHouseConfigurationValueMappingModelList> ClearingHouseConfigurationValueMappings { get; set; } = new();
}
