/*
 * A release of a student's information to a named person with a relationship type; release types
 * are held as int Ids.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Student;

public class StudentInformationReleaseModel
{
    public int Id { get; set; }

    public int StudentId { get; set; }

    public string? GrantedToName { get; set; }

    public int RelationshipTypeId { get; set; }

    public List<int> StudentInformationReleaseTypes { get; set; } = new List<int>();
}
