/*
 * Wraps a batch of registrations in one list, which starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class BatchStudentRegistrationModel
{
    public List<StudentRegistrationModel> Data { get; set; } = new();
}
