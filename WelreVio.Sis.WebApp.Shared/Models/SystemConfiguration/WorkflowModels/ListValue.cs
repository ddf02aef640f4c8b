namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One choice of a list property: the stored key and the text shown.
/// </summary>
public class ListValue
{
    public string Key { get; set; } = string.Empty;

    public string Value { get; set; } = string.Empty;
}
