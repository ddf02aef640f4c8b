/*
 * A routed Blazor page that lists employer jobs: on initialization it fetches the full list from
 * the injected service into _data. Click handlers send the user to a job's page, its employer's
 * page, or the job route with id 0. When the grid initializes its state, the grid settings
 * component supplies the default view.
 */
using WelreVio.Web.Shared.Exceptions;
using WelreVio.Web.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.Extensions;

namespace WelreVio.Sis.CareerServices.Components.EmployerJobs
{
    [Route("/careerservices/employerjobs")]
    public partial class EmployerJobList
    {
        [Parameter] public int StudentId { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }

        // page
        private int _pageSize { get; set; } = 15;
        private TelerikGrid<EmployerJobListModel> employerJobsGrid { get; set; }
        private GridSettingsComponent<EmployerJobListModel> employerJobsGridSettings { get; set; }
        /// <summary>
        /// The getter builds a new list on every read; its first size, 15, matches the default
        /// _pageSize.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100 };
        // data
        [Inject] private IEmployerJobsService _service { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Starts empty so the list is never null before the service call completes.
        /// </summary>
        private List<EmployerJobListModel> _data = new List<EmployerJobListModel>();
        private int _currentPage { get; set; } = 1;

        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            // Replaces the whole list reference rather than merging into the old one.
            _data = await _service.GetListAsync();
        }

        private void HandleNameClick(EmployerJobListModel item)
        {
            _navigationManager.NavigateTo($"/careerservices/employerjobs/{item.Id}");
        }

        private void HandleEmployerNameClick(EmployerJobListModel item)
        {
            // Goes by EmployerId, not the job's own Id.
            _navigationManager.NavigateTo($"/careerservices/employers/{item.EmployerId}");
        }

        private async Task HandleGridStateInit(GridStateEventArgs<EmployerJobListModel> args)
        {
            // Needs employerJobsGridSettings to be assigned before the grid raises state init, or
            // this call throws a null reference.
            await employerJobsGridSettings.OpenDefaultView(args);
        }

        private void HandleAddNewClick()
        {
            // Passes 0 as the job id in the same route that HandleNameClick uses.
            _navigationManager.NavigateTo("/careerservices/employerjobs/0");
        }
    }
}
