/*
 * Declares no members; StudentInformationReleaseModel lists types as int Ids instead.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Student;

public class StudentInformationReleaseTypeModel
{
}
