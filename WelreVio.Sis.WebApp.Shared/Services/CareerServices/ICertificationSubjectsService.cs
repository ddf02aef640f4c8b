using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// CRUD calls for certification subjects.
/// </summary>
public interface ICertificationSubjectsService : ICrudService<CertificationSubjectListModel, CertificationSubjectEditModel>
{
}
