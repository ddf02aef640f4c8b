/*
 * Campus CRUD service built on CrudServiceBase that adjusts two reads: id 0 returns null without
 * calling the base, and list entries get a combined display label.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class CampusesService : CrudServiceBase<CampusListModel, CampusModel>, ICampusesService
    {
        #region Constructors

        public CampusesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }

        #endregion

        #region Overridden CRUD Methods

        public override async Task<CampusModel?> GetAsync(int id)
        {
            // Short-circuits before base.GetAsync, so no request is sent for id 0.
            if (id == 0)
            {
                return null;
            }
            return await base.GetAsync(id);
        }

        public override async Task<List<CampusListModel>> GetListAsync(bool activeOnly, int? id = null)
        {
            var list = await base.GetListAsync(activeOnly, id);
            foreach (var e in list)
            {
                // Example: Name "North" and Code "N1" give "North [N1]"; set after the base fetch,
                // so every list caller sees it.
                e.DisplayName = $"{e.Name} [{e.Code}]";
            }
            return list;
        }

        #endregion
    }
}
