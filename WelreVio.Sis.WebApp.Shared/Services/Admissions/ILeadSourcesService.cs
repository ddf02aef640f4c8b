using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for lead sources.
/// </summary>
public interface ILeadSourcesService : ICrudService<LeadSourceListModel, LeadSourceEditModel>
{
}
