using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// CRUD calls for employer jobs, plus a job's types and the open positions.
/// </summary>
public interface IEmployerJobsService : ICrudService<EmployerJobListModel, EmployerJobEditModel>
{
    Task<List<ReferenceItemModel>> GetJobTypesAsync(int id);

    Task<List<EmployerJobListModel>> GetOpenPositionsAsync();
}
