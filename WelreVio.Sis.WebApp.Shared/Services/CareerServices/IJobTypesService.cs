using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// CRUD calls for job types; list and edit share one model.
/// </summary>
public interface IJobTypesService : ICrudService<JobTypeModel, JobTypeModel>
{
    Task<List<JobTypeModel>> GetListAsync(int? includeId = null);
}
