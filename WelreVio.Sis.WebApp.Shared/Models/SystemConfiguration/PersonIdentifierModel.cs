namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One identifier of a person (one per identification type, e.g. SSN), as listed and saved
/// under People/{personId}/Identifiers. DisplayValue is what the form shows: the value, or a mask.
/// </summary>
public class PersonIdentifierModel
{
    public int Id { get; set; }

    public int IdentificationTypeId { get; set; }

    public string IdentificationTypeCode { get; set; } = "";

    public string IdentificationTypeName { get; set; } = "";

    public string? IdentificationValue { get; set; }

    public string? DisplayValue { get; set; }
}
