/*
 * Loads a student's financial-aid enrollment record (the shopping sheet) together with the
 * applicant data, lets the user choose external calendar, pace and cost schedule options, and
 * saves it back. OnInitializedAsync reads the "studentfirstfa" integration preference into
 * _useDja, then ReloadEntity fetches mappings, the student map, the applicant, the sheet,
 * calendars and identifiers. When _useDja is on, ReloadEntity also fetches the lead, ISIRs, budget
 * calendars, paces and cost schedules, and then the fixed option lists and the advisor. The change
 * handlers mutate the shared shoppingSheet model and rely on entity, newLeafAcademicCalendarsData
 * and shoppingSheetData, so ReloadEntity must have run first. SaveItem sends the model with PUT or
 * POST, chosen by its Id. Load failures gather in errorMessages and are raised as notifications at
 * the end of each reload.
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
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using IAdvisorsService = WelreVio.Sis.WebApp.Shared.Services.FinancialAid.IAdvisorsService;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.FinancialAid
{
    public partial class StudentFinancialAidEnrollmentInfo
    {
        /// <summary>
        /// Compared with _studentId in OnParametersSetAsync to detect that the page was pointed at
        /// another student.
        /// </summary>
        [Parameter]
        public int StudentId { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Invoked with StudentId only after a save returns 200 OK.
        /// </summary>
        [Parameter]
        public EventCallback<int> OnSaved { get; set; }

        /// <summary>
        /// Copied from IsEnabled of the "studentfirstfa" preference. It gates the lead, ISIR,
        /// budget calendar, pace and cost schedule lookups in ReloadEntity and
        /// HandleAcademicCalendarChanged.
        /// </summary>
        private bool _useDja { get; set; }
        /// <summary>
        /// Holds the subset of allAcademicCalendars whose ProgramId equals the applicant's
        /// ProgramId, with a null ProgramId treated as 0.
        /// </summary>
        private List<AcademicCalendarListModel> academicCalendarsData { get; set; }
        private List<AcademicCalendarListModel> allAcademicCalendars { get; set; }
        private Lead finAidLead { get; set; }
        private bool loaderVisible { get; set; }
        private string loaderText { get; set; }
        /// <summary>
        /// Set to empty text when ISIRs are found and to localized guidance when the SSN is missing
        /// or no ISIRs come back. It is left untouched when _useDja is off.
        /// </summary>
        private string isirMessage { get; set; }
        private bool _showValidationErrorMessages { get; set; }
        /// <summary>
        /// Holds the StudentId most recently loaded, so a parameter update that keeps the same id
        /// does not trigger a reload.
        /// </summary>
        private int _studentId { get; set; }
        /// <summary>
        /// Set to true only for the duration of SaveItem.
        /// </summary>
        private bool _isLoading { get; set; }
        /// <summary>
        /// Display text written by SetServicerIds: either the mapped id or a localized
        /// sync-required message.
        /// </summary>
        private string studentId { get; set; }
        private string enrollmentId { get; set; }
        /// <summary>
        /// Set to true while budget lookups against _newLeafService are in flight and reset to
        /// false once they finish.
        /// </summary>
        private bool callingNewLeafService { get; set; }

        [Inject]
        private INotificationService _notificationService { get; set; }

        [Inject]
        private IAdvisorsService _advisorsService { get; set; }

        [Inject]
        private IStudentsService _studentsService { get; set; }

        [Inject]
        private IAcademicCalendarsService _academicCalendarService { get; set; }

        [Inject]
        private IIntegrationSectionsService _integrationService { get; set; }

        [Inject]
        private ITermsService _termService { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Inject]
        private INewLeafIntegrationService _newLeafService { get; set; }

        [Inject]
        private ISponsorsService _sponsorService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IApplicantsService _applicantService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Holds the applicant record. Its PersonId, ProgramId and CampusId drive most of the
        /// lookups in ReloadEntity.
        /// </summary>
        private ApplicantEditModel entity { get; set; } = new ApplicantEditModel();
        /// <summary>
        /// Holds the model being edited and saved. An Id greater than 0 makes SaveItem use PUT
        /// instead of POST.
        /// </summary>
        private StudentShoppingSheetEditModel shoppingSheet { get; set; } = new StudentShoppingSheetEditModel();
        private List<ReferenceItemModel> programsData { get; set; } = new List<ReferenceItemModel>();
        private List<TermListModel> termsData { get; set; } = new List<TermListModel>();
        private List<ReferenceItemModel> studentLivesWithData { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> campusTypeData { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> livingSituationData { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> mealPlanData { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> transportationData { get; set; } = new List<ReferenceItemModel>();
        private List<IsirListModel> isirList { get; set; } = new List<IsirListModel>();
        private List<ReferenceItemModel> eligibilityData { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> yesNoData { get; set; } = new List<ReferenceItemModel>();
        private List<ProgramMappingModel> programMappings { get; set; } = new List<ProgramMappingModel>();
        private List<TermMappingModel> termMappings { get; set; } = new List<TermMappingModel>();
        private List<NewLeafAcademicCalendar> newLeafAcademicCalendarsData { get; set; } = new List<NewLeafAcademicCalendar>();
        private List<ShoppingSheet> shoppingSheetData { get; set; } = new List<ShoppingSheet>();
        /// <summary>
        /// Replaced in ReloadEntity and HandleAcademicCalendarChanged by the matching calendar, or
        /// by a placeholder whose ProgramType is empty so the StartsWith("Term") checks are false.
        /// </summary>
        private NewLeafAcademicCalendar selectedAcademicCalendar { get; set; } = new NewLeafAcademicCalendar();
        private List<PaceManager> pacesData { get; set; } = new List<PaceManager>();
        private List<CostManager> costSchedulesData { get; set; } = new List<CostManager>();
        private List<TermCostManager> termCostSchedulesData { get; set; } = new List<TermCostManager>();
        private List<IsirSummaryModel> applicantIsirs { get; set; } = new List<IsirSummaryModel>();
        /// <summary>
        /// Holds the person identifiers. Only the entry with code SSN is used, for the lead and
        /// ISIR lookups.
        /// </summary>
        private List<PersonIdentifierModel> _identificationTypes = new List<PersonIdentifierModel>();
        private List<AdvisorListModel> _advisorsData { get; set; } = new List<AdvisorListModel>();
        /// <summary>
        /// Its CustomFields entry "Front End URL" supplies the base address for the view-link
        /// handlers at the end of the class.
        /// </summary>
        private IntegrationPreferenceModel _faSettings { get; set; } = new IntegrationPreferenceModel();
        /// <summary>
        /// Toggled between "div-visible" and "div-hidden". It is hidden whenever an external
        /// shopping sheet is linked.
        /// </summary>
        private string requiredClass { get; set; } = "div-visible";
        /// <summary>
        /// Becomes "div-visible" when the selected calendar's ProgramType starts with "Term".
        /// </summary>
        private string termBased { get; set; } = "div-hidden";
        private TelerikForm _cfpForm { get; set; } = new TelerikForm();
        /// <summary>
        /// Collects load failures. ReloadEntity turns each entry into a notification, and
        /// OnInitializedAsync shows a summary error when the list is non-empty.
        /// </summary>
        private List<string> errorMessages { get; set; } = new List<string>();
        /// <summary>
        /// Reported as notifications only when _useDja is on. It is also checked by
        /// OnInitializedAsync.
        /// </summary>
        private List<string> djaErrorMessages { get; set; } = new List<string>();
        /// <summary>
        /// Re-read after a successful save so that SetServicerIds shows current ids.
        /// </summary>
        private StudentMap studentMap { get; set; } = new StudentMap();

        /// <summary>
        /// The preference must be read before ReloadEntity, because ReloadEntity branches on
        /// _useDja. Recording _studentId first keeps OnParametersSetAsync, which runs after
        /// initialization, from loading the same student a second time.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _studentId = StudentId;
            var integrationSection = await _integrationService.GetIntegrationPreferencesAsync(3);
            // When no preference has code "studentfirstfa", a fresh model stands in so the
            // IsEnabled read below does not hit null.
            _faSettings = integrationSection.IntegrationPreferences.FirstOrDefault(w => w.Code == "studentfirstfa") ?? new IntegrationPreferenceModel();
            _useDja = _faSettings.IsEnabled;
            await ReloadEntity();
            // Shows one summary toast in addition to the per-message notifications raised inside
            // ReloadEntity.
            if (errorMessages.Count > 0 || djaErrorMessages.Count > 0)
            {
                notifier.ShowError(_loc["SELECT_NOTIFICATION_ICON"]);
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // Reloads only on an actual change; for example, StudentId moving from 12 to 15
            // reloads, while a re-render with 12 does nothing.
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await ReloadEntity();
            }
        }

        private async Task ReloadEntity()
        {
            // Shows the loader and forces a render before the first await, so the spinner appears
            // while the calls below run.
            loaderText = _loc["LOADING"];
            loaderVisible = true;
            StateHasChanged();

            // The mappings are loaded first because programMappings is needed later to derive
            // NewLeafEcarId from the applicant's program.
            programMappings = await _newLeafService.GetProgramMappings();
            termMappings = await _newLeafService.GetTermMappings();
            studentMap = await _newLeafService.GetStudentMap(StudentId);
            SetServicerIds();

            entity = await _applicantService.GetAsync(StudentId);

            // If this call fails, an empty model replaces the sheet and a message is queued, so
            // the rest of the load continues against blank values.
            var response = await _httpClientFactory.CreateClient("FinancialAidAPI").GetAsync($"Students/{StudentId}/ShoppingSheet");
            if (response.IsSuccessStatusCode)
            {
                shoppingSheet = await response.Content.ReadFromJsonAsync<StudentShoppingSheetEditModel>();
            }
            else
            {
                errorMessages.Add("Error loading Students CFP");
                shoppingSheet = new StudentShoppingSheetEditModel();
            }
            // entity.PersonId must hold a value here, because .Value throws on an empty nullable.
            shoppingSheet.PersonId = entity.PersonId.Value;

            allAcademicCalendars = await _academicCalendarService.GetListAsync();
            academicCalendarsData = allAcademicCalendars.Where(w => w.ProgramId == entity.ProgramId.GetValueOrDefault()).ToList();

            _identificationTypes = await _httpClientFactory.CreateClient("SystemConfigurationAPI")
                .GetFromJsonAsync<List<PersonIdentifierModel>>($"People/{entity.PersonId}/Identifiers");
            // The comparison upper-cases the code, so "ssn" and "Ssn" both match "SSN".
            var ssnIdentifier = _identificationTypes.FirstOrDefault(w => w.IdentificationTypeCode.ToUpper() == "SSN");

            if (_useDja)
            {
                // Without an SSN, neither the lead nor the ISIRs are looked up, and only the
                // guidance message is set.
                if (string.IsNullOrEmpty(ssnIdentifier?.IdentificationValue))
                {
                    isirMessage = _loc["SSN_IS_NEEDED_BEFORE_ISIR_S_CAN_BE_LOCATED_PLEASE_PROVIDE_A_SSN_ON_THE_IDENTIFICATION_PAGE"];
                }
                else
                {
                    // A null CampusId is passed as 0 through GetValueOrDefault.
                    finAidLead = await _newLeafService.GetLeadBySsn(ssnIdentifier.IdentificationValue, entity.CampusId.GetValueOrDefault());
                    isirMessage = "";
                    // The first argument is empty text, so the ISIR lookup here runs on the SSN
                    // alone.
                    applicantIsirs = await _newLeafService.GetIsirs("", ssnIdentifier.IdentificationValue);
                    if (applicantIsirs.Count == 0)
                    {
                        isirMessage = _loc["COULD_NOT_LOCATE_ISIRS_FOR_THIS_APPLICATION_PLEASE_CHECK_THEIR_SSN_OR_HAVE_THEM_COMPLETE_A_FAFSA"];
                    }
                }

                // Maps the applicant's program to its external id. With no mapping the result is
                // null, which skips the budget calendar and shopping sheet lookups below.
                shoppingSheet.NewLeafEcarId = programMappings.FirstOrDefault(w => w.ProgramId == entity.ProgramId.GetValueOrDefault())?.NewLeafId;

                if (shoppingSheet.NewLeafEcarId.HasValue)
                {
                    callingNewLeafService = true;
                    newLeafAcademicCalendarsData = await _newLeafService.GetBudgetAcademicCalendars(entity.CampusId.GetValueOrDefault(), shoppingSheet.NewLeafEcarId.GetValueOrDefault());
                    // A null result is replaced by an empty list so that the FirstOrDefault that
                    // follows can run; the failure is reported through errorMessages.
                    if (newLeafAcademicCalendarsData == null)
                    {
                        errorMessages.Add(_loc["NEW_LEAF_ACADEMIC_CALENDAR"]);
                        newLeafAcademicCalendarsData = new List<NewLeafAcademicCalendar>();
                    }
                    shoppingSheetData = await _newLeafService.GetStudentShoppingSheets(StudentId);
                    if (shoppingSheetData == null)
                    {
                        errorMessages.Add(_loc["NEW_LEAF_COLLEGE_FINANCING_PLAN"]);
                    }
                    callingNewLeafService = false;
                }

                // With no saved calendar, GetValueOrDefault yields Guid.Empty. The fallback
                // placeholder then has an empty ProgramType, which selects the non-term path.
                selectedAcademicCalendar = newLeafAcademicCalendarsData.FirstOrDefault(w => w.Id == shoppingSheet.NewLeafAcademicCalendar.GetValueOrDefault())
                    ?? new NewLeafAcademicCalendar { ProgramType = "", AcademicCalendarType = "New" };
                // This only switches the class to visible; otherwise termBased keeps whatever
                // value it already holds.
                if (selectedAcademicCalendar.ProgramType.StartsWith("Term"))
                {
                    termBased = "div-visible";
                }

                // A linked external sheet hides the required fields. Without one, the paces and
                // cost schedules for the saved calendar are fetched, but only when both a calendar
                // and an NewLeafEcarId exist.
                if (shoppingSheet.NewLeafShoppingSheetId.HasValue)
                {
                    requiredClass = "div-hidden";
                }
                else
                {
                    requiredClass = "div-visible";
                    if (shoppingSheet.NewLeafAcademicCalendar.HasValue && shoppingSheet.NewLeafEcarId.HasValue)
                    {
                        callingNewLeafService = true;
                        pacesData = await _newLeafService.GetBudgetPaceManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, entity.CampusId.GetValueOrDefault());
                        if (pacesData == null && !shoppingSheet.NewLeafShoppingSheetId.HasValue)
                        {
                            errorMessages.Add(_loc["NEW_LEAF_BUDGET_PACE_MANAGER"]);
                        }

                        // Term calendars draw their cost schedules from the term cost managers,
                        // and all others from the fixed cost managers.
                        if (selectedAcademicCalendar.ProgramType.StartsWith("Term"))
                        {
                            termCostSchedulesData = await _newLeafService.GetBudgetTermCostManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, entity.CampusId.GetValueOrDefault());
                            if (termCostSchedulesData.Count > 0)
                            {
                                // The first term cost schedule is preselected when none is saved,
                                // and marks the sheet as term-based. An empty result leaves the
                                // saved schedule untouched.
                                shoppingSheet.NewLeafCostSchedule ??= termCostSchedulesData.First().Id;
                                shoppingSheet.TermBased = true;
                            }
                            if (termCostSchedulesData.Count <= 0 && !shoppingSheet.NewLeafShoppingSheetId.HasValue)
                            {
                                errorMessages.Add(_loc["NEW_LEAF_BUDGET_TERM_COST_MANAGER"]);
                            }
                        }
                        else
                        {
                            costSchedulesData = await _newLeafService.GetBudgetCostManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, entity.CampusId.GetValueOrDefault());
                            if (costSchedulesData.Count > 0)
                            {
                                // Non-term calendars preselect the first fixed cost schedule when
                                // none is saved, and clear TermBased.
                                shoppingSheet.NewLeafCostSchedule ??= costSchedulesData.First().Id;
                                shoppingSheet.TermBased = false;
                            }
                            if (costSchedulesData.Count <= 0 && !shoppingSheet.NewLeafShoppingSheetId.HasValue)
                            {
                                errorMessages.Add(_loc["NEW_LEAF_BUDGET_COST_MANAGER"]);
                            }
                        }
                        callingNewLeafService = false;
                    }
                }
            }

            // The using declaration disposes this client when ReloadEntity returns.
            using var admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI");
            var programs = await admissionsClient.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Programs");
            // A null response leaves the previous programsData in place.
            if (programs != null)
            {
                programsData = programs.OrderBy(o => o.Name).ToList();
            }
            termsData = await _termService.GetListAsync();

            // Fixed option lists built on every reload. The Id values are what the form stores for
            // each choice.
            studentLivesWithData = new List<ReferenceItemModel>
            {
                new ReferenceItemModel { Name = "On Campus", Id = 0 },
                new ReferenceItemModel { Name = "At Home", Id = 1 },
                new ReferenceItemModel { Name = "Off Campus Not at Home", Id = 2 }
            };
            campusTypeData = new List<ReferenceItemModel>
            {
                new ReferenceItemModel { Name = "On Campus", Id = 0 },
                new ReferenceItemModel { Name = "Off Campus", Id = 1 }
            };
            livingSituationData = new List<ReferenceItemModel>
            {
                new ReferenceItemModel { Name = "Living Off Campus", Id = 0 },
                new ReferenceItemModel { Name = "Dependent Student Living At Home", Id = 1 },
                new ReferenceItemModel { Name = "Living On Campus With Dependents", Id = 2 },
                new ReferenceItemModel { Name = "Living On Campus Without Dependents", Id = 3 }
            };
            mealPlanData = new List<ReferenceItemModel>
            {
                new ReferenceItemModel { Name = "With Meal Plan", Id = 0 },
                new ReferenceItemModel { Name = "Without Meal Plan", Id = 1 }
            };
            transportationData = new List<ReferenceItemModel>
            {
                new ReferenceItemModel { Name = "On Campus Or Hybrid Program", Id = 0 },
                new ReferenceItemModel { Name = "Online Program", Id = 1 }
            };
            eligibilityData = new List<ReferenceItemModel>
            {
                new ReferenceItemModel { Name = "Ability To Benefit Testing Completed", Id = 0 },
                new ReferenceItemModel { Name = "Academic Transcript from 2 Year program", Id = 1 },
                new ReferenceItemModel { Name = "ATB College Credits 7/1/2012 to 6/30/2015", Id = 2 },
                new ReferenceItemModel { Name = "ATB College Credits 7/1/2015 or after", Id = 3 },
                new ReferenceItemModel { Name = "ATB College Credits before 7/1/2012", Id = 4 },
                new ReferenceItemModel { Name = "ATB Test Completed 7/1/2012 to 6/30/2015", Id = 5 },
                new ReferenceItemModel { Name = "ATB Test Completed 7/1/2015 or after", Id = 6 },
                new ReferenceItemModel { Name = "ATB Test Completed before 7/1/2012", Id = 7 },
                new ReferenceItemModel { Name = "College Credits", Id = 8 },
                new ReferenceItemModel { Name = "GED Certificate", Id = 9 },
                new ReferenceItemModel { Name = "GED Certificate or State Equivalent Test", Id = 10 },
                new ReferenceItemModel { Name = "GED Or State Authorized HS Equivalent Certificate", Id = 11 },
                new ReferenceItemModel { Name = "High School Diploma", Id = 12 },
                new ReferenceItemModel { Name = "Home Schooled", Id = 13 },
                new ReferenceItemModel { Name = "Program Leads to at Least Associates Degree and Excelled", Id = 14 },
                new ReferenceItemModel { Name = "State Authorized HS Equivalent Certificate", Id = 15 },
                new ReferenceItemModel { Name = "Testing Completed", Id = 16 }
            };
            // Yes maps to 1 and No maps to 0.
            yesNoData = new List<ReferenceItemModel>
            {
                new ReferenceItemModel { Name = "Yes", Id = 1 },
                new ReferenceItemModel { Name = "No", Id = 0 }
            };

            // Runs after the shopping sheet is loaded because it writes AdvisorId into that sheet.
            // Running it earlier would let the fetched sheet overwrite the value.
            await RefreshAdvisor();

            // Hides the loader and renders before the notifications are raised.
            loaderVisible = false;
            _isLoading = false;
            StateHasChanged();

            if (errorMessages.Count > 0)
            {
                // Each queued message becomes its own notification, stamped with the current UTC
                // time.
                foreach (var message in errorMessages)
                {
                    _notificationService.AddNotification(_loc["ERROR"], message, DateTime.UtcNow, FontIcon.ExclamationCircle, "", false, "");
                }
            }
            if (_useDja && djaErrorMessages.Count > 0)
            {
                foreach (var message in djaErrorMessages)
                {
                    _notificationService.AddNotification(_loc["ERROR"], message, DateTime.UtcNow, FontIcon.ExclamationCircle, "", false, "");
                }
            }
        }

        /// <summary>
        /// Produces display strings for the two external ids. When an id's string form is empty or
        /// whitespace, as a nullable with no value renders, or when the map is null, localized
        /// sync-required text is shown instead.
        /// </summary>
        private void SetServicerIds()
        {
            if (studentMap is not null && !string.IsNullOrWhiteSpace(studentMap.NewLeafId.ToString()))
            {
                studentId = studentMap.NewLeafId.ToString();
            }
            else
            {
                studentId = _loc["STUDENT_SYNCREQUIRED"];
            }

            if (studentMap is not null && !string.IsNullOrWhiteSpace(studentMap.NewLeafEnrollmentId.ToString()))
            {
                enrollmentId = studentMap.NewLeafEnrollmentId.ToString();
            }
            else
            {
                enrollmentId = _loc["STUDENT_ENROLLMENT_SYNCREQUIRED"];
            }
        }

        /// <summary>
        /// Keeps only advisors in the "financialaid" area, with duplicates by Id collapsed to their
        /// first occurrence. The first assigned advisor of the student in that area then sets
        /// AdvisorId. With none assigned, the existing AdvisorId is kept.
        /// </summary>
        private async Task RefreshAdvisor()
        {
            var advisors = await _advisorsService.GetListAsync();
            _advisorsData = advisors.Where(w => w.AdvisementArea == "financialaid").DistinctBy(a => a.Id).ToList();
            var studentAdvisors = await _studentsService.GetStudentAdvisorsAsync(StudentId);
            var advisor = studentAdvisors.FirstOrDefault(w => w.AdvisementArea == "financialaid");
            if (advisor != null)
            {
                shoppingSheet.AdvisorId = advisor.Id;
            }
        }

        private void AdvisorChangedHandler(object value)
        {
            // A value that is not an int becomes null through the as cast, which clears the
            // advisor.
            shoppingSheet.AdvisorId = value as int?;
        }

        private void HandleAcademicCalendarIdChanged(int? id)
        {
            shoppingSheet.AcademicCalendarId = id;
        }

        /// <summary>
        /// Links or unlinks an external sheet and copies its values into the model. The calendar
        /// change runs first because it resets NewLeafPace and NewLeafCostSchedule to the first
        /// available entries. The copies that follow then restore the sheet's own pace and cost
        /// schedule. A null id only unlinks the sheet and shows the required fields; the copied
        /// values stay.
        /// </summary>
        private async Task HandleShoppingSheetChanged(Guid? id)
        {
            shoppingSheet.NewLeafShoppingSheetId = id;
            if (id.HasValue)
            {
                var selectedSheet = shoppingSheetData.FirstOrDefault(w => w.Id == id);
                if (selectedSheet != null)
                {
                    await HandleAcademicCalendarChanged(selectedSheet.AcId);
                    shoppingSheet.NewLeafPace = selectedSheet.PaceId;
                    shoppingSheet.HoursGiven = selectedSheet.HoursGiven;
                    shoppingSheet.WeeksGiven = selectedSheet.WeeksGiven;
                    shoppingSheet.HoursToDate = selectedSheet.HoursToDate;
                    shoppingSheet.NewLeafCostSchedule = selectedSheet.CostId;
                    shoppingSheet.NewLeafStartTermPeriodId = selectedSheet.StartingTermPeriodId;
                }
            }

            if (!shoppingSheet.NewLeafShoppingSheetId.HasValue)
            {
                requiredClass = "div-visible";
            }
            else
            {
                requiredClass = "div-hidden";
            }
        }

        private async Task HandleAcademicCalendarChanged(Guid? id)
        {
            // Unlike ReloadEntity, this handler overwrites any previous pace and cost schedule
            // selection with the first entry returned, rather than keeping a saved one.
            shoppingSheet.NewLeafAcademicCalendar = id;
            selectedAcademicCalendar = newLeafAcademicCalendarsData.FirstOrDefault(w => w.Id == shoppingSheet.NewLeafAcademicCalendar.GetValueOrDefault())
                ?? new NewLeafAcademicCalendar { ProgramType = "", AcademicCalendarType = "New" };

            if (selectedAcademicCalendar.ProgramType.StartsWith("Term"))
            {
                termBased = "div-visible";
            }
            else
            {
                termBased = "div-hidden";
            }
            // Renders the new term/non-term visibility before the lookups below are awaited.
            StateHasChanged();

            // Clears the fixed cost schedules and paces so that stale options for the previous
            // calendar are not shown while new ones load.
            costSchedulesData = new List<CostManager>();
            pacesData = new List<PaceManager>();

            if (_useDja)
            {
                loaderText = "Loading Financial Aid Options...";
                loaderVisible = true;
                callingNewLeafService = true;

                // These calls read NewLeafEcarId.Value, so they rely on ReloadEntity having set it
                // from the program mapping.
                if (shoppingSheet.NewLeafAcademicCalendar.HasValue)
                {
                    pacesData = await _newLeafService.GetBudgetPaceManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, entity.CampusId.GetValueOrDefault());
                    if (pacesData.Count > 0)
                    {
                        shoppingSheet.NewLeafPace = pacesData.First().Id;
                    }

                    if (selectedAcademicCalendar.ProgramType.StartsWith("Term"))
                    {
                        termCostSchedulesData = await _newLeafService.GetBudgetTermCostManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, entity.CampusId.GetValueOrDefault());
                        if (termCostSchedulesData.Count > 0)
                        {
                            shoppingSheet.NewLeafCostSchedule = termCostSchedulesData.First().Id;
                            shoppingSheet.TermBased = true;
                        }
                    }
                    else
                    {
                        costSchedulesData = await _newLeafService.GetBudgetCostManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, entity.CampusId.GetValueOrDefault());
                        if (costSchedulesData.Count > 0)
                        {
                            shoppingSheet.NewLeafCostSchedule = costSchedulesData.First().Id;
                            shoppingSheet.TermBased = false;
                        }
                    }
                }
                else
                {
                    // With no calendar selected, the pace and cost schedule are cleared, since
                    // both depend on the calendar.
                    shoppingSheet.NewLeafPace = null;
                    shoppingSheet.NewLeafCostSchedule = null;
                }

                callingNewLeafService = false;
                loaderVisible = false;
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading everything from the services.
        /// </summary>
        private async void HandleCancelClick()
        {
            await ReloadEntity();
        }

        /// <summary>
        /// Repeats the copy done by HandleShoppingSheetChanged, in the same order, without touching
        /// the link id or requiredClass.
        /// </summary>
        private async Task SetShoppingSheetData(Guid? shoppingSheetId)
        {
            if (shoppingSheetId.HasValue)
            {
                var selectedSheet = shoppingSheetData.FirstOrDefault(w => w.Id == shoppingSheetId);
                if (selectedSheet != null)
                {
                    await HandleAcademicCalendarChanged(selectedSheet.AcId);
                    shoppingSheet.NewLeafPace = selectedSheet.PaceId;
                    shoppingSheet.HoursGiven = selectedSheet.HoursGiven;
                    shoppingSheet.WeeksGiven = selectedSheet.WeeksGiven;
                    shoppingSheet.HoursToDate = selectedSheet.HoursToDate;
                    shoppingSheet.NewLeafCostSchedule = selectedSheet.CostId;
                    shoppingSheet.NewLeafStartTermPeriodId = selectedSheet.StartingTermPeriodId;
                }
            }
        }

        /// <summary>
        /// When an external sheet is linked, its values are reapplied first so that the saved
        /// record matches it. Nothing is sent unless StudentId is positive. The model is sent as a
        /// one-element list inside a RequestWrapper, with PUT for an existing Id and POST
        /// otherwise.
        /// </summary>
        private async Task SaveItem()
        {
            _isLoading = true;
            try
            {
                var client = _httpClientFactory.CreateClient("FinancialAidAPI");
                if (shoppingSheet.NewLeafShoppingSheetId.HasValue)
                {
                    await SetShoppingSheetData(shoppingSheet.NewLeafShoppingSheetId);
                }

                if (StudentId > 0)
                {
                    HttpResponseMessage response;
                    var payload = new RequestWrapper<List<StudentShoppingSheetEditModel>>(new List<StudentShoppingSheetEditModel> { shoppingSheet });
                    if (shoppingSheet.Id > 0)
                    {
                        response = await client.PutAsJsonAsync($"Students/{StudentId}/ShoppingSheet", payload);
                    }
                    else
                    {
                        response = await client.PostAsJsonAsync($"Students/{StudentId}/ShoppingSheet", payload);
                    }

                    // Only 200 counts as success; any other status, including other 2xx codes,
                    // reads the body as error text and shows it.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        notifier.ShowSuccess(_loc["SAVED"]);
                        await OnSaved.InvokeAsync(StudentId);
                        // Re-reads the student map so that the displayed servicer ids reflect the
                        // state after the save.
                        studentMap = await _newLeafService.GetStudentMap(StudentId);
                        SetServicerIds();
                    }
                    else
                    {
                        var error = await response.Content.ReadAsStringAsync();
                        notifier.ShowError($"{_loc["SAVE_FAILED"]}", error);
                        _notificationService.AddNotification(_loc["SAVE_FAILED"], "Error Saving Fa Servicer Data." + error, DateTime.UtcNow, FontIcon.ExclamationCircle, "", false, "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the console and clear the loading flag, with no toast
                // raised.
                Console.WriteLine(ex.ToString());
                _isLoading = false;
            }
            _isLoading = false;
        }

        private async Task HandleViewIsirClick(string url)
        {
            // Opens a new browser tab through JS interop. The URL is the "Front End URL" custom
            // field value with the given path appended.
            await jsRuntime.InvokeVoidAsync("open", _faSettings.CustomFields.FirstOrDefault(w => w.FieldName == "Front End URL").FieldValue + url, "_blank");
        }

        private async Task HandleViewFaLeadClick(string url)
        {
            // Uses the same base address as the ISIR link, so both handlers open the same site
            // with different paths.
            await jsRuntime.InvokeVoidAsync("open", _faSettings.CustomFields.FirstOrDefault(w => w.FieldName == "Front End URL").FieldValue + url, "_blank");
        }
    }
}
