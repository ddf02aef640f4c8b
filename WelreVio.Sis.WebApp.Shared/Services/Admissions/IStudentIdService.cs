using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// Saves the institution's student ID format.
/// </summary>
public interface IStudentIdService
{
    Task<HttpResponseMessage> SaveStudentIdConfigAsync(InstitutionModel model);
}
