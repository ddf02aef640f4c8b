/*
 * Loads a list of ISIR summaries into a Telerik grid and lets the user open each one in a new
 * browser tab. On first load it reads integration preferences and continues only if an enabled
 * "studentfirstfa" entry exists; otherwise it shows an error, turns refresh off and leaves Data
 * empty. When the entry exists, its "Front End URL" custom field becomes the base address used by
 * HandleViewIsir. Both startup and the refresh handler fill Data through RefreshList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.FinancialAid.Dja
{
    public partial class IsirReview
    {

        [Inject] private IIntegrationSectionsService _integrationService { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Inject] INewLeafIntegrationService _newLeafService { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        TelerikGrid<IsirSummaryModel> isirGrid { get; set; }
        private List<IsirSummaryModel> Data { get; set; } = new List<IsirSummaryModel>();
        private GridSettingsComponent<IsirSummaryModel> isirGridSettings { get; set; } = default!;
        bool refreshEnabled { get; set; } = true;
        private int _pageSize { get; set; } = 15;
        private string isirUrl { get; set; } 


        /// <summary>
        /// A new list is built on every read; the trailing null is Telerik's option for showing all
        /// rows on one page.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?> { 15, 30, 50, 100, null };
            }
        }

        private bool _useDja { get; set; }
        protected override async Task OnInitializedAsync()
        {            
            var integrationModel = await _integrationService.GetIntegrationPreferencesAsync(3);

            // True only when an entry with this code is present and enabled; a disabled entry
            // counts as unconfigured.
            _useDja = integrationModel.IntegrationPreferences.Any(w => w.Code == "studentfirstfa" && w.IsEnabled);

            if (!_useDja)
            {
                notifier.ShowError("Institution Financial Aid is not configured.");
                refreshEnabled = false;
                return;
            }
            else
            {
                // This cannot be null, because Any just matched this code, but it takes the first
                // entry with the code whatever its IsEnabled value.
                var studentFirstIntegration = integrationModel.IntegrationPreferences.FirstOrDefault(w => w.Code == "studentfirstfa");

                // Stays null when the field is missing; HandleViewIsir checks for that before
                // opening anything.
                isirUrl = studentFirstIntegration.CustomFields.FirstOrDefault(w => w.FieldName == "Front End URL")?.FieldValue;

                await RefreshList();
            }

        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
            notifier.ShowSuccess(_loc["LIST_REFRESHED"]);
        }
        private async Task RefreshList()
        {
            // Replaces the whole list rather than merging, so rows that are no longer returned
            // disappear.
            Data = await _newLeafService.GetIsirs();
        }

        private async Task HandleViewIsir(string url)
        {
            if (string.IsNullOrEmpty(isirUrl))
            {
                notifier.ShowError(_loc["FINANCIAL_AID_URL_IS_NOT_DEFINED_IN_INTEGRATION_SETTINGS"]);
                return;
            }
            // The two parts are joined with no separator, so "A/" and "B" open "A/B" through
            // window.open in a new tab.
            await jsRuntime.InvokeVoidAsync("open", $"{isirUrl}{url}", "_blank");
        }

        private async Task HandleGridStateInit(GridStateEventArgs<IsirSummaryModel> args)
        {
            await isirGridSettings.OpenDefaultView(args);
        }
    }



}
