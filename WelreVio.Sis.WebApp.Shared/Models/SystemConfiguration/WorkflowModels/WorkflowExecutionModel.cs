namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

/// <summary>
/// One run of a workflow for a student.
/// </summary>
public class WorkflowExecutionModel
{
    public int Id { get; set; }

    public int? StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentFirstName { get; set; }

    public string? StudentLastName { get; set; }

    public string? ActionName { get; set; }

    public int Status { get; set; }

    public DateTime? DateAdded { get; set; }
}
