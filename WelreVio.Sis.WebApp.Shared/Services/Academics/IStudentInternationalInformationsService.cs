/*
 * Declares the contract for a student's international information and dependents, keyed by student
 * id, with dependent calls also taking a dependent id. Writing the information goes through one
 * call, PostOrPutAsync, rather than separate create and update calls.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IStudentInternationalInformationsService
{
    Task<StudentInternationalInformationModel?> GetByStudentIdAsync(int id);

    Task<HttpResponseMessage> PostOrPutAsync(int id, StudentInternationalInformationModel model);

    Task<HttpResponseMessage> PostDependentAsync(int id, StudentDependentModel model);

    Task<HttpResponseMessage> PutDependentAsync(int id, int dependentId, StudentDependentModel model);

    Task<HttpResponseMessage> DeleteDependentAsync(int id, int dependentId);

    Task<StudentDependentModel?> GetStudentDependentByIdAsync(int id, int studentDependentId);
}
