using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for leads, plus student matching, lead-to-student linking and batch lookup.
/// </summary>
public interface ILeadsService : ICrudService<LeadListModel, LeadEditModel>
{
    Task<List<StudentMatchModel>> FindStudentMatches(int leadId);

    Task<HttpResponseMessage> SaveLink(LinkLeadModel data);

    Task<List<PersonListModel>> GetListByIdAsync(List<int> leadIds);
}
