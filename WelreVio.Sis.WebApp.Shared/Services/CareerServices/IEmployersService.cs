using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// CRUD calls for employers, plus an employer's staff.
/// </summary>
public interface IEmployersService : ICrudService<EmployerListModel, EmployerEditModel>
{
    Task<List<EmployerStaffModel>> GetStaffAsync(int employerId);
}
