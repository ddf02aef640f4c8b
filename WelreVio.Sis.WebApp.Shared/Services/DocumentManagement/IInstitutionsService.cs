/*
 * Works on one institution, so GetAsync takes no id. The extension list is read and saved as a
 * whole list of ExtensionModel, and saves return the raw HttpResponseMessage.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// The institution's document settings and allowed document extensions.
    /// </summary>
    public interface IInstitutionsService
    {
        Task<InstitutionModel> GetAsync();

        Task<HttpResponseMessage> SaveAsync(InstitutionModel model);

        Task<List<ExtensionModel>> GetExtensionListAsync();

        Task<HttpResponseMessage> SaveExtensionsAsync(List<ExtensionModel> model);
    }
}
