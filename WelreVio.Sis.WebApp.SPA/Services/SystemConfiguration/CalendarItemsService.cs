/*
 * Calendar item CRUD service whose behaviour comes entirely from CrudServiceBase, typed with the
 * list and detail models; the constructor only passes the factory on.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class CalendarItemsService : CrudServiceBase<CalendarItemListModel, CalendarItemModel>, ICalendarItemsService
    {
        #region Constructors

        public CalendarItemsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }
        #endregion
    }
}
