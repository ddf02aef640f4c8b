/*
 * Declares the program application contract, built on the CRUD service, with a form also fetchable
 * by program id. Pages are keyed by application id and page id, and fields by application, page
 * and field id. This interface offers page add and update calls but only reads for fields.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// Program application forms with their pages and fields.
/// </summary>
public interface IProgramApplicationsService : ICrudService<ProgramApplicationListModel, ProgramApplicationEditModel>
{
    Task<ProgramApplicationEditModel> GetApplicationByProgramIdAsync(int programId);

    Task<ProgramApplicationPageEditModel> GetProgramApplicationPageAsync(int programApplicationId, int pageId);

    Task<List<ProgramApplicationPageListModel>> GetProgramApplicationPagesAsync(int programApplicationId);

    Task<ProgramApplicationFieldModel> GetProgramApplicationFieldAsync(int programApplicationId, int pageId, int fieldId);

    /// <summary>
    /// Returns every field on one page, so callers need both the application id and the page id.
    /// </summary>
    Task<List<ProgramApplicationFieldModel>> GetProgramApplicationFieldsAsync(int programApplicationId, int pageId);

    Task<HttpResponseMessage> AddProgramApplicationPagesAsync(int programApplicationId, ProgramApplicationPageEditModel model);

    Task<HttpResponseMessage> UpdateProgramApplicationPagesAsync(int programApplicationId, int pageId, ProgramApplicationPageEditModel model);

    /// <summary>
    /// Takes no id, so it returns the same reference items whichever program application is being
    /// edited.
    /// </summary>
    Task<List<ReferenceItemModel>> GetPropertyNames();
}
