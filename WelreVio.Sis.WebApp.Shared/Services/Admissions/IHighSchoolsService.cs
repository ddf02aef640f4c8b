using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for high schools, plus institution-scoped and top-N lookups.
/// </summary>
public interface IHighSchoolsService : ICrudService<HighSchoolListModel, HighSchoolEditModel>
{
    Task<List<HighSchoolListModel>> GetHighSchoolListByInstitution(int instid);

    Task<List<HighSchoolListModel>> GetTopAsync(int amount);
}
