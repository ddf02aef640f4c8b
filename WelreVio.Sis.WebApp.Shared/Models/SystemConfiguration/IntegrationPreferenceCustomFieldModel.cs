namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One field of an integration preference; user-defined fields are added by the user.
/// </summary>
public class IntegrationPreferenceCustomFieldModel
{
    public int Id { get; set; }

    public int FieldId { get; set; }

    public int IntegrationSectionId { get; set; }

    public int PreferenceId { get; set; }

    public string? FieldCode { get; set; }

    public string? FieldName { get; set; }

    public string? FieldValue { get; set; }

    public bool IsUserDefined { get; set; }
}
