/*
 * Code-behind for a Blazor component that shows an applicant's status history and lets the user
 * record a new status change. On initialization it loads the applicant, the status-change log and
 * all statuses, then builds the status options allowed from the current status. Picking a status
 * reloads the reason options for it, and submitting posts the chosen status, comment and reason.
 * Both a successful submit and cancel raise OnStatusChangeDone. Selecting a log entry opens a
 * detail view filled with that entry's change rows.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using SharedModel = WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.Admissions.Components.Applicants
{
    public partial class ApplicantStatusChanges
    {
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        IApplicantsService _applicantService { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter]
        public int id { get; set; }

        [Parameter]
        public EventCallback OnStatusChangeDone { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        bool isReadonly { get; set; }

        ApplicantEditModel applicant { get; set; } = new ApplicantEditModel();
        List<ApplicantActivityLogModel> activityLogItems { get; set; } = new List<ApplicantActivityLogModel>();
        ApplicantActivityLogModel selectedItem { get; set; } = new ApplicantActivityLogModel();
        List<ApplicantChangeLogModel> changeLogItems { get; set; } = new List<ApplicantChangeLogModel>();
        /// <summary>
        /// Form state for the pending change. StatusId and StatusChangeReasonId stay 0 until a
        /// value found in the matching option list is picked.
        /// </summary>
        NewStatusChange newStatusChange { get; set; } = new NewStatusChange();
        bool showChangeDetails { get; set; } = false;
        List<SharedModel.SelectOptionModel> statusList { get; set; } = new List<SharedModel.SelectOptionModel>();
        List<ApplicantStatusChangeReasonModel> reasonList { get; set; } = new List<ApplicantStatusChangeReasonModel>();
       
        class NewStatusChange
        {
            public int StudentId { get; set; }
            public int StatusId { get; set; }
            public string Comment { get; set; }
            public int StatusChangeReasonId { get; set; }
        }
        protected override async Task OnInitializedAsync()
        {
            newStatusChange.StudentId = id;

            applicant = await _applicantService.GetAsync(id);
            activityLogItems = (await _applicantService.GetApplicantStatusChanges(id)).ToList();

            // The applicant must already be loaded here, because the filter below starts from its
            // StatusId.
            var statusTypes = await _httpClientFactory.CreateClient("AdmissionsAPI").GetFromJsonAsync<List<StatusModel>>("ReferenceTypes/Statuses");

            var currentstatus = statusTypes.FirstOrDefault(w => w.Id == applicant.StatusId);
            // If the applicant's status is not in the reference list, the type id falls to 0, so
            // the lower bound admits every type.
            var currentStatusTypeId = currentstatus?.StatusTypeId ?? 0;
            // The -1 matches no type unless a real status change is found in the log.
            var previousStatusTypeId = -1;
            // Takes the first log entry, in the order the service returns them, where the status
            // actually changed, skipping entries that kept the same status.
            var previousStatusRecord = activityLogItems.FirstOrDefault(w => w.PreviousStatusId != w.NewStatusId);
            if (previousStatusRecord != null)
            {
                var previousstatus = statusTypes.FirstOrDefault(w => w.Id == previousStatusRecord.PreviousStatusId);
                previousStatusTypeId = previousstatus?.StatusTypeId ?? 0;
            }

            // Example: current type 10 and previous type 5 keep every status of type 10 up to 29,
            // plus those of type 5, sorted by name. Types of 30 and above are never offered.
            statusList = statusTypes.Where(w => (w.StatusTypeId >= currentStatusTypeId || w.StatusTypeId == previousStatusTypeId) && w.StatusTypeId < 30)
                   .Select(s => new SharedModel.SelectOptionModel { Id = s.Id, Name = s.Name, Code = s.Code }).OrderBy(o => o.Name).ToList();
        }


        async Task HandleStatusChangeSubmit()
        {
            // The route id is sent, not newStatusChange.StudentId. A reason id of 0 is posted when
            // no reason was picked.
            var response = await _applicantService.PostApplicantStatusChange(id, newStatusChange.StatusId, newStatusChange.Comment, newStatusChange.StatusChangeReasonId);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["STATUS_CHANGE_SAVED"]);

                await OnStatusChangeDone.InvokeAsync();
            }
            else
            {
                // On failure the response body is shown as the error detail, and
                // OnStatusChangeDone is not raised, so the form stays open.
                var error = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["STATUS_CHANGE_FAILED"], error);
            }
        }

        async Task HandleViewDetailClick(ApplicantActivityLogModel item)
        {
            selectedItem = item;
            showChangeDetails = true;
            // changeLogItems is replaced only after this request returns, though the panel is
            // flagged open before it.
            changeLogItems = (await _applicantService.GetChangeDetails(id, item.Id)).ToList();
        }
        async Task HandleCancelClick()
        {
            await OnStatusChangeDone.InvokeAsync();
        }
        void HandleDetailClose()
        {
            showChangeDetails = false;
        }

        void HandleReasonIdValueChanged(int value)
        {
            // Values not in the loaded reasons are ignored, leaving any earlier choice in place.
            var item = reasonList.FirstOrDefault(w => w.Id == value);

            if (item != null)
            {
                newStatusChange.StatusChangeReasonId = item.Id;
            }
        }

        async Task HandleStatusIdValueChanged(int value)
        {
            // Values not in statusList are ignored, so the status, reason and reason list stay
            // unchanged.
            var item = statusList.FirstOrDefault(w => w.Id == value);

            if (item != null)
            {
                newStatusChange.StatusId = item.Id;
                // Reasons depend on the chosen status, so the list is reloaded on every status
                // pick and the reason already chosen is cleared.
                newStatusChange.StatusChangeReasonId = 0;
                reasonList = await _httpClientFactory.CreateClient("AdmissionsAPI").GetFromJsonAsync<List<ApplicantStatusChangeReasonModel>>($"ApplicantStatusChangeReasons/Status/{item.Id}");
            }
        }
    }
}
