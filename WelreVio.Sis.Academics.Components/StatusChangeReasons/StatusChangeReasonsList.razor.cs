/*
 * Shows status change reasons fetched from the academics API in a grid and sends clicks to detail
 * pages. The list loads on initialization and again from the refresh handler, and OnParametersSet
 * sets paging from the loaded count.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.Academics.Components.StatusChangeReasons
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Localization;
    using WelreVio.Sis.WebApp.Shared;
    using Microsoft.JSInterop;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using Telerik.FontIcons;



    public partial class StatusChangeReasonsList
    {
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Parameter]
        public List<StudentStatusChangeReasonModel> Data { get; set; } = new List<StudentStatusChangeReasonModel>();

        private int _pageSize { get; set; } = 15;

        private bool _pageable { get; set; }

        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>() { 15, 30, 50, 100 };
            }
        }

        string nameColumnTitle { get; set; }
        string codeColumnTitle { get; set; }

        protected async override Task OnInitializedAsync()
        {
            await RefreshList();
        }

        async Task RefreshList()
        {
            var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            // Replaces any Data passed in by the parent with the API response.
            Data = await httpClient.GetFromJsonAsync<List<StudentStatusChangeReasonModel>>("StudentStatusChangeReasons");
        }

        protected override void OnParametersSet()
        {
            // Paging turns on only when the rows exceed one page: 20 rows with a page size of 15
            // gives true, and exactly 15 gives false. A refresh click does not run this again.
            _pageable = Data.Count > _pageSize;
            base.OnParametersSet();
        }

        void HandleItemNameClick(int id)
        {
            // Detail routes extend the current URI, so a list at /reasons opens /reasons/7 for id
            // 7.
            _navigationManager.NavigateTo($"{_navigationManager.Uri}/{id}");
        }

        void HandleAddNewClick()
        {
            // Uses the detail route with id 0 for adding.
            _navigationManager.NavigateTo(_navigationManager.Uri + "/0");
        }

        async Task HandleRefreshClick()
        {
            await RefreshList();
        }
    }
}



#pragma warning restore 1591
