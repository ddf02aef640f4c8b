namespace WelreVio.Sis.WebApp.Shared.Models;

public class StudentQueryResponseModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? StudentIdentifier { get; set; }

    public int PersonId { get; set; }

    public string? CampusName { get; set; }

    public string? StatusName { get; set; }

    public string? ProgramName { get; set; }

    public bool HasPendingRequests { get; set; }

    public int InstitutionId { get; set; }

    public int StatusTypeId { get; set; }

    public bool IsInternationalStudent { get; set; }
}
