/*
 * Lets staff view and edit a student's admissions application, backed by the applicant, advisor,
 * sponsor, catalog, program and fee-schedule services plus the named "AdmissionsAPI" HTTP client.
 * ReloadEntity loads the applicant, the default institution and every dropdown list. It runs on
 * first render and again whenever the route's StudentId changes. The change handlers keep catalog,
 * catalog program, program, campus, fee schedule and sponsor discount consistent with one another.
 * SaveItem normalizes those links, saves the advisor and then the applicant, and reloads. The
 * token and password handlers act on the applicant portal account using entity.Id and the
 * passwordModel that ReloadEntity seeds from the loaded applicant.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net;
using System.Net.Http.Json;
using System.Web;
using Telerik.Blazor.Components;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;
using IProgramsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions
{
    [Route("/students/{StudentId:int}/application")]
    [Layout(typeof(StudentLayout))]
    public partial class ApplicantApplication : ComponentBase
    {
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }
        [Inject]
        private IGradeScalesService _gradeScalesService { get; set; }
        [Inject]
        private IProgramsService _programService { get; set; }
        [Inject]
        private IInstitutionsService _institutionService { get; set; }
        [Inject]
        private ICatalogsService _catalogService { get; set; }
        [Inject]
        private IAdvisorsService _advisorsService { get; set; }
        [Inject]
        private IFeeSchedulesService _feeService { get; set; }
        [Inject]
        private ISponsorsService _sponsorService { get; set; }
        [Inject]
        private ILeadSourcesService _leadSourceService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IStudentsService _studentService { get; set; }
        [Inject]
        private IApplicantsService _applicantService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter]
        public int StudentId { get; set; } = 0;

        [Parameter]
        public EventCallback<int> OnSaved { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public StudentHeader studentHeaderRef { get; set; }

        /// <summary>
        /// The form's bound applicant; replaced wholesale by each ReloadEntity, so handlers must
        /// read it fresh rather than cache references.
        /// </summary>
        private ApplicantEditModel entity { get; set; } = new();
        private PasswordModel passwordModel { get; set; } = new();
        /// <summary>
        /// Holds the catalog program Id picked in the program dropdown, which is not the program's
        /// own Id.
        /// </summary>
        private int _selectedCatalogProgramId { get; set; }
        private List<CatalogProgramModel> catalogProgramsList { get; set; } = new();
        private CatalogProgramModel selectedCatalogProgram { get; set; } = new();
        /// <summary>
        /// Toggles the password recovery panel; set back to false after a successful change or a
        /// cancel.
        /// </summary>
        private bool _passwordRecoverScreen { get; set; } = false;
        //Data Sources
        private List<ReferenceItemModel> _campusesData { get; set; } = new();
        private List<ReferenceItemModel> _termsData { get; set; } = new();
        private List<ReferenceItemModel> _catalogsData { get; set; } = new();
        private List<FeeScheduleListModel> _feeSchedulesData { get; set; } = new();
        private List<AdvisorEditModel> _advisorsData { get; set; } = new();
        /// <summary>
        /// All advisors currently assigned to the student across areas; ReloadEntity picks the
        /// admissions one from it to preselect AdvisorId.
        /// </summary>
        private List<AdvisorListModel> _studentCurrentAdvisorList = new();

        private List<ReferenceItemModel> _shiftsData { get; set; } = new();
        private List<SponsorListModel> _sponsorsData { get; set; } = new();
        private List<LeadSourceListModel> _leadSourcesData { get; set; } = new();
        private List<SponsorDiscountListModel> _sponsorDiscountsData { get; set; } = new();
        private List<ReferenceItemModel> _admissionTypesData { get; set; } = new();
        private List<ReferenceItemModel> _applicantTypesData { get; set; } = new();
        private List<ReferenceItemModel> _interestsData { get; set; } = new();

        private InstitutionModel _institution { get; set; }

        /// <summary>
        /// True only when both the institution has a portal URL and the applicant has a token;
        /// TokenUrl and the copy/open actions depend on it.
        /// </summary>
        private bool HasToken
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_institution?.ApplicantPortalUrl))
                    return false;

                return !string.IsNullOrWhiteSpace(entity?.AuthToken);
            }
        }

        /// <summary>
        /// Requires both fields non-blank and equal under ordinal, case-sensitive comparison, so
        /// "abc" and "ABC" do not qualify.
        /// </summary>
        private bool PasswordChangeReady
        {
            get
            {
                return !string.IsNullOrWhiteSpace(passwordModel.Password)
                    && !string.IsNullOrWhiteSpace(passwordModel.ConfirmPassword)
                    && passwordModel.Password == passwordModel.ConfirmPassword;
            }
        }

        private bool _submittingPasswordChange { get; set; }
        private bool _changingToken { get; set; }

        /// <summary>
        /// Builds the portal URL, then "/continue-app/", the URL-encoded token, "/?instid=" and the
        /// applicant's institution id. Encoding keeps characters such as '/' or '+' in the token
        /// inside one path segment. Returns an empty string when HasToken is false.
        /// </summary>
        private string TokenUrl
        {
            get
            {
                if (!HasToken)
                    return "";

                return $"{_institution?.ApplicantPortalUrl}/continue-app/{HttpUtility.UrlEncode(entity?.AuthToken)}/?instid={entity?.InstitutionId}";
            }
        }

        private string tokenValue { get; set; } = "";

        private bool _sendingEmail { get; set; }

        /// <summary>
        /// Remembers which student was last loaded so OnParametersSetAsync reloads only when the
        /// route moves to another student.
        /// </summary>
        private int _studentId { get; set; }
        private bool _loading { get; set; }

        /// <summary>
        /// Recording the id before loading means the OnParametersSetAsync that follows
        /// initialization sees no change and does not load a second time.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _studentId = StudentId;
            await ReloadEntity();
        }

        /// <summary>
        /// Blazor reuses this component when the route switches students; entity is reset so the
        /// previous student's values are not shown while the new ones load.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (StudentId != _studentId)
            {
                _studentId = StudentId;

                entity = new();

                await ReloadEntity();
            }
        }

        /// <summary>
        /// Any failure during loading is reported through the notifier; a failed call leaves earlier
        /// lists and entity values in place, and _loading is still cleared in finally so the spinner
        /// always goes away.
        /// </summary>
        private async Task ReloadEntity()
        {
            _loading = true;
            try
            {
                // Loaded first because later steps read SponsorId, CatalogId, ProgramId,
                // FeeScheduleId and LeadSourceId from it.
                entity = await _applicantService.GetAsync(StudentId);

                _institution = await _institutionService.GetDefaultAsync();

                // Seeds the password model so password changes and recovery target this
                // applicant's email and current token.
                passwordModel.PersonalEmailAddress = entity.PersonalEmailAddress;
                passwordModel.Token = entity.AuthToken;

                // Keeps only admissions-area advisors, each pre-shaped as a save request in
                // replace mode ("R"), marked primary and listing this student. DistinctBy keeps
                // the first entry per advisor Id.
                _advisorsData = (await _advisorsService.GetListAsync())
                       .Where(w => w.AdvisementArea == "admissions")
                       .Select(a => new AdvisorEditModel
                       {
                           Name = a.Name,
                           Id = a.Id,
                           AdvisementArea = "admissions",
                           PersonId = a.PersonId,
                           AddOrReplace = "R",
                           IsPrimary = true,
                           StudentList = new List<int>
                           {
                                StudentId
                           }
                       })
                       .DistinctBy(a => a.Id).ToList();
                _studentCurrentAdvisorList = await _studentService.GetStudentAdvisorsAsync(StudentId);

                // The first admissions advisor on the student becomes the selection; AdvisorId is
                // null when there is none.
                entity.AdvisorId = _studentCurrentAdvisorList.FirstOrDefault(w => w.AdvisementArea == "admissions")?.Id;

                // One named client serves all reference calls below and is disposed when the block
                // ends.
                using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
                {
                    var types = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/ApplicantTypes");

                    var terms = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Terms");
                    // A null response leaves the previously loaded list in place; the same pattern
                    // applies to each list below.
                    if (terms != null)
                        _termsData = terms.OrderBy(o => o.Name).ToList();

                    var catalogs = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Catalogs");
                    if (catalogs != null)
                        _catalogsData = catalogs.OrderBy(o => o.Name).ToList();

                    var shifts = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Shifts");
                    if (shifts != null)
                        _shiftsData = shifts.OrderBy(o => o.Name).ToList();

                    var admissionTypes = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/AdmissionsTypes");
                    if (admissionTypes != null)
                        _admissionTypesData = admissionTypes.OrderBy(o => o.Name).ToList();

                    var applicantTypes = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/ApplicantTypes");
                    if (applicantTypes != null)
                        _applicantTypesData = applicantTypes.OrderBy(o => o.Name).ToList();

                    var interests = await client.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/Interests");
                    if (interests != null)
                        _interestsData = interests.OrderBy(o => o.Name).ToList();

                    _sponsorsData = await _sponsorService.GetListAsync();
                    if (entity.SponsorId.HasValue)
                    {
                        _sponsorDiscountsData = await _sponsorService.GetDiscountsListAsync(entity.SponsorId.Value);
                    }

                    // With a catalog, the program choices come from that catalog. Inactive entries
                    // are dropped unless they are the applicant's current program, so an existing
                    // selection still displays. If ProgramId is null, GetValueOrDefault yields 0,
                    // which leaves effectively only active entries.
                    if (entity.CatalogId.HasValue)
                    {
                        var leadCatalogPrograms = await _catalogService.GetProgramsAsync(entity.CatalogId.Value);
                        catalogProgramsList = leadCatalogPrograms.Where(w => w.IsActive || w.ProgramId == entity.ProgramId.GetValueOrDefault()).ToList();

                        _feeSchedulesData = await _feeService.GetListAsync(true, entity.FeeScheduleId);
                    }
                    else if (entity.ProgramId.HasValue)
                    {
                        catalogProgramsList = new();
                        var leadPrograms = await _programService.GetAsync(entity.ProgramId.Value);
                        catalogProgramsList.Add(new CatalogProgramModel
                        {
                            Code = leadPrograms.Code,
                            Name = leadPrograms.Name,
                            Id = leadPrograms.Id,
                            ProgramId = leadPrograms.Id
                        });
                        entity.CatalogProgramId = entity.ProgramId;
                    }

                    // Campuses belong to a program, so with no program the campus is cleared
                    // instead of loaded.
                    if (entity.ProgramId.HasValue)
                    {
                        var campuses = await client.GetFromJsonAsync<List<ReferenceItemModel>>($"Programs/{entity.ProgramId}/Campuses");
                        _campusesData = campuses.Where(w => w.IsActive).OrderBy(o => o.Name).ToList();
                    }
                    else
                    {
                        entity.CampusId = null;
                    }

                    // Fills a missing catalog-program link by matching both the program and the
                    // catalog. For example, program 5 in catalog 3 picks the entry with ProgramId
                    // 5 and CatalogId 3.
                    if (entity.CatalogId.HasValue && entity.ProgramId.HasValue && !entity.CatalogProgramId.HasValue)
                    {
                        var catalog = catalogProgramsList.FirstOrDefault(x => x.ProgramId == entity.ProgramId.Value && x.CatalogId == entity.CatalogId.Value);
                        if (catalog != null)
                        {
                            entity.CatalogProgramId = catalog.Id;
                        }
                    }

                    _leadSourcesData = await _leadSourceService.GetListAsync(activeOnly: true, id: entity.LeadSourceId);
                }
            }
            catch (Exception ex)
            {
                notifier?.ShowError(ex.Message);
            }
            finally
            {
                _loading = false;
            }
        }

        private void HandleLeadSourceChanged(int? id)
        {
            entity.LeadSourceId = id;
        }

        /// <summary>
        /// Reloads discounts for a newly chosen sponsor. Clearing the sponsor empties the list and
        /// clears the discount; choosing another sponsor keeps the current discount id.
        /// </summary>
        private async Task HandleSponsorChanged(int? id)
        {
            entity.SponsorId = id;

            if (id != null)
            {
                _sponsorDiscountsData = await _sponsorService.GetDiscountsListAsync(id.Value);
            }
            else
            {
                _sponsorDiscountsData = new List<SponsorDiscountListModel>();
                entity.SponsorDiscountId = null;
            }
        }

        private void HandleSponsorDiscountChanged(int? id)
        {
            entity.SponsorDiscountId = id;
        }

        private void HandleAdmissionTypeChanged(int? id)
        {
            entity.AdmissionsTypeId = id;
        }

        private void HandleApplicantTypeChanged(int? id)
        {
            entity.ApplicantTypeId = id;
        }

        /// <summary>
        /// Choosing a catalog reloads fee schedules and the catalog's programs. It then relinks
        /// CatalogProgramId to the entry for the current program, or sets it to null when the new
        /// catalog lacks that program. Clearing the catalog clears program, campus, fee schedule
        /// and both lists, since all of them depend on the catalog.
        /// </summary>
        private async Task HandleCatalogChange(int? id)
        {
            entity.CatalogId = id;

            if (id != null)
            {
                _feeSchedulesData = await _feeService.GetListAsync(true, entity.FeeScheduleId);

                var leadCatalogPrograms = await _catalogService.GetProgramsAsync(entity.CatalogId.Value);
                catalogProgramsList = leadCatalogPrograms.Where(w => w.IsActive || w.ProgramId == entity.ProgramId.GetValueOrDefault()).ToList();

                var vv = catalogProgramsList.FirstOrDefault(w => w.ProgramId == entity.ProgramId);
                if (vv != null)
                {
                    entity.CatalogProgramId = vv.Id;
                }
                else
                {
                    entity.CatalogProgramId = null;
                }
            }
            else
            {
                entity.CatalogProgramId = null;
                entity.ProgramId = null;
                entity.CampusId = null;

                _feeSchedulesData = new();
                catalogProgramsList = new();
                entity.FeeScheduleId = null;
            }
        }

        /// <summary>
        /// The value is a catalog program Id converted with Convert.ToInt32; an Id not found in the
        /// list changes nothing. Campus is cleared because the campus list is reloaded per program
        /// below.
        /// </summary>
        private async Task HandleProgramChange(object value)
        {
            if (value != null)
            {
                _selectedCatalogProgramId = Convert.ToInt32(value);
                selectedCatalogProgram = catalogProgramsList.FirstOrDefault(w => w.Id == _selectedCatalogProgramId);

                if (selectedCatalogProgram != null)
                {
                    entity.ProgramId = selectedCatalogProgram.ProgramId;
                    entity.CatalogProgramId = selectedCatalogProgram.Id;
                    entity.CampusId = null;

                    // Uses the catalog program's own default when it opts out of the program
                    // default and has one; for example, false with 12 gives fee schedule 12.
                    // Otherwise it uses the program's default, and if that is absent the current
                    // FeeScheduleId stays.
                    if (selectedCatalogProgram.UseProgramDefaultFeeSchedule == false && selectedCatalogProgram.DefaultFeeScheduleId != null)
                    {
                        entity.FeeScheduleId = selectedCatalogProgram.DefaultFeeScheduleId.Value;
                    }
                    else
                    {
                        var leadPrograms = await _programService.GetAsync(entity.ProgramId.Value);
                        if (leadPrograms != null && leadPrograms.DefaultFeeScheduleId.HasValue)
                        {
                            entity.FeeScheduleId = leadPrograms.DefaultFeeScheduleId.Value;
                        }
                    }

                    using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
                    {
                        var campuses = await client.GetFromJsonAsync<List<ReferenceItemModel>>($"Programs/{selectedCatalogProgram.ProgramId}/Campuses");
                        _campusesData = campuses.Where(w => w.IsActive).OrderBy(o => o.Name).ToList();
                    }
                }
            }
        }

        private void ReturnToList()
        {
            _navigationManager.NavigateTo($"/students/{StudentId}/Summary");
        }

        /// <summary>
        /// Only runs for a positive StudentId. The advisor is saved first, through a separate call,
        /// then the program links are normalized and the applicant is updated.
        /// </summary>
        private async Task SaveItem()
        {
            if (StudentId > 0)
            {
                HttpResponseMessage response;
                if (entity.AdvisorId != null)
                {
                    // The selected advisor must appear in the admissions list built by
                    // ReloadEntity; otherwise no advisor save is sent.
                    var sl = _advisorsData.FirstOrDefault(w => w.Id == entity.AdvisorId.Value);
                    if (sl != null)
                    {
                        sl.AddOrReplace = "R";
                        sl.StudentList.Add(StudentId);
                        await _studentService.SaveAdvisorAsync(StudentId, sl.PersonId, sl);
                    }
                }

                // No catalog plus CatalogProgramId equal to ProgramId marks the entry built by
                // ReloadEntity, so the link is dropped before sending. For example, ProgramId 5
                // with CatalogProgramId 5 sends CatalogProgramId null.
                if (entity.CatalogId == null && entity.ProgramId != null && entity.CatalogProgramId != null && entity.ProgramId.Value == entity.CatalogProgramId.Value)
                    entity.CatalogProgramId = null;

                // With a catalog but no catalog-program link, the program is dropped, so a saved
                // program is always one linked through the chosen catalog.
                if (entity.CatalogId != null && entity.CatalogProgramId == null && entity.ProgramId != null)
                    entity.ProgramId = null;

                response = await _applicantService.UpdateAsync(entity);

                // Only status 200 counts as success; any other status shows the response body as
                // error detail.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    notifier.ShowSuccess(_loc["APPLICATION_SAVED"]);
                    await OnSaved.InvokeAsync(StudentId);
                    await studentHeaderRef.RefreshStudentHeader();
                    // Reloading pulls the saved state back from the server, including the advisor
                    // assignment saved above.
                    await ReloadEntity();
                }
                else
                {
                    var content = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["SAVE_FAILED"], content);
                }
            }
        }

        /// <summary>
        /// Copies TokenUrl, which is empty when HasToken is false, through a browser function
        /// invoked by name.
        /// </summary>
        private async Task HandleCopyAuthToken()
        {
            await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", TokenUrl);
            notifier.ShowSuccess(_loc["PASSWORD_RECOVERY_LINK_COPIED"]);
        }

        private async Task HandleOpenAuthToken()
        {
            // Calls the browser's window.open with the token link in a new tab.
            await _jsRuntime.InvokeVoidAsync("open", TokenUrl, "_blank");
        }

        /// <summary>
        /// Sends the email, token and both passwords for this applicant. On success the typed
        /// passwords are cleared and the panel closes; on failure they stay so the user can retry.
        /// </summary>
        private async Task HandleChangePasswordSave()
        {
            if (StudentId > 0)
            {
                var response = await _applicantService.PutApplicantPasswordAsync(entity.Id, passwordModel);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    notifier.ShowSuccess(_loc["PASSWORD_CHANGED"]);
                    _passwordRecoverScreen = false;
                    passwordModel.Password = string.Empty;
                    passwordModel.ConfirmPassword = string.Empty;
                }
                else
                {
                    var content = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["SAVE_FAILED"], content);
                }
            }
        }

        /// <summary>
        /// The response body is read before the status check because on success it is the new
        /// token. It is copied into both entity and passwordModel so TokenUrl and later password
        /// changes use it. On failure the old token stays, and _changingToken is cleared in both
        /// cases.
        /// </summary>
        private async Task HandleChangeToken()
        {
            _changingToken = true;

            HttpResponseMessage response;

            if (StudentId > 0)
            {
                response = await _applicantService.PostApplicantTokenAsync(entity.Id);
                var content = await response.Content.ReadAsStringAsync();

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    notifier.ShowSuccess(_loc["TOKEN_CHANGED"]);

                    entity.AuthToken = content;
                    passwordModel.Token = entity.AuthToken;
                }
                else
                    notifier.ShowError(_loc["CHANGE_FAILED"]);
            }

            _changingToken = false;
        }

        /// <summary>
        /// _sendingEmail stays true for the duration of the request and is cleared afterward,
        /// whether the send succeeds or fails.
        /// </summary>
        private async Task HandleSendPasswordEmail()
        {
            _sendingEmail = true;

            if (StudentId > 0)
            {
                var response = await _applicantService.PostPasswordRecoveryEmailAsync(entity.Id);

                if (response.StatusCode == HttpStatusCode.OK)
                    notifier.ShowSuccess(_loc["PASSWORD_RECOVERY_EMAIL_SENT"]);
                else
                {
                    var content = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["EMAIL_FAILED"], content);
                }
            }

            _sendingEmail = false;
        }

        /// <summary>
        /// Clears only the typed passwords so reopening the panel starts blank; the email and token
        /// stay as loaded.
        /// </summary>
        private void HandleCancelPasswordRecovery()
        {
            _passwordRecoverScreen = false;
            passwordModel.Password = string.Empty;
            passwordModel.ConfirmPassword = string.Empty;
        }
    }
}
