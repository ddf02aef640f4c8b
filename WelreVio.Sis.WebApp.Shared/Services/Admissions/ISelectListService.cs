using WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// Option lists for the online application forms.
/// </summary>
public interface ISelectListService
{
    Task<List<SelectOptionModel>> GetCrudList(string entityCollectionName);

    Task<List<SelectOptionModel>> GetCampusesByProgramList(int programId);
}
