/*
 * Reads the institution and its settings and saves the settings as one whole list. Every result is
 * nullable, so callers must check for null.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IInstitutionsService
{
    Task<InstitutionModel?> GetInstitutionAsync();

    Task<List<SystemSettingModel>?> GetInstitutionSettingsAsync();

    Task<HttpResponseMessage?> SaveInstitutionSettingsAsync(List<SystemSettingModel> model);
}
