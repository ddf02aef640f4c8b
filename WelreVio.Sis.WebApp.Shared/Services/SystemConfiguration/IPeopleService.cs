/*
 * People are read as list rows by a list of ids, by a search request or as the first amount of a
 * person type, and one person is read and updated through PersonEditModel. Only the search takes a
 * cancellation token.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    public interface IPeopleService
    {
        Task<List<PersonListModel>?> GetListByIdAsync(List<int> personIds);

        Task<PersonEditModel?> GetByIdAsync(int id);

        Task<HttpResponseMessage> UpdateAsync(int id, PersonEditModel model);

        Task<List<PersonListModel>?> SearchPeopleAsync(PersonSearchRequest request, bool studentsOnly, CancellationToken ct);

        Task<List<PersonListModel>?> GetTopPeopleAsync(PersonTypes personType, int amount);

        Task<HttpResponseMessage> SyncSchoolEmailAccountAsync(int personId, string email, string password);
    }
}
