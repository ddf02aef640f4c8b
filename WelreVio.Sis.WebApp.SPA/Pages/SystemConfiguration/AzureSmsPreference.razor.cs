/*
 * Blazor page that edits the SMS settings of the integration preference whose Code equals the code
 * constant. Refresh loads the section and the advisors, splits that preference's custom fields
 * into plain fields, user-defined fields and SMSPhone entries, and unpacks each SMSPhone entry's
 * JSON into per-area phone and advisor properties. The hand-built render tree binds inputs
 * straight to those properties and to the shared field objects. On valid submit
 * HandlePreferencesFormCommit normalizes the phones, rejects partial, invalid or duplicate areas,
 * writes JSON back into the custom fields, marks the preference enabled and sends the whole
 * preference list to UpdatePreferencesAsync.
 */
using System.Linq.Expressions;
using System.Net;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.SystemConfiguration;

/// <summary>
/// The int constraint means a non-numeric segment does not match this page; the segment value is
/// bound to InstitutionId.
/// </summary>
[Route("/settings/config/{InstitutionId:int}/integration/sms/azurecommunicationservices")]
public class AzureSmsPreference : ComponentBase {
	/// <summary>
	/// Used both to fetch the section and to pick, by Code, the one preference in _preferences that
	/// every load and write-back of SMS fields goes through.
	/// </summary>
	private const string code = "azurecommunicationservices";
	/// <summary>
	/// Decremented after each use by HandleAddUserDefinedFieldClick, so added user-defined fields
	/// get distinct negative FieldIds: -1, then -2, then -3.
	/// </summary>
	private int _nextId     = -1;
	/// <summary>
	/// OnClearConfig sets this back to 4.
	/// </summary>
	private int _columns { get; set; } = 4;

	[Parameter]
	public int InstitutionId { get; set; }

	/// <summary>
	/// When true, the fieldset in BuildFormItems disables every input inside it, and the flag is
	/// also passed on to FormButtonsComponent.
	/// </summary>
	[CascadingParameter]
	private bool isReadonly { get; set; }

	/// <summary>
	/// Shows the validation error, the save success message, or the failed save's response body.
	/// </summary>
	[CascadingParameter]
	public NotificationComponent notifier { get; set; }

	[Inject]
	private IAdvisorsService _advisorsService { get; set; }

	[Inject]
	private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

	[Inject]
	private NavigationManager _navigationManager { get; set; }

	[Inject]
	private IIntegrationSectionsService _service { get; set; }

	/// <summary>
	/// Id of the first preference flagged IsDefault, or 0 when none is; passed as is to
	/// UpdatePreferencesAsync.
	/// </summary>
	private int _defaultPreferenceId                                                      { get; set; }
	/// <summary>
	/// Id of the code-matched preference. A nonzero value shows the add-field button and lets the
	/// commit merge user-defined fields; OnClearConfig zeroes it until Refresh sets it again.
	/// </summary>
	private int _configId                                                                 { get; set; }

	private string _title                                                          { get; set; }
	/// <summary>
	/// These start as empty objects because Blazor renders once while OnInitializedAsync is still
	/// awaiting, and the Build methods read them during that render.
	/// </summary>
	private IntegrationSectionModel _section { get; set; } = new();

	/// <summary>
	/// Taken from _section.IntegrationPreferences; this is the list sent back on save, so every
	/// change meant to persist must land in one of its items.
	/// </summary>
	private List<IntegrationPreferenceModel> _preferences { get; set; } = new();

	/// <summary>
	/// Custom fields that are neither user-defined nor named SMSPhone. ToList makes a new list but
	/// holds the same field objects, so editing one here edits the preference's CustomFields entry.
	/// </summary>
	private List<IntegrationPreferenceCustomFieldModel> _selectedFields { get; set; } = new();

	/// <summary>
	/// User-defined fields other than SMSPhone. Newly added ones live only here until the commit
	/// appends those not already in the preference's CustomFields.
	/// </summary>
	private List<IntegrationPreferenceCustomFieldModel> _userDefinedFields { get; set; } = new();

	/// <summary>
	/// Every custom field named SMSPhone, whatever its IsUserDefined flag. Each FieldValue is a
	/// serialized PhoneDataModel, and the area an entry belongs to is found by a substring search
	/// on that JSON text.
	/// </summary>
	private List<IntegrationPreferenceCustomFieldModel> _smsPhones { get; set; } = new();
	#region SMS fields and validation properties

	/// <summary>
	/// All advisors, mapped to AdvisorEditModel; the six lists below are filtered from it by
	/// AdvisementArea and each feeds one advisor combo box.
	/// </summary>
	List<AdvisorEditModel> _advisorList = new();
	List<AdvisorEditModel> _advisorListForAdmissions = new();
	List<AdvisorEditModel> _advisorListForAcademics = new();
	List<AdvisorEditModel> _advisorListForCareerServices = new();
	List<AdvisorEditModel> _advisorListForFinancialAid = new();
	List<AdvisorEditModel> _advisorListForInternational = new();
	List<AdvisorEditModel> _advisorListForStudentAccounts = new();

