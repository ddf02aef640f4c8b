/*
 * Client service for statuses and status types, built on CrudServiceBase with StatusModel for both
 * list and detail. List results get a display name composed on the client. The other calls read
 * fixed sub-routes under the base ControllerName. For each status type, the allowed next types and
 * the excluded institutions are read separately but written back together through
 * UpdateStatusType.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    public class StatusesService :
        CrudServiceBase<StatusModel, StatusModel>,
        IStatusesService
    {
        public StatusesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }

        /// <summary>
        /// Takes the base list and fills DisplayName as Name followed by Code in brackets, e.g.
        /// Name "Active" and Code "A" give "Active [A]".
        /// </summary>
        public override async Task<List<StatusModel>> GetListAsync(bool activeOnly, int? id = null)
        {
            var list = await base.GetListAsync(activeOnly, id);

            //LOOP THROUGH LIST MODEL AND SET THE COLUMN DISPLAYNAME
            foreach (var item in list)
            {
                item.DisplayName = item.Name + " [" + item.Code + "]";
            }
            return list;
        }

        public async Task<List<StatusModel>> GetTransferStatusListAsync()
        {
            return await HttpClient.GetFromJsonAsync<List<StatusModel>>(ControllerName + "/TransferStatuses");
        }
        public async Task<List<StatusModel>> GetNewEnrollmentStatusListAsync()
        {
            return await HttpClient.GetFromJsonAsync<List<StatusModel>>(ControllerName + "/NewEnrollmentStatuses");
        }
        public async Task<List<StatusTypeModel>> GetStatusTypeListAsync(bool organizationLevel = false)
        {
            // bool.ToString gives "True" or "False", so the value is lowered to send "true" or
            // "false" in the query.
            return await HttpClient.GetFromJsonAsync<List<StatusTypeModel>>(ControllerName + "/StatusTypes?organizationLevel=" + organizationLevel.ToString().ToLower());
        }
        public async Task<List<int>> GetNextStatusTypeListAsync(int statusTypeId)
        {
            return await HttpClient.GetFromJsonAsync<List<int>>($"{ControllerName}/StatusTypes/{statusTypeId}/ValidNext");
        }
        public async Task<List<int>> GetStatusTypeExcludedInstitutionsListAsync(int statusTypeId)
        {
            return await HttpClient.GetFromJsonAsync<List<int>>($"{ControllerName}/StatusTypes/{statusTypeId}/ExcludedInstitutionIds");
        }
        public async Task<bool> UpdateStatusType(int statusTypeId, bool isCustomized, List<int> validNextStatusTypeIds, List<int> excludedInstitutionIds)
        {
            // Sends the flag and both id lists in one body. The caller only learns whether the
            // status code was a success, not the response content.
            var result = await HttpClient.PostAsJsonAsync($"{ControllerName}/StatusTypes/{statusTypeId}", new { statusTypeId, isCustomized, validNextStatusTypeIds, excludedInstitutionIds });
            return result.IsSuccessStatusCode;
        }
    }
}
