/*
 * Code-behind for a Blazor page that lists one student's designations and switches between a grid
 * pane and a detail pane to add, edit or delete them. RefreshList loads the student and their
 * designations through the student service. Opening the detail pane, whether for a new record or
 * an existing one, first sets designationDetailType ("enroll", "term" or "degree"). It then
 * reloads the designation catalog, filtered by that type, and the degree list, and for "term" it
 * also loads the student's terms through an OData query. _studentDesignation is the record bound
 * to the detail pane; saving validates degree designations, posts the record and returns to the
 * grid on success.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Localization;
using System.Security.Claims;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Services;
using System.Net.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    public partial class StudentDesignations : ComponentBase
    {
        /// <summary>
        /// Student key; OnParametersSetAsync compares it with student.Id to decide whether to
        /// reload.
        /// </summary>
        [Parameter] public int id { get; set; }
        [Inject] private IDegreesService _degreeService { get; set; } = default!;
        [Inject] private IDesignationsService _designationService { get; set; } = default!;
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        [Inject] IAccessTokenProvider TokenProvider { get; set; } = default!;
        [CascadingParameter] private bool isReadonly { get; set; } = default!;
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        [Inject] private IStudentsService _studentService { get; set; } = default!;
        [CascadingParameter] public bool _isReadonly { get; set; } = default!;
        [Parameter] public bool AllowEdit { get; set; } = false;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        /// <summary>
        /// The two pane flags are always switched together, so exactly one pane shows.
        /// </summary>
        private bool _showGridPane { get; set; } = true;
        private bool _showDetailPane { get; set; }
        private StudentDetailModel student { get; set; } = new();
        private List<StudentDesignationModel> studentDesignations { get; set; } = new();
        private List<DesignationModel> filteredDesignationList { get; set; } = new();
        private List<DesignationModel> designationList { get; set; } = new();
        private List<DegreeListModel> degreeList { get; set; } = new();
        /// <summary>
        /// Must be set before RefreshDesignationsList runs, because the filter reads it.
        /// </summary>
        private string designationDetailType { get; set; }
        /// <summary>
        /// When editing, this is the same instance held in studentDesignations, so changes show in
        /// the grid row until the next reload.
        /// </summary>
        private StudentDesignationModel _studentDesignation { get; set; } = new();
        private DesignationModel selectedDesignation { get; set; } = new();
        private List<TermODataModel> studentTerms { get; set; } = new();
        private TelerikComboBox<DesignationModel,int>? designationCombo { get; set; }
        private TelerikComboBox<DegreeListModel,int?>? degreeCombo { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        protected override async Task OnParametersSetAsync()
        {
            // After OnInitializedAsync has loaded the student, the Ids match and no second load
            // happens. Setting Id before the await means a repeated parameter set during the load
            // also skips a reload.
            if (student.Id != id)
            {
                student.Id = id;
                await RefreshList();
            }
        }

        private async Task RefreshList()
        {
            student = await _studentService.GetDetailsAsync(id);
            studentDesignations = await _studentService.GetStudentDesignationsAsync(id);

        }
        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }


        /// <summary>
        /// Bound to the designation combo; only an int value is handled, and the chosen
        /// designation's name, code and transcript flag are copied into the edited record.
        /// </summary>
        private void HandleDesignationChange(object value)
        {
            selectedDesignation = new DesignationModel();
            if (value == null)
            {
                return;
            }

            if (value is int)
            {
                int id = (int)value;
                selectedDesignation = designationList.FirstOrDefault(w => w.Id == id);
                _studentDesignation.DesignationId = selectedDesignation.Id;
                _studentDesignation.DesignationName = selectedDesignation.Name;
                _studentDesignation.DesignationCode = selectedDesignation.Code;
                _studentDesignation.IncludeOnTranscript = selectedDesignation.IncludeOnTranscript;
            }

        }
        private async Task HandleDegreeListRefreshClick()
        {
            await RefreshDegreesList();
            // The combo is reopened so the refreshed list is shown right away.
            degreeCombo.Open();
        }

        private async Task HandleDesignationListRefreshClick()
        {
            await RefreshDesignationsList();
            designationCombo.Open();
        }

        private async Task RefreshDesignationsList()
        {
            designationList = await _designationService.GetListAsync(true);

            // An IsDegreeDesignation false, IsGraduationHonorsDesignation true entry appears for
            // "enroll" but not for "term". For any other type value the filtered list keeps its
            // previous content.
            if (designationDetailType == "enroll")
            {
                filteredDesignationList = designationList.Where(w => w.IsDegreeDesignation == false).ToList();
            }
            if (designationDetailType == "term")
            {
                filteredDesignationList = designationList.Where(w => w.IsDegreeDesignation == false && w.IsGraduationHonorsDesignation == false).ToList();
            }
            if (designationDetailType == "degree")
            {
                filteredDesignationList = designationList.Where(w => w.IsDegreeDesignation == true).ToList();
            }
        }

        private async Task RefreshDegreesList()
        {
            degreeList = await _degreeService.GetListAsync(true);
        }

        /// <summary>
        /// Starts a blank record tied to the loaded student after the lists are refreshed.
        /// </summary>
        private async Task HandleAddNew(string designationType)
        {
            designationDetailType = designationType;
            await RefreshDesignationsList();
            await RefreshDegreesList();
            selectedDesignation = new DesignationModel();
            _studentDesignation = new StudentDesignationModel { StudentId = student.Id };
            if (designationDetailType == "degree")
            {
                // Degree records default to the student's current degree and today's local date,
                // and preselect the first degree designation if one exists.
                _studentDesignation.DegreeId = student.DegreeId;
                _studentDesignation.DateConferred = DateOnly.FromDateTime(DateTime.Now);
                if (filteredDesignationList.Count > 0)
                {
                    selectedDesignation = filteredDesignationList[0];
                    _studentDesignation.DesignationId = selectedDesignation.Id;
                }
            }
            if(designationDetailType=="term")
            {
                await RefreshStudentTerms();
            }
            _showGridPane = false;
            _showDetailPane = true;

        }

        private async Task RefreshStudentTerms()
        {
            // Cleared first, so a failed or empty response leaves no stale terms.
            studentTerms = new();
            // Filters to this student, selects only its Id, and expands its terms with just the
            // fields copied below.
            var queryString = $"Students?$Filter=id eq {student.Id}"
              + "&$Select=Id&$Expand=StudentTerms($Expand=Term($Select=Id,Name,Code,StartDate,EndDate))";
            
            var httpResponse = await _httpClientFactory.CreateClient("QueryAPI").GetAsync(queryString);

            if (httpResponse.IsSuccessStatusCode)
            {
                var resultList = await httpResponse.Content.ReadFromJsonAsync<StudentTermODataResponse>();
                if (resultList != null && resultList.value.Length > 0)
                {
                    // Only the first returned student is used; its terms are ordered by ascending
                    // StartDate.
                    var dateSortedTerms = resultList.value.First().StudentTerms.OrderBy(o => o.Term.StartDate).ToList();
                    dateSortedTerms.ForEach(st =>
                    {
                        studentTerms.Add(new TermODataModel { Id = st.Term.Id, Name = st.Term.Name, Code = st.Term.Code, StartDate = st.Term.StartDate, EndDate = st.Term.EndDate });
                    });

                }

            }
        }
        /// <summary>
        /// If no designation with this id is loaded, it returns with the lists refreshed but the
        /// grid still showing.
        /// </summary>
        private async Task HandleDesignationClick(int id, string designationType)
        {
            designationDetailType = designationType;
            await RefreshDesignationsList();
            await RefreshDegreesList();
            _studentDesignation = studentDesignations.FirstOrDefault(w => w.Id == id);
            if (_studentDesignation == null)
            {
                return;
            }
            selectedDesignation = designationList.FirstOrDefault(w => w.Id == _studentDesignation.DesignationId);
            if (designationDetailType == "term")
            {
                await RefreshStudentTerms();
            }
            _showGridPane = false;
            _showDetailPane = true;
        }

        private async Task HandleSaveDetail()
        {
            // The lookup uses the full catalog, not the filtered list. If no entry matches, the
            // degree checks are skipped and the save still goes ahead.
            var selectedItem = designationList.FirstOrDefault(w => w.Id == _studentDesignation.DesignationId);
            if (selectedItem?.IsDegreeDesignation == true)
            {
                // A degree designation needs both a degree and a conferral date; each missing one
                // stops the save with its own message.
                if (_studentDesignation.DegreeId == null)
                {
                    notifier.ShowError(_loc["DEGREE_REQUIRED"]);
                    return;
                }
                if (_studentDesignation.DateConferred == null)
                {
                    notifier.ShowError(_loc["DATE_CONFERRED_REQUIRED"]);
                    return;
                }
            }


            var httpResponse = await _studentService.SaveDesignation(student.Id, _studentDesignation);
            // Only on an OK response does the view return to the grid and reload; otherwise the
            // detail pane stays open with the entered values.
            if (await notifier.IsOkResponse(httpResponse, _loc["DESIGNATION_SAVED"]))
            {
                _showGridPane = true;
                _showDetailPane = false;
                await RefreshList();
            }

        }

        private async Task HandleItemDelete(GridCommandEventArgs args)
        {
            // The grid supplies the row as an object, so it is cast back to the designation model
            // before the delete call.
            var item = args.Item as StudentDesignationModel;
            var httpResponse = await _studentService.DeleteDesignation(student.Id, item);
            if (await notifier.IsOkResponse(httpResponse, _loc["DESIGNATION_REMOVED"]))
            {
                // The list is reloaded only when the delete succeeds.
                await RefreshList();
            }
        }
    }
}
