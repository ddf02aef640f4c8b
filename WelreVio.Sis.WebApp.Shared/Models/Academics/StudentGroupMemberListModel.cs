/*
 * Describes one member of a student group as a list row, pairing campus, catalog, program and
 * status ids with their names, alongside the student's identifier, name and person id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentGroupMemberListModel
{
    public int CampusId { get; set; }

    public string? CampusName { get; set; }

    public int CatalogId { get; set; }

    public string? CatalogName { get; set; }

    public int ProgramId { get; set; }

    public string? ProgramName { get; set; }

    public int StatusId { get; set; }

    public string? StatusName { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentName { get; set; }

    public int PersonId { get; set; }
}
