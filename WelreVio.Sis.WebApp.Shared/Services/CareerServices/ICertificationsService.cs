using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// CRUD calls for certifications, plus the certifications of one student.
/// </summary>
public interface ICertificationsService : ICrudService<CertificationListModel, CertificationEditModel>
{
    Task<List<CertificationListModel>> GetListByStudentIdAsync(int studentId);
}
