/*
 * Blazor page that lists pending charges. On first initialization it sets a localized loading text
 * and fetches charges through the pending-charges service, with a loader flag raised around the
 * fetch. Clicking a charge navigates to that charge's route.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Transcripts;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace WelreVio.Sis.StudentAccounts.Components.RegistrationBilling
{
    [Route("/studentaccounts/pendingcharges")]
    public partial class PendingChargesList
    {
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private IPendingChargesService _pendingChargesService { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// Replaced wholesale by each fetch; it starts empty, so a render before the first load
        /// shows no rows.
        /// </summary>
        private List<PendingChargeModel> _data { get; set; } = new();
        private bool loaderVisible { get; set; } = false;
        private string loaderText { get; set; } = null;

        protected override async Task OnInitializedAsync()
        {
            loaderText = _loc["LOADING"];
            await RefreshList();
        }

        private async Task HandleRefreshClick()
        {
            // Reloads the list without setting loaderVisible, so no loader shows during this
            // fetch.
            _data = (await _pendingChargesService!.GetPendingCharges(false)).ToList();
        }


        private async Task RefreshList()
        {
            loaderVisible = true;
            _data = (await _pendingChargesService!.GetPendingCharges(false)).ToList();
            loaderVisible = false;
        }

        private async Task HandlePostSelectedChargesClick()
        {
        }

        private async Task HandlePostPendingChargeClick(int id)
        {
            // For id 42 this goes to /studentaccounts/pendingcharges/42, and false means no forced
            // full page reload.
            _navigationManager.NavigateTo($"/studentaccounts/pendingcharges/{id}", false);
        }
    }
}
