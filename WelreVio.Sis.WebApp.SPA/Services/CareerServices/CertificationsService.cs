/*
 * Extends the certification CRUD service with one query that fetches a single student's
 * certifications through the base class's HttpClient and ControllerName.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.CareerServices
{
    public class CertificationsService : CrudServiceBase<CertificationListModel, CertificationEditModel>, ICertificationsService
    {
        public CertificationsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }

        public async Task<List<CertificationListModel>> GetListByStudentIdAsync(int studentId)
        {
            // For studentId 7 the request is {ControllerName}/Student/7, read as an array of list
            // models.
            var list = await HttpClient.GetFromJsonAsync<CertificationListModel[]>($"{ControllerName}/Student/{studentId}");

            // A JSON null body becomes an empty list, so callers can iterate without a null check;
            // a non-success status still throws from GetFromJsonAsync.
            if (list == null)
            {
                return new List<CertificationListModel>();
            }

            return list.ToList();
        }
    }
}
