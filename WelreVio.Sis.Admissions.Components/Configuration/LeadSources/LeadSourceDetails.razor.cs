/*
 * Backs a lead source edit form. On initialization it loads lead categories from the AdmissionsAPI
 * client and, for a nonzero id, the existing record from the lead sources service. SaveItem
 * updates or adds based on the entity's Id, then either shows a localized success notice and
 * navigates up one level, or shows the response body as an error. OnClear navigates up without
 * saving.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.Configuration.LeadSources
{
    public partial class LeadSourceDetails
    {

        /// <summary>
        /// Zero means a new lead source; any other value is loaded as an existing record.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }  = default!;

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }  = default!;

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }  = default!;

        [Inject]
        private ILeadSourcesService _leadSourceService { get; set; } = default!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Replaced during initialization; its Id later decides whether SaveItem updates or adds.
        /// </summary>
        private LeadSourceEditModel _entity { get; set; } = new LeadSourceEditModel();

        private List<ReferenceItemModel> _leadCategoryList { get; set; } = new List<ReferenceItemModel>();
        private int _detailId { get; set; }
       

        TelerikForm _form { get; set; } = new TelerikForm();

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {

            // Categories load for both new and existing records, before the id check.
            _leadCategoryList = await _httpClientFactory.CreateClient("AdmissionsAPI").GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/LeadCategories");

            if (id == 0)
            {
                _entity = new LeadSourceEditModel();
            }
            else
            {
                _entity = await _leadSourceService.GetAsync(id);
            }
        }

        private async Task SaveItem()
        {
            HttpResponseMessage? response;

            // An Id above zero means a stored record; zero or negative ids go to AddAsync.
            if (_entity.Id > 0)
            {
                response = await _leadSourceService.UpdateAsync(_entity);
            }
            else
            {
                response = await _leadSourceService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success; any other status, such as 400, takes the error
            // branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["LEAD_SOURCE_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The raw response body becomes the error detail under the localized SAVE_FAILED
                // title.
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", message);
            }

        }
    }
}
