using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// The institution's communication options, read and saved as one record.
    /// </summary>
    public interface IInstitutionsService
    {
        Task<CommunicationOptionsModel> GetInstitutionAsync();

        Task<HttpResponseMessage> UpdateInstitutionAsync(CommunicationOptionsModel item);
    }
}
