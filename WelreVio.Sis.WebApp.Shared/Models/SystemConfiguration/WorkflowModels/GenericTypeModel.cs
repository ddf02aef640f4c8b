namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// An id and a name of a type or value.
/// </summary>
public class GenericTypeModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
