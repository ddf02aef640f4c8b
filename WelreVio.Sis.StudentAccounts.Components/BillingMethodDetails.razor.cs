/*
 * Backs the edit form for one billing method. On initialization it builds two localized option
 * lists sorted by name, and then loads the record for the given id or starts a blank one when id
 * is 0. Saving updates or adds depending on whether the model already has a positive Id. It
 * returns to the parent page only when the service answers 200 or 201, and clearing returns
 * without saving.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net;
using static System.Net.WebRequestMethods;
namespace WelreVio.Sis.StudentAccounts.Components
{

    public partial class BillingMethodDetails
    {

        /// <summary>
        /// Zero means a new record; any other value is fetched through the service in
        /// OnInitializedAsync.
        /// </summary>
        [Parameter]
        public int id { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] IBillingMethodsService _crudService { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }


        [CascadingParameter]
        private bool isReadonly { get; set; }

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Starts as an empty model so the form can bind before the asynchronous load replaces it.
        /// </summary>
        private BillingMethodEditModel _entity { get; set; } = new BillingMethodEditModel();
        private Telerik.Blazor.Components.TelerikForm _form { get; set; } = new();
        private ReferenceItemModel[] _billingFrequencies { get; set; } = new ReferenceItemModel[] { };
        private ReferenceItemModel[] _effectiveDates { get; set; } = new ReferenceItemModel[] { };

        protected override async Task OnInitializedAsync()
        {
            // Writes every system time zone's display name and id to the console; the output does
            // not affect the lists or the entity.
            TimeZoneInfo[] tzi = TimeZoneInfo.GetSystemTimeZones().ToArray();

            foreach (TimeZoneInfo info in tzi)
            {
                Console.WriteLine(info.DisplayName + " : " + info.Id);
            }

            // The codes are fixed but the order follows the localized Name, so the dropdown order
            // can differ between cultures.
            _billingFrequencies = new List<ReferenceItemModel>()
            {
              new ReferenceItemModel { Code = "P", Name = _loc["PROGRAM"] },
              new ReferenceItemModel { Code = "T", Name = _loc["TERM"] },
              new ReferenceItemModel { Code = "Y", Name = _loc["PAYMENT_PERIOD"] },
              new ReferenceItemModel { Code = "A", Name = _loc["ACADEMIC_YEAR"] },
            }.OrderBy(x => x.Name).ToArray();

            _effectiveDates = new List<ReferenceItemModel>()
            {
              new ReferenceItemModel { Code = "E", Name = _loc["DATE_ENROLLED"] },
              new ReferenceItemModel { Code = "S", Name = _loc["START_DATE"] },
              new ReferenceItemModel { Code = "C", Name = _loc["COURSE_SECTION_START"] },
              new ReferenceItemModel { Code = "R", Name = _loc["DATE_REGISTERED"] },
            }.OrderBy(x => x.Name).ToArray();


            if (id == 0)
                _entity = new BillingMethodEditModel();
            else
                _entity = await _crudService.GetAsync(id);
                
		}

        private async Task SaveItem()
        {
            HttpResponseMessage response;
            // The choice rests on _entity.Id rather than the route id: a loaded record with Id 5
            // is updated, while a new model with Id 0 is added.
            if (_entity.Id > 0)
                response = await _crudService.UpdateAsync(_entity);
            else
                response = await _crudService.AddAsync(_entity);

            // Any other status, such as 400, leaves the user on the form with their edits intact.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
                _navigationManager.NavigateUpOneLevel();
        }
    }
}
