/*
 * Shows and edits the career placement records of one student, chosen by the route's student id.
 * Setup loads the placement list and the reference, employer, job and advisor lists that supply
 * the form's choices, and the placements reload whenever the student id changes. Clicking a row or
 * adding a new one fills _placement and shows the form. Saving sends the whole placement list,
 * reports the result through the cascaded notifier, then reloads. A nested employer job form can
 * be opened; when it closes, the job list is fetched again and any waiting job id is put on the
 * current placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.CareerServices;
using Telerik.FontIcons;
using Telerik.Blazor;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.CareerServices
{
    [Microsoft.AspNetCore.Components.Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/graduateplacements")]
    public partial class GraduatePlacements : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }

        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }

        [Inject]
        IReferenceTypesService _refService { get; set; }

        [Inject]
        WelreVio.Sis.WebApp.Shared.Services.Academics.IAdvisorsService _advisorsService { get; set; }

        [Inject]
        private IGraduatesService? _graduateService { get; set; }

        [Inject]
        private IAdvisorsService? _advisorService { get; set; }

        [Inject]
        private IEmployerJobsService? _employerJobService { get; set; }

        [Inject]
        private IEmployersService? _employerService { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        private TelerikForm _form { get; set; } = new TelerikForm();

        private PlacementModel _placement { get; set; } = new PlacementModel();

        private List<PlacementModel> _placements { get; set; } = new List<PlacementModel>();
        private List<ReferenceItemModel> _verificationStatuses { get; set; } = new();
        private List<EmployerListModel> _verificationAgents { get; set; } = new();
        private List<EmployerListModel> _employers { get; set; } = new();
        private List<EmployerJobListModel> _employerJobs { get; set; } = new();
        private List<AdvisorListModel> _advisors { get; set; } = new();
        private List<ReferenceItemModel> _placementStatuses { get; set; } = new();
        private List<SelectOptionModel> _partOrFullTime { get; set; } = new();
        private List<AdvisorListModel> _verificationStaff { get; set; } = new();
        /// <summary>
        /// Job id waiting to be put on the current placement, where 0 means none; it is used and
        /// reset when the job form closes.
        /// </summary>
        private int _newEmployerJobId { get; set; } = 0;

        /// <summary>
        /// Set by RefreshPlacements to true only when there are more than 15 placements.
        /// </summary>
        private bool placementsPageable { get; set; }

        private bool _placementFormVisible { get; set; } = false;
        private bool _showEmployerJobsForm = false;
        /// <summary>
        /// Student id of the last load, compared with StudentId so that setting the same student
        /// again does not reload.
        /// </summary>
        private int _studentId { get; set; } = 0;
        protected override async Task OnInitializedAsync()
        {
            if (_graduateService != null)
            {
                await RefreshPlacements();
            }

            // Option codes P and F; HandleAddNewClick defaults new placements to P.
            _partOrFullTime.Add(new SelectOptionModel { Name = _loc["PART_TIME"], Code = "P" });
            _partOrFullTime.Add(new SelectOptionModel { Name = _loc["FULL_TIME"], Code = "F" });

            var client = _httpClientFactory.CreateClient("CareerServicesAPI");

            try
            {
                _placementStatuses = await _refService.GetListAsync("PlacementStatuses");
                _verificationStatuses = await _refService.GetListAsync("VerificationStatuses");
                _employers = await _employerService.GetListAsync();
                // Verification agents come from the same employer list call that fills _employers.
                _verificationAgents = await _employerService.GetListAsync();
                _advisors = await _advisorService.GetListAsync();
                _employerJobs = await _employerJobService.GetListAsync();
                _verificationStaff = await _advisorsService.GetListAsync("career", false);
                if (_graduateService != null)
                {
                    await RefreshPlacements();
                }
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // Example: moving from student 5 to student 7 reloads, while setting 7 again does
            // nothing. A route id of 0 equals the start value, so no load happens here.
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshPlacements();
            }
        }
        private async Task RefreshPlacements()
        {
            _placements = await _graduateService.GetPlacementsAsync(StudentId);
            // 16 placements make the grid pageable; 15 or fewer do not.
            placementsPageable = _placements.Count > 15;
        }

        private async Task SaveItem()
        {
            // A new placement has Id 0 and is added only while the form is shown; the whole list,
            // not just this item, is then sent in one update.
            if (_placement.Id == 0 && _placementFormVisible)
            {
                _placements.Add(_placement);
            }

            var resp = await _graduateService.UpdatePlacementsAsync(StudentId, _placements);

            // Only 200 and 201 count as success. Any other code shows the response body as the
            // error detail and leaves the form open.
            if (resp.StatusCode == System.Net.HttpStatusCode.OK || resp.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["PLACEMENTS_SAVED"]);
                _placementFormVisible = false;
            }
            else
            {
                var message = await resp.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", message);
            }

            // Runs on both outcomes and replaces the local list, including any entry just added,
            // with the server's copy.
            await RefreshPlacements();
        }

        private void HandleAddNewClick()
        {
            _placementFormVisible = true;
            // Starts as part time, matching the P option code.
            _placement = new PlacementModel { StudentId = StudentId, PartOrFullTime = "P" };
        }

        private void HandlePlacementClick(PlacementModel item)
        {
            // Takes the entry with the same Id from the current list, the list SaveItem sends; the
            // result is null when no entry matches.
            _placement = _placements.FirstOrDefault(x => x.Id == item.Id);
            _placementFormVisible = true;
        }

        private void HandleAddEmployerJobClick()
        {
            _showEmployerJobsForm = true;
        }

        private void HandleCancelClick()
        {
            _showEmployerJobsForm = false;
        }

        private void OnClear()
        {
            // Hides the form but leaves _placement unchanged.
            _placementFormVisible = false;
        }

        private async Task OnEmployerJobDetailsFormClosing()
        {
            _employerJobs = await _employerJobService.GetListAsync();
            // Copies the fetched jobs into a new list instance.
            _employerJobs = _employerJobs.ToArray().ToList();
            _showEmployerJobsForm = false;

            // A nonzero id is applied once to the current placement and then reset to 0.
            if (_newEmployerJobId != 0)
            {
                _placement.EmployerJobId = _newEmployerJobId;
                _newEmployerJobId = 0;
            }
        }

    }
}
