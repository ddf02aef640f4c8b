/*
 * Loads and saves a student's program transfer. OnInitializedAsync fetches the student details,
 * fee schedules and statuses, then copies the current enrollment into a fresh transfer model. It
 * fills the transfer-method options and catalog list and runs the catalog and program handlers
 * once, so the dependent lists match the starting values. HandleCatalogChange and
 * HandleProgramChange keep catalog, program, campus and fee schedule consistent as the user picks.
 * HandleSaveProgramEdit posts the model and navigates up on success, or shows the server's error
 * text otherwise.
 */
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics.AdmissionsPendingLeads;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    public partial class StudentEnrollmentTransfer : ComponentBase
    {
        #region Injections

        [Inject]
        IProgramsService _programService { get; set; }

        [Inject]
        ICatalogsService _catalogService { get; set; }

        [Inject]
        IStatusesService statusesService { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        IJSRuntime JSRuntime { get; set; }

        [Inject]
        IFeeSchedulesService _feeService { get; set; }

        [Inject]
        IDataEntityCustomFieldValuesService _customFieldValueService { get; set; }

        [Inject]
        IDataEntityCustomFieldDefinitionsService _customFieldDefinitionService { get; set; }

        [Inject]
        IStudentsService _studentService { get; set; }

        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// The route's student id, used by RefreshDetails to load the student.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        #endregion

        #region Lists

        /// <summary>
        /// Starts as an empty model so renders that happen before loading finishes have something
        /// to read. RefreshDetails replaces it with the loaded details.
        /// </summary>
        StudentDetailModel entity { get; set; } = new StudentDetailModel();
        PersonEditModel personEntity { get; set; } = new PersonEditModel();
        /// <summary>
        /// The object the form edits and HandleSaveProgramEdit submits. It is rebuilt in
        /// OnInitializedAsync from entity.
        /// </summary>
        StudentProgramTransferModel programTransferEntity { get; set; } = new StudentProgramTransferModel();
        FeeScheduleListModel[] _feeSchedulesData { get; set; } = Array.Empty<FeeScheduleListModel>();
        private List<KeyValuePair<string, string>> _enrollmentLevels { get; set; } = new();
        List<SelectOptionModel> _transferMethods { get; set; } = new();
        private List<StatusModel> statusesList {get; set;} = new();

        #endregion


        #region Program
        List<ReferenceItemModel> _catalogsData { get; set; } = new List<ReferenceItemModel>();
        List<CatalogProgramModel> catalogProgramsList { get; set; } = new List<CatalogProgramModel>();
        List<ReferenceItemModel> _campusesData { get; set; } = new List<ReferenceItemModel>();
        CatalogProgramModel selectedCatalogProgram { get; set; } = new CatalogProgramModel();
        bool showProgramEdit { get; set; }
        /// <summary>
        /// Set to the catalog id by HandleCatalogChange and to the selected catalog-program row's
        /// Id by HandleProgramChange.
        /// </summary>
        private int _selectedCatalogProgramId { get; set; }

        #endregion

        /// <summary>
        /// Order matters. Details load first because the fee schedule request and the transfer
        /// model both read entity, and the handlers at the end need the model and the catalog list
        /// in place.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshDetails();
            // Passes the student's current fee schedule id, so that schedule can be part of the
            // returned list.
            await GetFeeSchedules();

            statusesList = await statusesService.GetListAsync();

            showProgramEdit = true;

            // Seeds the transfer target with the student's current values, so saving without edits
            // requests a transfer to the same enrollment. CurrentEnrollmentLevel falls back to "N"
            // when the student has none.
            programTransferEntity = new StudentProgramTransferModel
            {
                ProgramId = entity.ProgramId,
                CampusId = entity.CampusId,
                CatalogId = entity.CatalogId,
                StudentId = entity.Id,
                PersonId = entity.PersonId,
                StartTermId = entity.StartTermId,
                GradeLevelId = entity.GradeLevelId,
                ShiftId = entity.ShiftId,
                StatusId = entity.StatusId,
                FeeScheduleId = entity.FeeScheduleId,
                DateEffective = DateTimeOffset.Now,
                DateEnrolled = entity.DateEnrolled,
                ExpectedCompletionDate = entity.ExpectedCompletionDate,
                ExpectedStartDate = entity.ExpectedStartDate,
                CurrentEnrollmentLevel = entity.CurrentEnrollmentLevel ?? "N",               
            };

            // Ids 0 and 1 are the values the transfer-method radio group writes into
            // CreateNewStudentEnrollmentRecordId.
            _transferMethods.Add(new SelectOptionModel() { Id = 0, Name = _loc["UPDATE_EXISTING_STUDENT_ENROLLMENT_RECORD"] });
            _transferMethods.Add(new SelectOptionModel() { Id = 1, Name = _loc["CREATE_NEW_STUDENT_ENROLLMENT_RECORD"] });

            // The named client is disposed when the method returns. It is used only for the
            // catalog list here.
            using var client = _httpClientFactory.CreateClient("AdmissionsAPI");

            var ret = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Catalogs");
            _catalogsData = ret.ToList();

            // Replaying both handlers loads the program list and the campuses for the current
            // values. They can also change those values. For example, if the student's fee
            // schedule is 12 and the program's default is 7, FeeScheduleId ends up as 7.
            await HandleCatalogChange(programTransferEntity.CatalogId);
            await HandleProgramChange(programTransferEntity.ProgramId);
        }


        /// <summary>
        /// Any id above 0 loads that catalog's programs. Zero or less clears the program, campus,
        /// fee schedule and program list instead.
        /// </summary>
        async Task HandleCatalogChange(int id)
        {
            _selectedCatalogProgramId = id;
            programTransferEntity.CatalogId = id;

            if (id > 0)
            {

                var data  = await _catalogService.GetProgramsAsync(programTransferEntity.CatalogId);

                // Keeps active programs plus the student's current program even if it is inactive,
                // so an existing enrollment in a retired program still shows as selected.
                catalogProgramsList = data.Where(w => w.IsActive == true  || w.ProgramId == programTransferEntity.ProgramId).ToList();

                var catalog = catalogProgramsList.FirstOrDefault(w => w.ProgramId == programTransferEntity.ProgramId);
                selectedCatalogProgram = catalog;
                // When the current program is not in this catalog the selection is reset to 0,
                // which disables the campus picker.
                if(catalog == null)
                {
                    programTransferEntity.ProgramId = 0;
                }
            }
            else
            {
                selectedCatalogProgram = null;
                programTransferEntity.ProgramId = 0;
                programTransferEntity.CampusId = 0;
                catalogProgramsList = new List<CatalogProgramModel>();
                programTransferEntity.FeeScheduleId = null;
            }
        }

        /// <summary>
        /// Receives the combo box's raw value. A null value leaves everything unchanged, and so
        /// does an id that is not in catalogProgramsList.
        /// </summary>
        async Task HandleProgramChange(object value)
        {

            if(value != null)
            {
                var id = (int)value;

                selectedCatalogProgram = catalogProgramsList.FirstOrDefault(w => w.ProgramId == id);

                if (selectedCatalogProgram != null)
                {
                    _selectedCatalogProgramId = selectedCatalogProgram.Id;
                    programTransferEntity.ProgramId = selectedCatalogProgram.ProgramId;

                    // The catalog-program's own default fee schedule wins when it does not defer
                    // to the program's default and has one set. Otherwise the program's default is
                    // fetched. If neither exists, FeeScheduleId keeps its previous value.
                    if (selectedCatalogProgram.UseProgramDefaultFeeSchedule == false && selectedCatalogProgram.DefaultFeeScheduleId != null)
                    {
                        programTransferEntity.FeeScheduleId = (int)selectedCatalogProgram.DefaultFeeScheduleId;
                    }
                    else
                    {
                        var prog = await _programService.GetAsync(programTransferEntity.ProgramId);
                        if (prog != null)
                        {
                            if (prog.DefaultFeeScheduleId != null)
                            {
                                programTransferEntity.FeeScheduleId = (int)prog.DefaultFeeScheduleId;
                            }
                        }

                    }

                    // Reloads the campus list for the chosen program, keeping only active campuses
                    // sorted by name.
                    using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
                    var data = await client.GetFromJsonAsync<List<ReferenceItemModel>>($"Programs/{selectedCatalogProgram.ProgramId}/Campuses");
                    _campusesData = data.Where(w => w.IsActive == true).OrderBy(o => o.Name).ToList();
                }
            }
        }
        /// <summary>
        /// Loads the student and stores the student's institution id as the "selected-institution"
        /// user session setting. The cast to IJSInProcessRuntime works only when the JS runtime is
        /// in-process.
        /// </summary>
        async Task RefreshDetails()
        {
            entity = await _studentService.GetDetailsAsync(id);
            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("saveUserSessionSetting", "selected-institution", entity.InstitutionId.ToString());
        }
        /// <summary>
        /// Submits the whole transfer model. On success it confirms and navigates one level up. On
        /// failure it shows the response body as the error detail and stays on the form.
        /// </summary>
        async Task HandleSaveProgramEdit()
        {
            var response = await _studentService.TransferProgramAsync(programTransferEntity);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["PROGRAM_TRANSFER_SAVED"]);
                showProgramEdit = false;
                navigationManager.NavigateUpOneLevel();
            }
            else
            {
                var error = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["TRANSFER_FAILED"], error);
            }
        }
        /// <summary>
        /// Leaves without saving. Edits made to programTransferEntity are dropped along with the
        /// page.
        /// </summary>
        void HandleCancelProgramEdit()
        {
            showProgramEdit = false;
            navigationManager.NavigateUpOneLevel();
        }
        /// <summary>
        /// Requests the fee schedule list for the combo box, passing true and the student's current
        /// fee schedule id. It must run after RefreshDetails.
        /// </summary>
        async Task GetFeeSchedules()
        {
            _feeSchedulesData = await _feeService.GetFeeSchedulesAsync(true, entity.FeeScheduleId);
        }
    }
}
