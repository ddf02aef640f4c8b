/*
 * Blazor page at /financialaid/sap that loads the SAP evaluation list from the evaluations service
 * into a Telerik grid, both on initialization and on refresh clicks. Starting a new batch calls
 * the service, reports failures through the cascaded notifier and, on success, opens the detail
 * page of the first record returned. Clicking a name opens the same detail route for that id, and
 * the grid's starting state comes from the settings component's default view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Telerik.DataSource;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies
{
    [Route("/financialaid/sap")]
    public partial class SAPEvaluationList
    {
        [Inject] private ISapEvaluationsService _sapEvaluationService {get;set;}
        [Inject] private IUserProfileService _userProfileService {get;set;}
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc {get;set;}
        [Inject] private NavigationManager _navigationManager {get;set;}
        [Inject] private IHttpClientFactory _httpClientFactory {get;set;}

        [CascadingParameter] public NotificationComponent notifier {get;set;}
        [CascadingParameter] public bool isReadonly {get;set;}
        private TelerikGrid<SapEvaluationListModel> sapGrid {get;set;}
        private GridSettingsComponent<SapEvaluationListModel> sapGridSettings {get;set;}

        /// <summary>
        /// Starts empty so the grid has rows to bind before the first load finishes; each refresh
        /// swaps in the whole list.
        /// </summary>
        List<SapEvaluationListModel> _data {get;set;} = new List<SapEvaluationListModel>();
        int _pageSize = 15;
        List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?> { 15, 30, 50, 100, null };
            }
        }

        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            _data = await _sapEvaluationService.GetListAsync();
        }

        /// <summary>
        /// Set for the duration of the start-batch request and cleared on every path, including
        /// failure and an empty result.
        /// </summary>
        private bool _newBatchClicked {get;set;}
        private async Task HandleNewBatchClick()
        {
            _newBatchClicked = true;
            var response = await _sapEvaluationService.StartNew();
            #pragma warning disable CS0618
            if(await notifier.IsOkResponse(response))
            {
                // The body is parsed as a CrudServiceResponse, and only the Id of its first Data
                // entry is used for navigation.
                var crudResponse = JsonSerializer.Deserialize<CrudServiceResponse>(await response.Content.ReadAsStringAsync());
                // An empty Data list leaves the user on this page with no message.
                if(crudResponse.Data.Any()) 
                {
                    _newBatchClicked = false;
                    _navigationManager.NavigateTo($"/financialaid/sap/{crudResponse.Data.First().Id}", replace: false);
                }
            }
            else
            {
                var responseError = await response.Content.ReadAsStringAsync();
                // The raw response body becomes the error detail.
                notifier.ShowError("SAP Batch Failed", responseError);
            }
            #pragma warning restore CS0618
            _newBatchClicked = false;
        }

        private void HandleNameClick(int id)
        {
            _navigationManager.NavigateTo($"/financialaid/sap/{id}", replace: false);
        }

        private async Task HandleGridStateInit(GridStateEventArgs<SapEvaluationListModel> args)
        {
            await sapGridSettings.OpenDefaultView(args);
        }
    }
}
