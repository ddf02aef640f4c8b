/*
 * Blazor form component that loads and saves one transfer institution record. On initialization it
 * fetches the country list through the named "AdmissionsAPI" client, and it loads the existing
 * record when the id parameter is positive. Saving calls update or add depending on the entity's
 * own Id, then reports the outcome through the cascaded notifier. A successful save raises OnSaved
 * with the record id. Closing the form only raises OnFormClosing for the parent.
 */
namespace WelreVio.Sis.Admissions.Components.TransferInstitutions
{
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Admissions;
    using WelreVio.Sis.WebApp.Shared.Services.Admissions;
    using WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Localization;
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;

    public partial class TransferInstitution : ComponentBase
    {
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private ITransferInstitutionsService _transferInstitutionService { get; set; }
        [Inject] private IApplicantsService _applicantService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }


        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }


        /// <summary>
        /// Starts as an empty array so the form has a list to render before the country fetch
        /// completes.
        /// </summary>
        private ReferenceItemModel[] _countryList { get; set; } = Array.Empty<ReferenceItemModel>();


        /// <summary>
        /// Zero means a new record, and any positive value loads that record on initialization.
        /// </summary>
        [Parameter] public int id { get; set; }
        [Parameter] public EventCallback<int> OnSaved { get; set; }
        [Parameter] public EventCallback OnFormClosing { get; set; }


        /// <summary>
        /// A blank model serves create mode and is replaced when an existing record loads.
        /// </summary>
        private TransferInstitutionEditModel entity { get; set; } = new TransferInstitutionEditModel();


        private string display { get; set; }

        protected override async Task OnInitializedAsync()
        {
            using var client = _httpClientFactory.CreateClient("AdmissionsAPI");

            _countryList = await client.GetFromJsonAsync<ReferenceItemModel[]>("Countries");


            // For non-positive ids the blank model is kept.
            if (id > 0) entity = await _transferInstitutionService.GetAsync(id);
        }

        private async void OnClear()
        {
            await OnFormClosing.InvokeAsync();
        }

        private async Task SaveItem()
        {
            HttpResponseMessage response;

            // The choice between update and add follows the loaded entity's Id, not the id
            // parameter.
            if (entity.Id > 0)
            {
                //Update transfer institution to Database
                response = await _transferInstitutionService.UpdateAsync(entity);
            }
            else
            {
                //Save transfer institution to Database
                response = await _transferInstitutionService.AddAsync(entity);
            }

            // Only 200 and 201 count as success, and any other status goes to the error branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                //Success actions
                notifier.ShowSuccess(_loc["TRANSFER_INSTITUTION_SAVED"]);

                // For a new record the response body is parsed as the id, so a body of "42" sets
                // id to 42 and OnSaved receives 42.
                if (id == 0) id = Convert.ToInt32(await response.Content.ReadAsStringAsync());
                await OnSaved.InvokeAsync(id);
            }
            else
            {
                //Warning/Error actions
                var _error = await response.Content.ReadAsStringAsync();
                // The raw response body is shown as the error detail.
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", _error);
            }
        }


    }


}
