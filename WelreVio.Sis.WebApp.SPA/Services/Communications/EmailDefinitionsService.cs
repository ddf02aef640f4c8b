/*
 * Email definition service over the CRUD base with three lookups: email types, merge fields and
 * the attachments of one definition. Each is a single GET under ControllerName whose JSON is
 * returned as is, so a null body comes back as null rather than as an empty list.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Communications
{
    public class EmailDefinitionsService : CrudServiceBase<EmailDefinitionListModel, EmailDefinitionEditModel>, IEmailDefinitionsService
    {
        public EmailDefinitionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }

        public async Task<List<EmailTypeModel>> GetEmailTypesAsync()
        {
            return await HttpClient.GetFromJsonAsync<List<EmailTypeModel>>(ControllerName + "/EmailTypes");
        }

        public async Task<List<MergeFieldModel>> GetMergeFieldsAsync()
        {
            return await HttpClient.GetFromJsonAsync<List<MergeFieldModel>>(ControllerName + "/MergeFields");
        }

        public async Task<List<UploadFileModel>> GetAttachmentsAsync(int emailDefinitionId)
        {
            // For definition 4 the request is {ControllerName}/4/Attachments, read as upload file
            // models.
            return await HttpClient.GetFromJsonAsync<List<UploadFileModel>>($"{ControllerName}/{emailDefinitionId}/Attachments");
        }
    }
}
