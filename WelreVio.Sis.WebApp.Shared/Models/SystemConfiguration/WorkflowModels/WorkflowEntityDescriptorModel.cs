namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One entity a workflow can run on.
/// </summary>
public class WorkflowEntityDescriptorModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? NameDisplay { get; set; }

    public string? ModuleNameDisplay { get; set; }

    public string? Code { get; set; }

    public string? TableName { get; set; }

    public string? TableSchema { get; set; }
}
