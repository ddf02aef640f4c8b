/*
 * Announcement CRUD service whose behaviour comes entirely from CrudServiceBase, typed with the
 * list and detail models; the constructor only passes the factory on.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class AnnouncementsService : CrudServiceBase<AnnouncementListModel, AnnouncementModel>, IAnnouncementsService
    {
        #region Constructors

        public AnnouncementsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }

        #endregion
    }
}
