/*
 * Declares the lead application contract, built on the CRUD service, with a form also fetchable by
 * institution id. Pages are keyed by application id and page id, and fields by application, page
 * and field id. This interface offers page add and update calls but only reads for fields.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// Lead application forms with their pages and fields.
/// </summary>
public interface ILeadApplicationsService : ICrudService<LeadApplicationListModel, LeadApplicationEditModel>
{
    Task<LeadApplicationEditModel> GetApplicationByInstitutionIdAsync(int institutionId);

    Task<LeadApplicationPageEditModel> GetLeadApplicationPageAsync(int leadApplicationId, int pageId);

    Task<List<LeadApplicationPageListModel>> GetLeadApplicationPagesAsync(int leadApplicationId);

    Task<LeadApplicationFieldModel> GetLeadApplicationFieldAsync(int leadApplicationId, int pageId, int fieldId);

    /// <summary>
    /// Returns every field on one page, so callers need both the application id and the page id.
    /// </summary>
    Task<List<LeadApplicationFieldModel>> GetLeadApplicationFieldsAsync(int leadApplicationId, int pageId);

    Task<HttpResponseMessage> AddLeadApplicationPagesAsync(int leadApplicationId, LeadApplicationPageEditModel model);

    Task<HttpResponseMessage> UpdateLeadApplicationPagesAsync(int leadApplicationId, int pageId, LeadApplicationPageEditModel model);

    /// <summary>
    /// Takes no id, so it returns the same reference items whichever application is being edited.
    /// </summary>
    Task<List<ReferenceItemModel>> GetPropertyNames();
}
