using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService
{
    /// <summary>
    /// Value lists for workflow attributes.
    /// </summary>
    public interface IEnumTypesService
    {
        Task<List<GenericTypeModel>> GetEnumValues(string entityAttribute);
    }
}