	/// <summary>
	/// The stored SMSPhone entry for admissions, or null when none exists. The number and advisor
	/// below are edited apart from it and only recombined into its JSON on save.
	/// </summary>
	private IntegrationPreferenceCustomFieldModel AdmissionsPhone { get; set; }
	private string AdmissionsPhoneNumber { get; set; }
	private int AdmissionsAdvisorId { get; set; }
	/// <summary>
	/// Exclusive or: true when exactly one of phone and advisor is set. A blank phone with advisor
	/// 0, or both filled in, is not partial; a phone with advisor 0 is.
	/// </summary>
	private bool IsAdmissionsPartial => string.IsNullOrWhiteSpace(AdmissionsPhoneNumber) ^ (AdmissionsAdvisorId <= 0);
	/// <summary>
	/// Blank counts as valid, since blank gives true XOR false. Otherwise at least ten digits are
	/// needed after dropping every non-digit, so "(555) 123-4567" has 10 and passes while
	/// "555-1234" has 7 and fails. Both sides cannot be true at once, so the XOR acts as an OR
	/// here.
	/// </summary>
	private bool IsAdmissionsPhoneNumberValid => string.IsNullOrWhiteSpace(AdmissionsPhoneNumber) ^ System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^0-9]", "").Length >= 10;


	/// <summary>
	/// The academics, career, financial aid, international and student accounts groups repeat the
	/// admissions rules exactly; a rule change has to be made in all six groups and in the matching
	/// blocks of Refresh and HandlePreferencesFormCommit.
	/// </summary>
	private IntegrationPreferenceCustomFieldModel AcademicsPhone { get; set; }
	private string AcademicsPhoneNumber { get; set; }
	private int AcademicsAdvisorId { get; set; }
	private bool IsAcademicsPartial => string.IsNullOrWhiteSpace(AcademicsPhoneNumber) ^ (AcademicsAdvisorId <= 0);
	private bool IsAcademicsPhoneNumberValid => string.IsNullOrWhiteSpace(AcademicsPhoneNumber) ^ System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^0-9]", "").Length >= 10;
	
	private IntegrationPreferenceCustomFieldModel CareerPhone { get; set; }
	private string CareerPhoneNumber { get; set; }
	private int CareerAdvisorId { get; set; }
	private bool IsCareerPartial => string.IsNullOrWhiteSpace(CareerPhoneNumber) ^ (CareerAdvisorId <= 0);
	private bool IsCareerPhoneNumberValid => string.IsNullOrWhiteSpace(CareerPhoneNumber) ^ System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^0-9]", "").Length >= 10;

	private IntegrationPreferenceCustomFieldModel FinancialAidPhone { get; set; }
	private string FinancialAidPhoneNumber { get; set; }
	private int FinancialAidAdvisorId { get; set; }
	private bool IsFinancialAidPartial => string.IsNullOrWhiteSpace(FinancialAidPhoneNumber) ^ (FinancialAidAdvisorId <= 0);
	private bool IsFinancialAidPhoneNumberValid => string.IsNullOrWhiteSpace(FinancialAidPhoneNumber) ^ System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^0-9]", "").Length >= 10;

	private IntegrationPreferenceCustomFieldModel InternationalPhone { get; set; }
	private string InternationalPhoneNumber { get; set; }
	private int InternationalAdvisorId { get; set; }
	private bool IsInternationalPartial => string.IsNullOrWhiteSpace(InternationalPhoneNumber) ^ (InternationalAdvisorId <= 0);
	private bool IsInternationalPhoneNumberValid => string.IsNullOrWhiteSpace(InternationalPhoneNumber) ^ System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^0-9]", "").Length >= 10;

	private IntegrationPreferenceCustomFieldModel StudentAccountsPhone { get; set; }
	private string StudentAccountsPhoneNumber { get; set; }
	private int StudentAccountsAdvisorId { get; set; }
	private bool IsStudentAccountsPartial => string.IsNullOrWhiteSpace(StudentAccountsPhoneNumber) ^ (StudentAccountsAdvisorId <= 0);
	private bool IsStudentAccountsPhoneNumberValid => string.IsNullOrWhiteSpace(StudentAccountsPhoneNumber) ^ System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^0-9]", "").Length >= 10;

	/// <summary>
	/// True when this area's number, reduced to plus signs and digits, equals any other area's
	/// reduced number. At save time the numbers have gone through FormatSmsNumber, so "5551234567"
	/// and "+1 (555) 123-4567" both become "+15551234567" and clash. A blank own number is never a
	/// duplicate.
	/// </summary>
	private bool IsAdmissionsPhoneNumberDuplicate => !string.IsNullOrWhiteSpace(AdmissionsPhoneNumber) && (
		System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", ""));

	/// <summary>
	/// Each of the following checks compares one area against the other five in the same way, so
	/// two equal numbers flag both areas.
	/// </summary>
	private bool IsAcademicsPhoneNumberDuplicate => !string.IsNullOrWhiteSpace(AcademicsPhoneNumber) && (
		System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", ""));

	private bool IsCareerPhoneNumberDuplicated => !string.IsNullOrWhiteSpace(CareerPhoneNumber) && (
		System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", ""));

	private bool IsFinancialAidPhoneNumberDuplicate => !string.IsNullOrWhiteSpace(FinancialAidPhoneNumber) && (
		System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", ""));

	private bool IsInternationalPhoneNumberDuplicate => !string.IsNullOrWhiteSpace(InternationalPhoneNumber) && (
		System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", ""));

	private bool IsStudentAccountsPhoneNumberDuplicate => !string.IsNullOrWhiteSpace(StudentAccountsPhoneNumber) && (
		System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AdmissionsPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(CareerPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(FinancialAidPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(InternationalPhoneNumber ?? "", "[^+0-9]", "") ||
		System.Text.RegularExpressions.Regex.Replace(StudentAccountsPhoneNumber ?? "", "[^+0-9]", "") == System.Text.RegularExpressions.Regex.Replace(AcademicsPhoneNumber ?? "", "[^+0-9]", ""));
	#endregion



	/// <summary>
	/// Loads data first, then titles the page from the first preference in the list, which is not
	/// necessarily the code-matched one, and requests a render so the header shows it.
	/// </summary>
	protected override async Task OnInitializedAsync() {
		await Refresh();

		_title = _preferences.FirstOrDefault().Name;
		StateHasChanged();
	}

	/// <summary>
	/// Reloads everything the page edits, in a fixed order: section and preferences, the three
	/// field groups, _configId, advisors and their area lists, then the per-area phone values,
	/// which read _smsPhones and so must come after it is filled.
	/// </summary>
	private async Task Refresh() {
		// The section is fetched by the code constant; its IntegrationPreferences list becomes
		// _preferences.
		_section      = await _service.GetIntegrationPreferencesByCodeAsync(code);
		_preferences  = _section.IntegrationPreferences;

		// Several preferences may carry IsDefault; only the first one's Id is kept.
		var defaultPreference = _preferences.FirstOrDefault(x => x.IsDefault);
		_defaultPreferenceId  = defaultPreference?.Id ?? 0;

		// The three groups split the code-matched preference's CustomFields: SMSPhone entries go
		// to _smsPhones whatever IsUserDefined says, and the rest split on IsUserDefined.
		_selectedFields = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => x.IsUserDefined == false && x.FieldName != "SMSPhone").ToList();
		_userDefinedFields = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => x.IsUserDefined == true && x.FieldName != "SMSPhone").ToList();
		_smsPhones = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => x.FieldName == "SMSPhone").ToList();

		// _configId comes from the preference matched by code. The save path and the add-field
		// button both key off this value.
		_configId = _section.IntegrationPreferences.FirstOrDefault(x => x.Code == code).Id;

		// Each advisor is copied into a new AdvisorEditModel with the listed properties, so the
		// combo boxes work on these copies.
		var advisorList = await _advisorsService.GetListAsync();
		_advisorList = advisorList.Select(a => new AdvisorEditModel {
			AdvisementArea = a.AdvisementArea,
			PersonId       = a.PersonId,
			IsPrimary      = a.IsPrimary,
			Name           = a.Name,
			Id             = a.Id,
			StudentList    = a.StudentList,
			AddOrReplace   = a.AddOrReplace,
		}).ToList();

		// Areas are matched by exact, case-sensitive string equality; an advisor whose
		// AdvisementArea is none of these six strings shows up in no combo box.
		_advisorListForAdmissions = _advisorList.Where(x => x.AdvisementArea == "admissions").ToList();
		_advisorListForAcademics = _advisorList.Where(x => x.AdvisementArea == "academics").ToList();
		_advisorListForCareerServices = _advisorList.Where(x => x.AdvisementArea == "career").ToList();
		_advisorListForFinancialAid = _advisorList.Where(x => x.AdvisementArea == "financialaid").ToList();
		_advisorListForInternational = _advisorList.Where(x => x.AdvisementArea == "international").ToList();
		_advisorListForStudentAccounts = _advisorList.Where(x => x.AdvisementArea == "account").ToList();

		// Takes the first SMSPhone entry whose raw JSON contains "admissions" anywhere, so the
		// order of _smsPhones decides which entry wins if several match.
		AdmissionsPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("admissions"));
		if(AdmissionsPhone != null) {
			// The JSON is unpacked into the two editable properties. A blank Phone or a missing
			// DefaultAdvisor leaves the property as it was, so on a repeat Refresh an area without
			// stored data keeps its current value.
			PhoneDataModel SmsAdmissionsData = JsonSerializer.Deserialize<PhoneDataModel>(AdmissionsPhone.FieldValue);
			if(!string.IsNullOrWhiteSpace(SmsAdmissionsData.Phone)) {
				AdmissionsPhoneNumber = SmsAdmissionsData.Phone;
			}

			if(SmsAdmissionsData.DefaultAdvisor.HasValue) {
				AdmissionsAdvisorId = SmsAdmissionsData.DefaultAdvisor.Value;
			}
		}

		// Same lookup and unpacking for academics; the career, financial aid and international
		// blocks follow with their own search strings.
		AcademicsPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("academics"));
		if(AcademicsPhone != null) {
			PhoneDataModel SmsAcademicsData = JsonSerializer.Deserialize<PhoneDataModel>(AcademicsPhone.FieldValue);
			if(!string.IsNullOrWhiteSpace(SmsAcademicsData.Phone)) {
				AcademicsPhoneNumber = SmsAcademicsData.Phone;
			}

			if(SmsAcademicsData.DefaultAdvisor.HasValue) {
				AcademicsAdvisorId = SmsAcademicsData.DefaultAdvisor.Value;
			}
		}

		CareerPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("career"));
		if(CareerPhone != null) {
			PhoneDataModel SmsCareerData = JsonSerializer.Deserialize<PhoneDataModel>(CareerPhone.FieldValue);
			if(!string.IsNullOrWhiteSpace(SmsCareerData.Phone)) {
				CareerPhoneNumber = SmsCareerData.Phone;
			}

			if(SmsCareerData.DefaultAdvisor.HasValue) {
				CareerAdvisorId = SmsCareerData.DefaultAdvisor.Value;
			}
		}

		FinancialAidPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("financialaid"));
		if(FinancialAidPhone != null) {
			PhoneDataModel SmsFinancialAidData = JsonSerializer.Deserialize<PhoneDataModel>(FinancialAidPhone.FieldValue);
			if(!string.IsNullOrWhiteSpace(SmsFinancialAidData.Phone)) {
				FinancialAidPhoneNumber = SmsFinancialAidData.Phone;
			}

			if(SmsFinancialAidData.DefaultAdvisor.HasValue) {
				FinancialAidAdvisorId = SmsFinancialAidData.DefaultAdvisor.Value;
			}
		}

		InternationalPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("international"));
		if(InternationalPhone != null) {
			PhoneDataModel SmsInternationalData = JsonSerializer.Deserialize<PhoneDataModel>(InternationalPhone.FieldValue);
			if(!string.IsNullOrWhiteSpace(SmsInternationalData.Phone)) {
				InternationalPhoneNumber = SmsInternationalData.Phone;
			}

			if(SmsInternationalData.DefaultAdvisor.HasValue) {
				InternationalAdvisorId = SmsInternationalData.DefaultAdvisor.Value;
			}
		}

		// Student accounts are found by the substring "account", matching the AdvisementArea
		// written on save.
		StudentAccountsPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("account"));
		if(StudentAccountsPhone != null) {
			PhoneDataModel SmsStudentAccountsData = JsonSerializer.Deserialize<PhoneDataModel>(StudentAccountsPhone.FieldValue);
			if(!string.IsNullOrWhiteSpace(SmsStudentAccountsData.Phone)) {
				StudentAccountsPhoneNumber = SmsStudentAccountsData.Phone;
			}

			if(SmsStudentAccountsData.DefaultAdvisor.HasValue) {
				StudentAccountsAdvisorId = SmsStudentAccountsData.DefaultAdvisor.Value;
			}
		}
	}

	/// <summary>
	/// Brings a number to one stored form: strip every non-digit, prefix 1 when exactly ten digits
	/// remain, then prefix a plus sign. "(555) 123-4567" gives "5551234567", then "15551234567",
	/// then "+15551234567"; "+1 555 123 4567" yields 11 digits and skips the 1. Running it on its
	/// own output returns the same string.
	/// </summary>
	private string FormatSmsNumber(string phoneNumber) {
		// Null or blank input is returned unchanged, which keeps the blank-means-unused rule of
		// the validity checks working.
		if(!string.IsNullOrWhiteSpace(phoneNumber)) {
			phoneNumber = System.Text.RegularExpressions.Regex.Replace(phoneNumber, "[^0-9]", "");
			if(phoneNumber.Length == 10) {
				phoneNumber = "1" + phoneNumber;
			}

			phoneNumber = "+" + phoneNumber;
		}
		
		return phoneNumber;
	}

	/// <summary>
	/// Order matters: merge user-defined fields, format numbers, validate, write each area back,
	/// append new SMSPhone entries, enable, then save. Validation reads the formatted numbers, and
	/// the write-back relies on validation having passed.
	/// </summary>
	private async Task HandlePreferencesFormCommit() {
		if(_configId != 0) {
			// Picks the preference by _configId, which Refresh took from the code-matched
			// preference, and appends user-defined fields that its CustomFields list does not
			// already contain. This runs before validation, so a rejected submit has already
			// merged them.
			IntegrationPreferenceModel selectedSystem = _preferences.FirstOrDefault(x => x.Id == _configId);
			selectedSystem.CustomFields.AddRange(_userDefinedFields.Where(x => !selectedSystem.CustomFields.Contains(x)).ToList());
		}

		// Format phone numbers for database standard storage
		AdmissionsPhoneNumber = FormatSmsNumber(AdmissionsPhoneNumber);
		AcademicsPhoneNumber = FormatSmsNumber(AcademicsPhoneNumber);
		CareerPhoneNumber = FormatSmsNumber(CareerPhoneNumber);
		FinancialAidPhoneNumber = FormatSmsNumber(FinancialAidPhoneNumber);
		InternationalPhoneNumber = FormatSmsNumber(InternationalPhoneNumber);
		StudentAccountsPhoneNumber = FormatSmsNumber(StudentAccountsPhoneNumber);

		// Any partial, invalid or duplicate area stops the whole save with one error, and nothing
		// is sent. The properties were already rewritten by FormatSmsNumber, so the inputs keep
		// showing the formatted numbers after a rejection.
		if(IsAdmissionsPartial || !IsAdmissionsPhoneNumberValid || IsAdmissionsPhoneNumberDuplicate || 
			IsAcademicsPartial || !IsAcademicsPhoneNumberValid || IsAcademicsPhoneNumberDuplicate ||
			IsCareerPartial || !IsCareerPhoneNumberValid || IsCareerPhoneNumberDuplicated ||
			IsFinancialAidPartial || !IsFinancialAidPhoneNumberValid || IsFinancialAidPhoneNumberDuplicate ||
			IsInternationalPartial || !IsInternationalPhoneNumberValid || IsInternationalPhoneNumberDuplicate ||
			IsStudentAccountsPartial || !IsStudentAccountsPhoneNumberValid || IsStudentAccountsPhoneNumberDuplicate) {
			notifier.ShowError(_loc["INVALID_FORM_SMS"]);
			return;
		}

		// From here on no area is partial, so phone and advisor are both set or both blank, and a
		// blank phone is valid; the condition below therefore comes down to whether an advisor is
		// set. Both set with a stored entry: its JSON is rewritten. Both blank with a stored
		// entry: the entry is removed from CustomFields. Both set with no entry: a new one is
		// added to _smsPhones.
		AdmissionsPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("admissions"));
		if(AdmissionsPhone != null) {
			if(AdmissionsAdvisorId > 0 && IsAdmissionsPhoneNumberValid) {
				// The entry to rewrite is found again in the code-matched preference's
				// CustomFields by the same substring, not through AdmissionsPhone.
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.FirstOrDefault(x => x.FieldValue.Contains("admissions")).FieldValue =
					JsonSerializer.Serialize(new PhoneDataModel {
						AdvisementArea = "admissions",
						DefaultAdvisor = AdmissionsAdvisorId,
						Phone = AdmissionsPhoneNumber,
					});
			} else {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.Remove(AdmissionsPhone);
			}			
		} else if(AdmissionsAdvisorId > 0 && IsAdmissionsPhoneNumberValid) {
			// The new entry goes only into _smsPhones here; it reaches CustomFields through the
			// append step after the last area.
			_smsPhones.Add(new IntegrationPreferenceCustomFieldModel {
				FieldCode  = "SMSPhone",
				FieldName  = "SMSPhone",
				FieldValue = JsonSerializer.Serialize(new PhoneDataModel {
					AdvisementArea = "admissions",
					DefaultAdvisor = AdmissionsAdvisorId,
					Phone          = AdmissionsPhoneNumber,
				}),
			});
		}

		// Same three-way update for academics; career, financial aid, international and student
		// accounts follow.
		AcademicsPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("academics"));
		if(AcademicsPhone != null) {
			if(AcademicsAdvisorId > 0 && IsAcademicsPhoneNumberValid) {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.FirstOrDefault(x => x.FieldValue.Contains("academics")).FieldValue =
					JsonSerializer.Serialize(new PhoneDataModel {
						AdvisementArea = "academics",
						DefaultAdvisor = AcademicsAdvisorId,
						Phone = AcademicsPhoneNumber,
					});
			} else {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.Remove(AcademicsPhone);
			}
		} else if(AcademicsAdvisorId > 0 && IsAcademicsPhoneNumberValid) {
			_smsPhones.Add(new IntegrationPreferenceCustomFieldModel {
				FieldCode  = "SMSPhone",
				FieldName  = "SMSPhone",
				FieldValue = JsonSerializer.Serialize(new PhoneDataModel {
					AdvisementArea = "academics",
					DefaultAdvisor = AcademicsAdvisorId,
					Phone          = AcademicsPhoneNumber,
				}),
			});
		}

		CareerPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("career"));
		if(CareerPhone != null) {
			if(CareerAdvisorId > 0 && IsCareerPhoneNumberValid) {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.FirstOrDefault(x => x.FieldValue.Contains("career")).FieldValue =
					JsonSerializer.Serialize(new PhoneDataModel {
						AdvisementArea = "career",
						DefaultAdvisor = CareerAdvisorId,
						Phone          = CareerPhoneNumber,
					});
			}
			else {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.Remove(CareerPhone);
			}
		}
		else if(CareerAdvisorId > 0 && IsCareerPhoneNumberValid) {
			_smsPhones.Add(new IntegrationPreferenceCustomFieldModel {
				FieldCode  = "SMSPhone",
				FieldName  = "SMSPhone",
				FieldValue = JsonSerializer.Serialize(new PhoneDataModel {
					AdvisementArea = "career",
					DefaultAdvisor = CareerAdvisorId,
					Phone          = CareerPhoneNumber,
				}),
			});
		}

		FinancialAidPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("financialaid"));
		if(FinancialAidPhone != null) {
			if(FinancialAidAdvisorId > 0 && IsFinancialAidPhoneNumberValid) {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.FirstOrDefault(x => x.FieldValue.Contains("financialaid")).FieldValue =
					JsonSerializer.Serialize(new PhoneDataModel {
						AdvisementArea = "financialaid",
						DefaultAdvisor = FinancialAidAdvisorId,
						Phone = FinancialAidPhoneNumber,
					});
			} else {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.Remove(FinancialAidPhone);
			}
		} else if(FinancialAidAdvisorId > 0 && IsFinancialAidPhoneNumberValid) {
			_smsPhones.Add(new IntegrationPreferenceCustomFieldModel {
				FieldCode  = "SMSPhone",
				FieldName  = "SMSPhone",
				FieldValue = JsonSerializer.Serialize(new PhoneDataModel {
					AdvisementArea = "financialaid",
					DefaultAdvisor = FinancialAidAdvisorId,
					Phone          = FinancialAidPhoneNumber,
				}),
			});
		}

		InternationalPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("international"));
		if(InternationalPhone != null) {
			if(InternationalAdvisorId > 0 && IsInternationalPhoneNumberValid) {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.FirstOrDefault(x => x.FieldValue.Contains("international")).FieldValue =
					JsonSerializer.Serialize(new PhoneDataModel {
						AdvisementArea = "international",
						DefaultAdvisor = InternationalAdvisorId,
						Phone = InternationalPhoneNumber,
					});
			} else {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.Remove(InternationalPhone);
			}
		} else if(InternationalAdvisorId > 0 && IsInternationalPhoneNumberValid) {
			_smsPhones.Add(new IntegrationPreferenceCustomFieldModel {
				FieldCode  = "SMSPhone",
				FieldName  = "SMSPhone",
				FieldValue = JsonSerializer.Serialize(new PhoneDataModel {
					AdvisementArea = "international",
					DefaultAdvisor = InternationalAdvisorId,
					Phone          = InternationalPhoneNumber,
				}),
			});
		}

		// Student accounts use "account" both to find the entry and as the stored AdvisementArea.
		StudentAccountsPhone = _smsPhones.FirstOrDefault(x => x.FieldValue.Contains("account"));
		if(StudentAccountsPhone != null) {
			if(StudentAccountsAdvisorId > 0 && IsStudentAccountsPhoneNumberValid) {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.FirstOrDefault(x => x.FieldValue.Contains("account")).FieldValue =
					JsonSerializer.Serialize(new PhoneDataModel {
						AdvisementArea = "account",
						DefaultAdvisor = StudentAccountsAdvisorId,
						Phone = StudentAccountsPhoneNumber,
					});
			} else {
				_preferences.FirstOrDefault(x => x.Code == code).CustomFields.Remove(StudentAccountsPhone);
			}
		} else if(StudentAccountsAdvisorId > 0 && IsStudentAccountsPhoneNumberValid) {
			_smsPhones.Add(new IntegrationPreferenceCustomFieldModel {
				FieldCode  = "SMSPhone",
				FieldName  = "SMSPhone",
				FieldValue = JsonSerializer.Serialize(new PhoneDataModel {
					AdvisementArea = "account",
					DefaultAdvisor = StudentAccountsAdvisorId,
					Phone          = StudentAccountsPhoneNumber,
				}),
			});
		}

		// Only records with FieldId <= 0 that are not yet in CustomFields are appended. Records loaded
		// from storage are already in CustomFields, so appending them again would duplicate them.
		_preferences.FirstOrDefault(x => x.Code == code).CustomFields.AddRange(_smsPhones.Where(x => x.FieldId <= 0 && !_preferences.FirstOrDefault(p => p.Code == code).CustomFields.Contains(x)).ToList());
		// Saving marks the preference matched by code, the one edited here, enabled.
		_preferences.FirstOrDefault(x => x.Code == code).IsEnabled = true;

		// Sends the section id, the default preference id and the whole preference list. Only 200
		// OK and 201 Created count as success; any other status shows the response body as the
		// error detail.
		var saveResult = await _service.UpdatePreferencesAsync(_section.Id, _defaultPreferenceId, _preferences);
		if(saveResult.StatusCode == HttpStatusCode.OK || saveResult.StatusCode == HttpStatusCode.Created) {
			notifier.ShowSuccess(_loc["INTEGRATION_PREFERENCES_SAVED"]);
		} else {
			string data = await saveResult.Content.ReadAsStringAsync();
			notifier.ShowError("Save Failed", data);
		}
	}

	/// <summary>
	/// Adds a blank user-defined field tied to the current section and preference, with the next
	/// negative FieldId. It shows up in the user-defined group on the next render and joins
	/// CustomFields only on save.
	/// </summary>
	private void HandleAddUserDefinedFieldClick() {
		_userDefinedFields.Add(new IntegrationPreferenceCustomFieldModel {
			FieldId               = _nextId--,
			IntegrationSectionId  = _section.Id,
			PreferenceId          = _configId,
			IsUserDefined         = true
		});
	}

	/// <summary>
	/// Removes the field from the page's list and from the CustomFields of the preference whose Id
	/// is _configId, so a stored field is dropped from what the next save sends.
	/// </summary>
	private void RemoveRange(IntegrationPreferenceCustomFieldModel item) {
		_userDefinedFields.Remove(item);
		// Replaces the list with a new List holding the remaining items, so the property refers to
		// a different instance after a removal.
		_userDefinedFields = _userDefinedFields.ToArray().ToList();
		_preferences.FirstOrDefault(x => x.Id == _configId).CustomFields.Remove(item);
	}

	/// <summary>
	/// Cancel leaves the page one level up; unsaved edits are not kept.
	/// </summary>
	private void OnClear() {
		_navigationManager.NavigateUpOneLevel();
	}


	/// <summary>
	/// Declared async void, so callers cannot await it. _configId stays 0 until Refresh sets it, so
	/// a render in between hides the add-field button. Refresh does not clear the area properties.
	/// </summary>
	private async void OnClearConfig() {
		_configId = 0;
		_columns = 4;
		await Refresh();
	}

	/// <summary>
	/// The sequence numbers are fixed literals that Blazor's diffing uses to match frames between
	/// renders; each call site must keep its own constant number.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder) {
		builder.AddMarkupContent(0, "<style>\n\t.pt-row {\n\t\tpadding-top: 2.5rem !important;\n\t}\n</style>\n\n");
		builder.OpenElement(1, "div");
		builder.AddAttribute(2, "class", "p-4");
		// The card sits in a scrolling container whose height is the viewport minus 6rem.
		builder.AddAttribute(3, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
		builder.OpenComponent<TelerikCard>(4);
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(card => {
			card.OpenComponent<CardHeader>(6);
			card.AddAttribute(7, "ChildContent", (RenderFragment)(header => {
				header.OpenElement(8, "span");
				header.AddAttribute(9, "class", "h5");
				header.AddContent(10, _title);
				header.AddContent(11, " ");
				header.AddContent(12, _loc["INTEGRATION"].Value);
				header.CloseElement();
			}));
			card.CloseComponent();
			card.OpenComponent<CardBody>(14);
			// The card body is built by BuildForm.
			card.AddAttribute(15, "ChildContent", (RenderFragment)BuildForm);
			card.CloseComponent();
		}));
		builder.CloseComponent();
		builder.CloseElement();
		// Defines the error-message and hidden classes that BuildAreaRow switches on its message
		// labels.
		builder.AddMarkupContent(447, "<style type=\"text/css\">\n\t.error-message {\n\t\tcolor: #f00;\n\t}\n\n\t.hidden {\n\t\tdisplay: none !important;\n\t}\n</style>");
	}

	/// <summary>
	/// The form's Model is the preference list, and a valid submit runs
	/// HandlePreferencesFormCommit, which applies the SMS rules itself.
	/// </summary>
	private void BuildForm(RenderTreeBuilder builder) {
		builder.OpenComponent<TelerikForm>(16);
		builder.AddAttribute(17, "Model", _preferences);
		builder.AddAttribute(18, "ColumnSpacing", "20px");
		builder.AddAttribute(19, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePreferencesFormCommit));
		builder.AddAttribute(20, "FormItems", (RenderFragment)BuildFormItems);
		builder.AddAttribute(436, "FormButtons", (RenderFragment)BuildFormButtons);
		builder.CloseComponent();
	}

	/// <summary>
	/// The group column counts set the grid: the integration fields take one column, while the
	/// phone and user-defined groups use seven, which BuildAreaRow and BuildUserDefinedFields fill
	/// exactly.
	/// </summary>
	private void BuildFormItems(RenderTreeBuilder builder) {
		builder.OpenElement(21, "fieldset");
		// A disabled fieldset disables every form control inside it, which is how read-only mode
		// reaches all three groups.
		builder.AddAttribute(22, "disabled", isReadonly);

		builder.OpenComponent<FormGroup>(23);
		builder.AddAttribute(24, "LabelText", _loc["INTEGRATION_FIELDS"].Value);
		builder.AddAttribute(25, "Columns", 1);
		builder.AddAttribute(26, "ColumnSpacing", "20px");
		builder.AddAttribute(27, "ChildContent", (RenderFragment)BuildIntegrationFields);
		builder.CloseComponent();

		builder.OpenComponent<FormGroup>(46);
		builder.AddAttribute(47, "LabelText", _loc["PHONES_BY_ADVISOR_TYPE"].Value);
		builder.AddAttribute(48, "Columns", 7);
		builder.AddAttribute(49, "ColumnSpacing", "20px");
		builder.AddAttribute(50, "ChildContent", (RenderFragment)BuildPhoneFields);
		builder.CloseComponent();

		builder.OpenComponent<FormGroup>(393);
		builder.AddAttribute(394, "LabelText", _loc["USER_DEFINED_FIELDS"].Value);
		builder.AddAttribute(395, "Columns", 7);
		builder.AddAttribute(396, "ColumnSpacing", "20px");
		builder.AddAttribute(397, "ChildContent", (RenderFragment)BuildUserDefinedFields);
		builder.CloseComponent();

		builder.CloseElement();
	}

	/// <summary>
	/// With no plain fields a placeholder label is shown. Otherwise only the field with the
	/// FieldCode below is rendered, as a text box; other plain fields are not shown, and if none
	/// matches, the group renders nothing.
	/// </summary>
	private void BuildIntegrationFields(RenderTreeBuilder builder) {
		if(_selectedFields.Count == 0) {
			builder.OpenComponent<FormItem>(28);
			builder.AddAttribute(29, "Template", (RenderFragment)(item => {
				item.OpenElement(30, "label");
				item.AddAttribute(31, "class", "k-label k-form-label");
				item.AddContent(32, _loc["NO_OPTIONS_AVAILABLE"].Value);
				item.CloseElement();
			}));
			builder.CloseComponent();
			return;
		}

		var hostField = _selectedFields.FirstOrDefault(x => x.FieldCode == "EW - Microsoft Azure Communication Services");
		if(hostField != null) {
			builder.OpenComponent<FormItem>(33);
			builder.AddAttribute(34, "Template", (RenderFragment)(item => {
				item.OpenElement(35, "label");
				item.AddAttribute(36, "class", "k-label k-form-label");
				item.AddAttribute(37, "for", "host");
				// The label text is looked up in the localizer by the field's FieldName.
				item.AddContent(38, _loc[hostField.FieldName].Value);
				item.CloseElement();
				item.OpenComponent<TelerikTextBox>(40);
				item.AddAttribute(41, "Id", "host");
				item.AddAttribute(42, "Value", hostField.FieldValue);
				// Typing writes into hostField itself, the same object as the entry in the
				// preference's CustomFields, so the change is sent on save with no extra step.
				item.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { hostField.FieldValue = value; }));
				item.AddAttribute(44, "ValueExpression", (Expression<Func<string>>)(() => hostField.FieldValue));
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// One region per area gives BuildAreaRow's own sequence numbers, which start at 0 on each
	/// call, a separate scope, so the six rows do not collide in diffing. Values and flags are read
	/// now and passed in; each input change re-renders and passes fresh ones.
	/// </summary>
	private void BuildPhoneFields(RenderTreeBuilder builder) {
		builder.OpenRegion(51);
		BuildAreaRow(builder, "ADMISSIONS",
			AdmissionsPhoneNumber, v => AdmissionsPhoneNumber = v, () => AdmissionsPhoneNumber,
			IsAdmissionsPartial, IsAdmissionsPhoneNumberValid, IsAdmissionsPhoneNumberDuplicate,
			_advisorListForAdmissions, "advisorAdmissions", AdmissionsAdvisorId, v => AdmissionsAdvisorId = v, () => AdmissionsAdvisorId);
		builder.CloseRegion();

		builder.OpenRegion(108);
		BuildAreaRow(builder, "ACADEMICS",
			AcademicsPhoneNumber, v => AcademicsPhoneNumber = v, () => AcademicsPhoneNumber,
			IsAcademicsPartial, IsAcademicsPhoneNumberValid, IsAcademicsPhoneNumberDuplicate,
			_advisorListForAcademics, "advisorAcademics", AcademicsAdvisorId, v => AcademicsAdvisorId = v, () => AcademicsAdvisorId);
		builder.CloseRegion();

		builder.OpenRegion(165);
		BuildAreaRow(builder, "CAREER_SERVICES",
			CareerPhoneNumber, v => CareerPhoneNumber = v, () => CareerPhoneNumber,
			IsCareerPartial, IsCareerPhoneNumberValid, IsCareerPhoneNumberDuplicated,
			_advisorListForCareerServices, "advisorCareer", CareerAdvisorId, v => CareerAdvisorId = v, () => CareerAdvisorId);
		builder.CloseRegion();

		builder.OpenRegion(222);
		BuildAreaRow(builder, "FINANCIAL_AID",
			FinancialAidPhoneNumber, v => FinancialAidPhoneNumber = v, () => FinancialAidPhoneNumber,
			IsFinancialAidPartial, IsFinancialAidPhoneNumberValid, IsFinancialAidPhoneNumberDuplicate,
			_advisorListForFinancialAid, "advisorFinancialAid", FinancialAidAdvisorId, v => FinancialAidAdvisorId = v, () => FinancialAidAdvisorId);
		builder.CloseRegion();

		builder.OpenRegion(279);
		BuildAreaRow(builder, "INTERNATIONAL",
			InternationalPhoneNumber, v => InternationalPhoneNumber = v, () => InternationalPhoneNumber,
			IsInternationalPartial, IsInternationalPhoneNumberValid, IsInternationalPhoneNumberDuplicate,
			_advisorListForInternational, "advisorInternational", InternationalAdvisorId, v => InternationalAdvisorId = v, () => InternationalAdvisorId);
		builder.CloseRegion();

		builder.OpenRegion(336);
		BuildAreaRow(builder, "STUDENT_ACCOUNTS",
			StudentAccountsPhoneNumber, v => StudentAccountsPhoneNumber = v, () => StudentAccountsPhoneNumber,
			IsStudentAccountsPartial, IsStudentAccountsPhoneNumberValid, IsStudentAccountsPhoneNumberDuplicate,
			_advisorListForStudentAccounts, "advisorStudentAccounts", StudentAccountsAdvisorId, v => StudentAccountsAdvisorId = v, () => StudentAccountsAdvisorId);
		builder.CloseRegion();
	}

	/// <summary>
	/// Builds one area row from three items spanning 2, 2 and 3 columns, filling the group's 7.
	/// Values and flags arrive as snapshots; the setter lambdas write back to the component's
	/// properties, and the EventCallback tied to this component re-renders it after each change.
	/// </summary>
	private void BuildAreaRow(RenderTreeBuilder builder, string areaKey,
		string phoneNumber, Action<string> setPhoneNumber, Expression<Func<string>> phoneNumberExpression,
		bool isPartial, bool isPhoneNumberValid, bool isPhoneNumberDuplicate,
		List<AdvisorEditModel> advisors, string advisorFieldId, int advisorId, Action<int> setAdvisorId, Expression<Func<int>> advisorIdExpression) {
		builder.OpenComponent<FormItem>(0);
		builder.AddAttribute(1, "ColSpan", 2);
		builder.AddAttribute(2, "Template", (RenderFragment)(item => {
			item.OpenElement(0, "label");
			item.AddAttribute(1, "class", "k-label k-form-label");
			item.AddContent(2, _loc["AREA"].Value);
			item.CloseElement();
			item.OpenElement(3, "div");
			item.OpenElement(4, "b");
			item.AddContent(5, _loc[areaKey].Value);
			item.CloseElement();
			item.CloseElement();
		}));
		builder.CloseComponent();

		builder.OpenComponent<FormItem>(3);
		builder.AddAttribute(4, "ColSpan", 2);
		builder.AddAttribute(5, "Template", (RenderFragment)(item => {
			item.OpenElement(0, "label");
			item.AddAttribute(1, "class", "k-label k-form-label");
			item.AddContent(2, _loc["PHONE"].Value);
			item.CloseElement();
			item.OpenComponent<TelerikMaskedTextBox>(3);
			// Whatever punctuation the bound value carries, the validity check and FormatSmsNumber
			// look only at its digits.
			item.AddAttribute(4, "Mask", "+1 (000) 000-0000");
			item.AddAttribute(5, "InputMode", "tel");
			item.AddAttribute(6, "Value", phoneNumber);
			item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setPhoneNumber));
			item.AddAttribute(8, "ValueExpression", phoneNumberExpression);
			item.CloseComponent();
			item.OpenElement(9, "label");
			// Phone-missing note: shown only when the area is partial because an advisor was
			// chosen while the phone is blank.
			item.AddAttribute(10, "class", isPartial && string.IsNullOrWhiteSpace(phoneNumber) ? "error-message" : "hidden");
			item.AddContent(11, _loc["SMS_DATA_MISSING"].Value);
			item.CloseElement();
			item.OpenElement(12, "label");
			// Shown whenever the number is non-blank with fewer than ten digits.
			item.AddAttribute(13, "class", !isPhoneNumberValid ? "error-message" : "hidden");
			item.AddContent(14, _loc["INVALID_PHONE"].Value);
			item.CloseElement();
			item.OpenElement(15, "label");
			// Shown when this area's number equals another area's after reduction to plus signs
			// and digits.
			item.AddAttribute(16, "class", isPhoneNumberDuplicate ? "error-message" : "hidden");
			item.AddContent(17, _loc["DUPLICATE_PHONE"].Value);
			item.CloseElement();
		}));
		builder.CloseComponent();

		builder.OpenComponent<FormItem>(6);
		builder.AddAttribute(7, "ColSpan", 3);
		builder.AddAttribute(8, "Template", (RenderFragment)(item => {
			item.OpenElement(0, "label");
			item.AddAttribute(1, "class", "k-label k-form-label");
			item.AddContent(2, _loc["DEFAULT_ADVISOR"].Value);
			item.CloseElement();
			// Lists the area's advisors by Name and binds their Id; an id of 0 or less counts as
			// no advisor in the partial and save checks.
			item.OpenComponent<TelerikComboBox<AdvisorEditModel, int>>(3);
			item.AddAttribute(4, "Data", advisors);
			item.AddAttribute(5, "Id", advisorFieldId);
			item.AddAttribute(6, "TextField", "Name");
			item.AddAttribute(7, "ValueField", "Id");
			item.AddAttribute(8, "ValueExpression", advisorIdExpression);
			item.AddAttribute(9, "Value", advisorId);
			item.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, setAdvisorId));
			item.CloseComponent();
			item.OpenElement(11, "label");
			// Advisor-missing note: shown only when a phone is entered and no advisor is chosen.
			item.AddAttribute(12, "class", isPartial && advisorId <= 0 ? "error-message" : "hidden");
			item.AddContent(13, _loc["SMS_DATA_MISSING"].Value);
			item.CloseElement();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Shows a placeholder spanning all 7 columns when the list is empty; otherwise each field gets
	/// a name box, a value box and a delete icon spanning 3, 3 and 1 columns.
	/// </summary>
	private void BuildUserDefinedFields(RenderTreeBuilder builder) {
		if(_userDefinedFields.Count == 0) {
			builder.OpenComponent<FormItem>(398);
			builder.AddAttribute(399, "ColSpan", 7);
			builder.AddAttribute(400, "Template", (RenderFragment)(item => {
				item.OpenElement(401, "label");
				item.AddAttribute(402, "class", "k-label k-form-label");
				item.AddContent(403, _loc["NO_OPTIONS_AVAILABLE"].Value);
				item.CloseElement();
			}));
			builder.CloseComponent();
			return;
		}

		foreach(var field in _userDefinedFields) {
			builder.OpenComponent<FormItem>(404);
			builder.AddAttribute(405, "ColSpan", 3);
			builder.AddAttribute(406, "Template", (RenderFragment)(item => {
				item.OpenElement(407, "label");
				item.AddAttribute(408, "class", "k-label k-form-label");
				item.AddContent(409, _loc["NAME"].Value);
				item.CloseElement();
				item.OpenComponent<TelerikTextBox>(411);
				item.AddAttribute(412, "Value", field.FieldName);
				// Name edits write into the field object; for a field loaded from storage that is
				// the same object held in CustomFields.
				item.AddAttribute(413, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { field.FieldName = value; }));
				item.AddAttribute(414, "ValueExpression", (Expression<Func<string>>)(() => field.FieldName));
				item.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(416);
			builder.AddAttribute(417, "ColSpan", 3);
			builder.AddAttribute(418, "Template", (RenderFragment)(item => {
				item.OpenElement(419, "label");
				item.AddAttribute(420, "class", "k-label k-form-label");
				item.AddContent(421, _loc["VALUE"].Value);
				item.CloseElement();
				item.OpenComponent<TelerikTextBox>(423);
				item.AddAttribute(424, "Value", field.FieldValue);
				// Value edits likewise go straight into the field object, so no copy step is
				// needed before save.
				item.AddAttribute(425, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { field.FieldValue = value; }));
				item.AddAttribute(426, "ValueExpression", (Expression<Func<string>>)(() => field.FieldValue));
				item.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<FormItem>(428);
			builder.AddAttribute(429, "ColSpan", 1);
			builder.AddAttribute(430, "Class", "pt-row");
			builder.AddAttribute(431, "Template", (RenderFragment)(item => {
				item.OpenElement(432, "span");
				item.AddAttribute(433, "style", "cursor: pointer");
				// The delete icon removes this field through RemoveRange; the closure captures
				// this iteration's field.
				item.AddAttribute(434, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(field)));
				item.AddMarkupContent(435, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
				item.CloseElement();
			}));
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// The add-field button appears only when _configId is nonzero, and ButtonType.Button keeps a
	/// click from submitting the form. FormButtonsComponent gets the read-only flag and the cancel
	/// handler.
	/// </summary>
	private void BuildFormButtons(RenderTreeBuilder builder) {
		if(_configId != 0) {
			builder.OpenComponent<TelerikButton>(437);
			builder.AddAttribute(438, "ButtonType", ButtonType.Button);
			builder.AddAttribute(439, "ThemeColor", "primary");
			builder.AddAttribute(440, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddUserDefinedFieldClick));
			builder.AddAttribute(441, "ChildContent", (RenderFragment)(content => {
				content.AddContent(442, _loc["ADD_USER_DEFINED_FIELD"].Value);
			}));
			builder.CloseComponent();
		}

		builder.OpenComponent<FormButtonsComponent>(443);
		builder.AddAttribute(444, "isReadonly", isReadonly);
		builder.AddAttribute(445, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
		builder.CloseComponent();
	}
}
