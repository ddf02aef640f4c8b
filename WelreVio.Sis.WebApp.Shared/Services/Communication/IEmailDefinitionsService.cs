using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// Email definitions and the lookup lists needed to edit them.
    /// </summary>
    public interface IEmailDefinitionsService : ICrudService<EmailDefinitionListModel, EmailDefinitionEditModel>
    {
        Task<List<EmailTypeModel>> GetEmailTypesAsync();

        Task<List<MergeFieldModel>> GetMergeFieldsAsync();

        Task<List<UploadFileModel>> GetAttachmentsAsync(int emailDefinitionId);
    }
}
