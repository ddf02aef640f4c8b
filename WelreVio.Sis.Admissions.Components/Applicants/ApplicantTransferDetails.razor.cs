/*
 * Edits one transfer course for an applicant. Initialization loads the applicant to decide whether
 * letter grades apply and which grade scale to use, then loads transfer institutions and terms
 * from the AdmissionsAPI client. It then either starts a new course record or loads the existing
 * one together with its institution's course list. Choosing an institution reloads that course
 * list, and SaveItem updates or adds the record, then reports the result through the cascaded
 * notifier.
 */
using System.Net;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using System.Net.Http;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics;


namespace WelreVio.Sis.Admissions.Components.Applicants
{
    public partial class ApplicantTransferDetails
    {
        [Parameter]
        public int applicantId { get; set; }
        [Parameter]
        public int courseId { get; set; }
        [Parameter]
        public EventCallback<int> OnSaved { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        bool isReadonly { get; set; }
        [Inject]
        IGradeScalesService _gradeScaleService { get; set; }
        [Inject]
        ICatalogProgramsService _catalogprogramService { get; set; }
        [Inject]
        ITransferInstitutionsService _transferInstitutionService { get; set; }
        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        IApplicantsService _applicantService { get; set; }
        [Inject]
        NavigationManager _navigationManager { get; set; }
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        ReferenceItemModel[] _transferInstitutionList { get; set; } = new ReferenceItemModel[] { };
        List<TransferCourseListModel> _transferCoursesList { get; set; } = new();
        ReferenceItemModel[] _termList { get; set; } = new ReferenceItemModel[] { };
        GradeScaleEditModel gradeScale { get; set; } = new GradeScaleEditModel();
        bool letterGradeEnabled { get; set; } = true;

		ApplicantTransferCourseEditModel entity { get; set; } = new ApplicantTransferCourseEditModel();
        string MyItem { get; set; } = "second";
        bool isCourseDdlEnabled = false;
        protected override async Task OnInitializedAsync()
        {
            var applicant = await _applicantService.GetAsync(applicantId);
            // Letter grades start disabled and are enabled again only when the applicant has both
            // ProgramId and CatalogId; otherwise gradeScale keeps its default empty model.
            letterGradeEnabled = false;
            if (applicant != null)
            {
                if ((applicant.ProgramId.HasValue))
                {
                    if ((applicant.CatalogId.HasValue))
                    {
                        letterGradeEnabled = true;
                        gradeScale = await _catalogprogramService.GetGradeScaleAsync((int)applicant.ProgramId, (int)applicant.CatalogId);
                    }


                }
            }
            // The using declaration disposes the client when OnInitializedAsync completes.
            using var Client = _httpClientFactory.CreateClient("AdmissionsAPI");

            _transferInstitutionList = await Client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/TransferInstitutions");
            _termList = await Client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Terms");
            _termList = _termList.OrderBy(x => x.Name).ToArray();
            // A courseId of 0 means a new course: with applicantId 12, the entity gets StudentId
            // 12 and default values for every other field.
            if (courseId == 0)
            {
                entity = new ApplicantTransferCourseEditModel() { StudentId = applicantId };
            }
            else
            {
                entity = await _applicantService.GetCourseAsync(applicantId, courseId);
                _transferCoursesList = (await _transferInstitutionService.GetCoursesAsync(entity.TransferInstitutionId)).ToList();
                // When an existing course is loaded, the course dropdown is enabled only if its
                // institution has at least one course.
                isCourseDdlEnabled = _transferCoursesList.Count() > 0;
            }
        }
        /// <summary>
        /// This is async void, so the render after the awaited load is requested explicitly through
        /// StateHasChanged at the end.
        /// </summary>
        private async void HandleInstitutionChange(object item)
        {
            // Convert.ToInt32 turns a null item into 0, so clearing the selection sets
            // TransferInstitutionId to 0 and disables the dropdown while keeping the previous
            // course list.
            var Id = Convert.ToInt32(item);
            entity.TransferInstitutionId = Id;
            if (item != null)
            {
                // For a non-null selection the dropdown is enabled even if the returned list is
                // empty.
                _transferCoursesList = (await _transferInstitutionService.GetCoursesAsync(Id)).ToList();
                isCourseDdlEnabled = true;
            }
            else
            {
                isCourseDdlEnabled = false;
            }
            StateHasChanged();
        }
        private void ReturnToList()
        {
            _navigationManager.NavigateUpOneLevel();
        }
        private async Task SaveItem()
        {
            HttpResponseMessage response;
            // A positive entity Id selects an update addressed by the courseId parameter; an Id of
            // 0 or less adds a new course.
            if (entity.Id > 0)
            {
                response = await _applicantService.UpdateCourseAsync(applicantId, courseId, entity);
            }
            else
            {
                response = await _applicantService.AddCourseAsync(applicantId, entity);
            }
            // Only 200 or 201 count as success; any other status, including other 2xx codes, shows
            // the response body as the error detail.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["TRANSFER_COURSE_SAVED"]);
                // OnSaved is awaited before navigating away, so the parent receives applicantId
                // while this component is still active.
                await OnSaved.InvokeAsync(applicantId);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", message);
            }
        }

    }
}
