/*
 * Backs a page for viewing, creating and editing one admissions lead, and for linking that lead to
 * an existing person or student. When the page opens, it loads and sorts the dropdown lists, then
 * loads the lead itself, or starts a blank one when the route id is 0. Saving sends the lead to
 * the lead service. A bad-request reply that carries a "409" error key opens the link window
 * instead of showing an error. The link window fills foundPersonId and foundStudentId, either from
 * a student-number search or from the matches grid, and HandleSaveLink sends them.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using System.Net;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using System.Net.Http.Json;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.Leads
{
    [Route("/admissions/leads/{id:int}")]
    public partial class LeadDetails
	{
        /// <summary>
        /// These found-target fields are shared by the search, the match selection and the link
        /// save. A reset stores 0 in foundPersonId but null in foundStudentId, and HandleSaveLink
        /// sends either one as 0.
        /// </summary>
        private int? foundPersonId;
        private int? foundStudentId;
        bool showLinkWindow = false;
        /// <summary>
        /// Built by SaveItem when a duplicate is reported; it lists the localized names of the
        /// fields that are checked for duplicates.
        /// </summary>
        private string duplicateErrors = string.Empty;

        /// <summary>
        /// The lead id from the route; 0 means a new lead, which decides between add and update in
        /// SaveItem and what ReloadEntity loads.
        /// </summary>
        [Parameter] public int id { get; set; } = 0;
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] bool isReadonly { get; set; }
        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Replaced as a whole by ReloadEntity, SaveItem and HandleSaveLink, so any edits that were
        /// not saved are lost on each reload.
        /// </summary>
        WelreVio.Sis.WebApp.Shared.Models.Admissions.LeadEditModel entity = new LeadEditModel();
        /// <summary>
        /// Reused across openings of the link window. LinkMethod, MergeMethod and NotifyApplicant
        /// carry over until SetLinkMethod or SetNotifyApplicant change them.
        /// </summary>
        LinkLeadModel leadLinkModel = new LinkLeadModel();

        List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CampusListModel> _campusesData { get; set; } = new List<CampusListModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.Academics.ShiftModel> _shiftData { get; set; } = new List<ShiftModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.Academics.TermListModel> _termData { get; set; } = new List<TermListModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.Academics.ProgramListModel> _programsData { get; set; } = new List<ProgramListModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _ethnicityData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _nationalityData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _citizenshipData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _maritalStatusData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _raceData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _sexData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _genderData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _pronounData { get; set; } = new List<ReferenceItemModel>();
        /// <summary>
        /// Filled in OnInitializedAsync with exactly three entries, ids 1 to 3. SaveItem treats id
        /// 3, the CONVERTED entry, as needing a linked person.
        /// </summary>
        List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> _statusesData { get; set; } = new List<ReferenceItemModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CountryModel> _countriesData { get; set; } = new List<CountryModel>();
        List<AccountLedgerTransactionModel> chargeData { get; set; } = new List<AccountLedgerTransactionModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.Academics.StudentProgramEnrollmentModel> _programsList = new List<StudentProgramEnrollmentModel>();

        /// <summary>
        /// Possible student matches for a saved lead. They are reloaded after each successful save
        /// or link, and are empty for a new lead.
        /// </summary>
        List<WelreVio.Sis.WebApp.Shared.Models.Admissions.StudentMatchModel> _matchingResults = new List<StudentMatchModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.Admissions.StudentMatchModel> selectedMatchItems = new List<StudentMatchModel>();
        List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.StatusModel> _statusLists { get; set; } = new List<StatusModel>();
        string searchStudentId { get; set; } = string.Empty;
        string foundFullName = string.Empty;

        [Inject] WelreVio.Sis.WebApp.Shared.Services.Admissions.ICountriesService _countriesService { get; set; }        
        [Inject] WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService _programService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService _studentsService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.ICampusesService _campusService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IStatusesService _statusService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.Admissions.IApplicantsService _applicantService { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.Academics.ITermsService _termService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.Academics.IShiftsService _shiftService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService _institutionService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.IUserProfileService _userProfileService { get; set; }
        [Inject] System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IOrganizationsService _organizationService { get; set; }
        [Inject] WelreVio.Sis.WebApp.Shared.Services.Admissions.ILeadsService _leadService { get; set; }
        /// <summary>
        /// SaveItem and HandleSaveLink both call this, so it must point to a rendered component
        /// before either of them runs.
        /// </summary>
        WelreVio.Web.Shared.Communications.CustomFieldEntityValuesComponent customFieldValuesRef { get; set; }

        /// <summary>
        /// Loads every lookup list before ReloadEntity. This means the campus and program calls see
        /// the default CampusId and ProgramId of the initial empty model, not those of the stored
        /// lead.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // This named client serves the reference-type endpoints below, which are fetched one
            // after another.
            var client = _httpClientFactory.CreateClient("AdmissionsAPI");
            var campuses = await _campusService.GetListAsync(true, entity.CampusId);
            // Only the campus result is checked for null. With a null result, the empty list from
            // the field initializer is kept.
            if (campuses != null)
            {
                _campusesData = campuses.OrderBy(o => o.Name).ToList();
            }

            var programs = await _programService.GetListAsync(true, entity.ProgramId);
            _programsData = programs.OrderBy(o => o.Name).ToList();

            var countries = await _countriesService.GetCountriesListAsync();
            _countriesData = countries.OrderBy(o => o.Name).ToList();

            var shifts = await _shiftService.GetListAsync();
            _shiftData = shifts.OrderBy(o => o.Name).ToList();

            var terms = await _termService.GetListAsync();
            _termData = terms.OrderBy(o => o.Name).ToList();

            var ethnicities = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Ethnicities");
            _ethnicityData = ethnicities.OrderBy(o => o.Name).ToList();
            var races = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Races");
            _raceData = races.OrderBy(o => o.Name).ToList();
            var nationalities = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Nationalities");
            _nationalityData = nationalities.OrderBy(o => o.Name).ToList();
            var citizenships = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Citizenships");
            _citizenshipData = citizenships.OrderBy(o => o.Name).ToList();
            var maritalStatuses = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/MaritalStatuses");
            _maritalStatusData = maritalStatuses.OrderBy(o => o.Name).ToList();
            var sexes = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Sexes");
            _sexData = sexes.OrderBy(o => o.Name).ToList();
            var genders = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Genders");
            _genderData = genders.OrderBy(o => o.Name).ToList();
            var pronouns = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Pronouns");
            _pronounData = pronouns.OrderBy(o => o.Name).ToList();

            var statuses = await _statusService.GetListAsync();
            // Keeps only statuses whose StatusTypeId is below 35; for example, a type id of 34 is
            // kept and 35 is dropped.
            _statusLists = statuses.Where(x => x.StatusTypeId < 35).ToList();

            // Clearing first keeps the three fixed entries from being added twice if
            // initialization runs again.
            _statusesData.Clear();
            _statusesData.Add(new ReferenceItemModel() { Id = 1, Name = _loc["NEW"] });
            _statusesData.Add(new ReferenceItemModel() { Id = 2, Name = _loc["UNDER_REVIEW"] });
            _statusesData.Add(new ReferenceItemModel() { Id = 3, Name = _loc["CONVERTED"] });

            await ReloadEntity();
        }

        /// <summary>
        /// Reads the route id at the time of the call. An id of 1 or more fetches the lead and its
        /// student matches, and an id of 0 or less starts a new lead with status 1 (NEW) and no
        /// matches.
        /// </summary>
        private async Task ReloadEntity()
        {            
            if (id > 0)
            {
                entity = await _leadService.GetAsync(id);
                _matchingResults = await _leadService.FindStudentMatches(id);
            }
            else
            {
                entity = new LeadEditModel();
                entity.LeadStatusId = 1;
            }
            // Resetting the flag means a save from a fresh load goes through the duplicate check
            // again.
            entity.SkipDuplicateCheck = false;
        }

        /// <summary>
        /// A null value, such as a cleared program dropdown, changes nothing. Otherwise the chosen
        /// campus is cleared and the campus list is fetched again, with CampusId now null.
        /// </summary>
        private async Task HandleProgramChange(object value)
		{
			if (value is not null)
			{
				var programId = Convert.ToInt32(value);
                entity.CampusId = null;

				using var client = _httpClientFactory.CreateClient("AdmissionsAPI");
				var campuses = await _campusService.GetListAsync(true, entity.CampusId);
				_campusesData = campuses.OrderBy(o => o.Name).ToList();
			}
		}

        private void ReturnToList()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// A converted lead (status 3) is rejected here unless PersonId is above 0, so nothing is
        /// sent to the service. A PersonId of null or 0 both fail this check.
        /// </summary>
        private async Task SaveItem()
        {
            if (entity.LeadStatusId == 3)
            {
                if (!(entity.PersonId.HasValue && entity.PersonId.Value > 0))
                {
                    notifier.ShowError(_loc["SAVE_FAILED"], _loc["THE_CONVERTED_STATUS_CAN_ONLY_BE_SET_FOR_LEADS_THAT_HAVE_BEEN_LINKED_TO_AN_APPLICANT_OR_STUDENT_CLICK_ON_THE_LINK_BUTTON_TO_START_THE_LINKING_PROCESS"]);
                    return;
                }
            }

            HttpResponseMessage response;
            if (id > 0)
            {
                response = await _leadService.UpdateAsync(entity);
            }
            else
            {
                response = await _leadService.AddAsync(entity);
            }

            // Only HTTP 200 counts as success; any other status code, 201 or 204 included, goes to
            // the error branch.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var _leadId = id;
                notifier.ShowSuccess(_loc["LEAD_SAVED"]);

                // A new lead goes back to the list and returns at once, so only an existing lead
                // goes on to save custom field values and reload.
                if (id == 0)
                {
                    _navigationManager.NavigateTo($"/admissions/leads", false, false);
                    return;
                }
                else
                {
                    _navigationManager.NavigateTo($"/admissions/leads/{_leadId}", false, false);
                }

                // Custom fields are saved only after the lead update succeeds. The lead and its
                // matches are then fetched again, so the form shows the stored values.
                await customFieldValuesRef.SaveCustomFieldValues();
                entity = await _leadService.GetAsync(id);
                _matchingResults = await _leadService.FindStudentMatches(id);
            }
            else
            {
                string errorMessage = _loc["UNEXPECTED_ERROR"];
                // For a 400 reply, the raw body replaces the generic message. The same body is
                // also parsed as CommandErrorModel to look for a "409" error key.
                if (response.StatusCode == HttpStatusCode.BadRequest)
				{
                    var validationErrors = await response.Content.ReadFromJsonAsync<CommandErrorModel>();
					errorMessage = await response.Content.ReadAsStringAsync();

                    // A "409" key marks a duplicate. In that case the default institution's
                    // DuplicateCheckFields JSON decides which field names appear in the message.
                    if (PropertyExists(validationErrors.errors, "409"))
                    {
                        var institution = await _institutionService.GetDefaultAsync();

                        var checkedFields = new List<string>();
                        try
                        {
                            // Expects a JSON object that maps field keys to booleans. For example,
                            // {"A":true,"B":false} yields only the localized text for "A".
                            var options = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, bool>>(institution.DuplicateCheckFields);

                            if (options != null)
                            {
                                foreach (var item in options.Where(x => x.Value == true))
                                {
                                    checkedFields.Add(_loc[item.Key]);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // If parsing fails, the error is only written to the console and
                            // checkedFields stays empty, so the generic save-failed path below
                            // runs.
                            Console.WriteLine("Error: " + e.Message);
                        }

                        // With at least one checked field, the link window opens with the
                        // duplicate message and no error toast is shown. With none, the raw 400
                        // body is shown as the error.
                        if (checkedFields.Any())
                        {
                            duplicateErrors = $"{_loc["THERE_IS_AT_LEAST_ONE_MORE_LEAD_WITH_THE_SAME_VALUES_FOR"]} {string.Join(", ", checkedFields.ToArray())}.";
                            this.showLinkWindow = true;
                            return;
                        }                        
                    }
				}

                notifier.ShowError(_loc["SAVE_FAILED"], errorMessage);
            }
        }

        /// <summary>
        /// JsonElement.TryGetProperty throws InvalidOperationException when the element is not a
        /// JSON object, so errors must be an object here.
        /// </summary>
        private bool PropertyExists(System.Text.Json.JsonElement obj, string name)
        {
            return obj.TryGetProperty(name, out _);
        }

        private void HandleCancelLink()
        {
            showLinkWindow = false;
        }

        /// <summary>
        /// Sets SkipDuplicateCheck on the entity, then sends the lead id and the found ids, with 0
        /// for any id that was not found, along with the current custom field values.
        /// </summary>
        private async Task HandleSaveLink()
        {
            entity.SkipDuplicateCheck = true;

            leadLinkModel.LeadId = entity.Id;
            leadLinkModel.PersonId = foundPersonId.HasValue ? foundPersonId.Value : 0;
            leadLinkModel.StudentId = foundStudentId.HasValue ? foundStudentId.Value : 0;
            leadLinkModel.CustomFields = customFieldValuesRef.GetCustomFields();

            var response = await _leadService.SaveLink(leadLinkModel);

            // The window closes only on success. On failure it stays open with its selections, so
            // the user can retry.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                notifier.ShowSuccess(_loc["LINK_SAVED"]);                
                entity = await _leadService.GetAsync(id);
                _matchingResults = await _leadService.FindStudentMatches(id);
                showLinkWindow = false;
            }
            else
            {
                string errorMessage = _loc["UNEXPECTED_ERROR"];
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var validationErrors = await response.Content.ReadFromJsonAsync<CommandErrorModel>();
                    errorMessage = await response.Content.ReadAsStringAsync();
                }

                notifier.ShowError(_loc["LINK_FAILED"], errorMessage);
            }
        }

        private void OnLinkLead()
        {
            showLinkWindow = true;
        }

        /// <summary>
        /// Resets chargeData, then looks up the identifier typed in searchStudentId. On a match it
        /// stores the name and ids and loads that student's enrollments for foundStatusName.
        /// </summary>
        private async Task HandleStudentNumberSearch()
        {
            chargeData = new();

            var response = await _applicantService.FindByStudentIdentifier(searchStudentId);

            // If nothing is found, the earlier result is cleared, so a later HandleSaveLink sends
            // 0 for both ids.
            if (response == null)
            {
                foundPersonId = 0;
                foundFullName = string.Empty;
                foundStudentId = null;

                notifier.ShowError(_loc["STUDENT_NOT_FOUND"]);
                return;
            }

            foundFullName = response.FullName;
            foundStudentId = response.StudentId;
            foundPersonId = response.PersonId;

            _programsList = await _studentsService.GetStudentEnrollments(response.StudentId);
        }

        /// <summary>
        /// Returns the status of the enrollment whose Id equals foundStudentId. It returns an empty
        /// string when none match, which includes a null foundStudentId, since no int equals null.
        /// </summary>
        private string foundStatusName
        {
            get
            {
                var program = _programsList.FirstOrDefault(x => x.Id == foundStudentId);

                if (program is null)
                {
                    return string.Empty;
                }

                return program.StatusName;
            }
        }

        /// <summary>
        /// Does nothing until the lead has a StudentId, such as after a link that set one.
        /// </summary>
        private void HandleStudentClick()
        {
            if (entity.StudentId is not null)
            {
                _navigationManager.NavigateTo($"/students/{entity.StudentId.Value}/summary", false, false);
            }
        }

        /// <summary>
        /// Only the first selected match sets the found ids; the whole selection is kept in
        /// selectedMatchItems. Unlike the search, a selection does not set foundFullName.
        /// </summary>
        protected void OnSelectedMatch(IEnumerable<StudentMatchModel> selectedItems)
        {
            var selectedMatch = selectedItems.FirstOrDefault();
            selectedMatchItems = selectedItems.ToList();

            // An empty selection clears the found target in the same way as a failed search.
            if (selectedMatch is null)
            {
                foundPersonId = 0;
                foundFullName = string.Empty;
                foundStudentId = null;

                return;
            }

            foundStudentId = selectedMatch.Id;
            foundPersonId = selectedMatch.PersonId;
        }

        /// <summary>
        /// Choosing the method that is already active keeps the current selection. A real switch
        /// discards every found or selected target, so a choice made under one method cannot be
        /// linked under another.
        /// </summary>
        void SetLinkMethod(int linkMethod)
        {
            if (linkMethod == leadLinkModel.LinkMethod)
            {
                return;
            }

            selectedMatchItems.Clear();
            leadLinkModel.LinkMethod = linkMethod;
            leadLinkModel.MergeMethod = 1; //Reset to skip if exists
            searchStudentId = string.Empty;
            foundPersonId = 0;
            foundFullName = string.Empty;
            foundStudentId = null;
        }

        /// <summary>
        /// Assigns only when the value changes; choosing the current option again does nothing.
        /// </summary>
        void SetNotifyApplicant(bool notifyApplicant)
        {
            if (notifyApplicant == leadLinkModel.NotifyApplicant)
            {
                return;
            }

            leadLinkModel.NotifyApplicant = notifyApplicant;
        }

        /// <summary>
        /// A private result shape with nullable ids, both null by default.
        /// </summary>
        private class AddApplicantResponse
        {
            public int? StudentId { get; set; } = null;
            public int? PersonId { get; set; } = null;
        }
    }
}
