/*
 * Loads, edits and saves the international-student record of one student through a Telerik form
 * that is built by hand in BuildRenderTree rather than from Razor markup. OnInitializedAsync
 * fetches the visa and country reference lists from the "CommunicationsAPI" client, then
 * ReloadEntity pulls the record, fills gaps from the applicant and picks the primary international
 * advisor. Inputs write straight into the shared entity object, and the nested Build methods
 * reread entity on each render, so flipping a switch such as personal or sponsor funds adds or
 * removes whole groups of fields. A valid submit runs SaveItem, which sends the entity with a PUT
 * and then raises OnSaved. Dependents are edited in an inline grid whose create, update and delete
 * handlers change entity.Dependents directly.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Communication.Components.International {
    public class InternationalDetails : ComponentBase {
        [Parameter]
        public int StudentId { get; set; }

        [Parameter]
        public int PersonId { get; set; }

        [Parameter]
        public EventCallback<int> OnSaved { get; set; }

        /// <summary>
        /// The one model shared by the form, the dependents grid and SaveItem. ReloadEntity
        /// replaces the whole instance, and the form's Model parameter picks up the new object on
        /// the next render.
        /// </summary>
        public WelreVio.Sis.WebApp.Shared.Models.Admissions.ApplicantInternationalModel entity { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.Admissions.ApplicantInternationalModel();

        [Inject] private NavigationManager _navigationManager { get; set; }

        [CascadingParameter]
        public Web.Shared.Framework.NotificationComponent notifier { get; set; }

        [Inject]
        private WebApp.Shared.Services.Academics.IAdvisorsService _advisorsService { get; set; }

        [Inject]
        private WebApp.Shared.Services.Academics.IStudentsService _studentsService { get; set; }

        [Inject]
        private WebApp.Shared.Services.FinancialAid.Dja.INewLeafIntegrationService _newLeafService { get; set; }

        [Inject]
        private WebApp.Shared.Services.SystemConfiguration.IInstitutionsService _institutionService { get; set; }

        [Inject]
        private WebApp.Shared.Services.IUserProfileService _userProfileService { get; set; }

        [Inject]
        private System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private WebApp.Shared.Services.SystemConfiguration.IOrganizationsService _organizationService { get; set; }

        [Inject]
        WebApp.Shared.Services.Admissions.IApplicantsService _applicantService { get; set; }

        /// <summary>
        /// When true, the fieldset is disabled, the switches and some combo boxes get Enabled
        /// false, the General fields are disabled and the Save button is not rendered.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; } = false;

        private string SsnDisplayValue { get; set; } = "*********";

        private InstitutionModel inst { get; set; } = new InstitutionModel();

        private List<ReferenceItemModel> _campusesData { get; set; } = new List<ReferenceItemModel>();

        private List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> visaTypeList { get; set; } = new();
        private List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel> countryList { get; set; } = new();

        private List<AdvisorListModel> _advisorsData { get; set; } = new List<AdvisorListModel>();

        /// <summary>
        /// Holds one of the two CSS classes defined in the style block of BuildRenderTree. It hides
        /// the grid with display:none instead of removing it, so the grid stays in the render tree.
        /// </summary>
        private string dependentsDivClass = "hide-dependents";

        /// <summary>
        /// Temporary ids for rows created in the grid, handed out as -100, -99, -98 and so on. They
        /// only need to differ from one another so the update and delete handlers can find a row by
        /// Id.
        /// </summary>
        private int newDependentId = -100;

        private bool showIsirSearch { get; set; }

        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// The reference lists load before ReloadEntity, so the combo boxes already have their data
        /// when the entity arrives. The using disposes only this client; ReloadEntity creates its
        /// own.
        /// </summary>
        protected override async Task OnInitializedAsync() {

            using var commClient = _httpClientFactory.CreateClient("CommunicationsAPI");

            // Both lists hold ReferenceItemModel items; AddReferenceComboBox shows their Name and
            // stores their Code in the entity.
            visaTypeList = await commClient.GetFromJsonAsync<List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel>>($"ReferenceTypes/SevisVisas");
            countryList = await commClient.GetFromJsonAsync<List<WelreVio.Sis.WebApp.Shared.Models.ReferenceItemModel>>($"ReferenceTypes/SevisCountries");

            // The preference comes back as a string with "0" as the fallback. When GetIntValue
            // yields no number, GetValueOrDefault turns it into 0 and institution 0 is requested.
            var instId = await _userProfileService.GetPreferenceAsync("Institution", "0");

            inst = await _institutionService.GetAsync(instId.GetIntValue().GetValueOrDefault());

            await ReloadEntity();
        }

        /// <summary>
        /// Does nothing when StudentId is zero or negative, which leaves the empty model from the
        /// field initializer. The applicant is read first because its identifier and campus are
        /// needed when no international record exists yet.
        /// </summary>
        private async Task ReloadEntity() {
            if (StudentId > 0) {
                var applicant = await _applicantService.GetAsync(StudentId);

                // A PersonId of 0 in the returned record is what marks the record as not yet
                // existing.
                entity = await _httpClientFactory.CreateClient("CommunicationsAPI").GetFromJsonAsync<WelreVio.Sis.WebApp.Shared.Models.Admissions.ApplicantInternationalModel>($"InternationalStudents/Applicants/{StudentId}");

                if (entity.PersonId == 0) { // this should be populated so if it's not then we know the student didn't have it and we should add what we have.

                    entity.PersonId = PersonId;

                    entity.StudentIdentifier = applicant.StudentIdentifier;

                    // A null campus on the applicant becomes 0 here.
                    entity.CampusId = applicant.CampusId.GetValueOrDefault();

                } else { //person had record so marking the footprint
                    // Because the General fields are enabled only while IsInternational is on, an
                    // existing record opens with them editable.
                    entity.IsInternational = true;
                }

                // Set on both paths so the value SaveItem sends always matches the StudentId
                // parameter.
                entity.StudentId = StudentId;

                // True only when the list is non-null and has at least one row. The CSS class
                // follows it, so the grid starts visible exactly when there are dependents to
                // show.
                entity.HasDependents = entity.Dependents != null && entity.Dependents.Any();

                dependentsDivClass = entity.HasDependents ? "show-dependents" : "hide-dependents";

                var adv = await _advisorsService.GetListAsync();

                // Keeps only advisors whose area is "international". DistinctBy keeps the first
                // entry per Id, so two rows with Id 7 become one and the combo box has no
                // duplicate values.
                _advisorsData = adv.Where(w => w.AdvisementArea == "international").DistinctBy(a => a.Id).ToList();

                var advisors = await _studentsService.GetStudentAdvisorsAsync(StudentId);

                // A primary international advisor overrides the AdvisorId stored in the record. If
                // there is none, the value from the GET stays.
                var primaryAdvisor = advisors.FirstOrDefault(w => w.AdvisementArea == "international" && w.IsPrimary);

                if (primaryAdvisor != null) {
                    entity.AdvisorId = primaryAdvisor.Id;
                }
            }
        }


        /// <summary>
        /// The combo box's OnChange hands over the selection as an object. Casting it to int?
        /// stores the advisor Id, and a null clears the selection.
        /// </summary>
        private void AdvisorChangedHandler(object value) {

            entity.AdvisorId = (int?)value;
        }

        /// <summary>
        /// Only "True" or "False" text parses; any other value leaves the class unchanged.
        /// HasDependents itself is set by the switch's own binding, so this handler changes
        /// visibility only.
        /// </summary>
        private void HandleDependentsChange(object value) {

            if (bool.TryParse(value.ToString(), out bool result)) {
                dependentsDivClass = result ? "show-dependents" : "hide-dependents";
            }
        }

        /// <summary>
        /// Runs from the form's OnValidSubmit. The PUT is sent only while IsInternational is on,
        /// but OnSaved is raised with StudentId afterward in every case, including when the save
        /// was skipped or failed.
        /// </summary>
        private async Task SaveItem() {

            if (entity.IsInternational) {

                var commClient = _httpClientFactory.CreateClient("CommunicationsAPI");

                var res = await commClient.PutAsJsonAsync("InternationalStudents", entity);

                if (res.IsSuccessStatusCode) {
                    notifier.ShowSuccess(_loc["INTERNATIONAL_INFORMATION_SAVED"]);
                } else {
                    // The response body becomes the detail text of the error notification.
                    var err = await res.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["SAVE_FAILED"], err);
                }
            }

            await OnSaved.InvokeAsync(StudentId);
        }

        /// <summary>
        /// The grid hands over the new row, which takes the next temporary id before it is
        /// appended. The first new row gets -100 and the counter moves on to -99.
        /// </summary>
        private void CreateDependentItem(GridCommandEventArgs args) {

            if (args.Item is WelreVio.Sis.WebApp.Shared.Models.Admissions.InternationalDependent dependent) {

                dependent.Id = newDependentId++;

                entity.Dependents.Add(dependent);
            }
        }


        /// <summary>
        /// Matches by Id, so the row removed is the one held in entity.Dependents. An Id that is
        /// not found changes nothing.
        /// </summary>
        private void DeleteDependentItem(GridCommandEventArgs args) {

            if (args.Item is InternationalDependent dependent) {

                var c = entity.Dependents.FirstOrDefault(w => w.Id == dependent.Id);

                if (c != null) {
                    entity.Dependents.Remove(c);

                    // Copying into a new list gives entity.Dependents a new reference, so the
                    // grid's Data parameter differs from the previous render.
                    var d = entity.Dependents.ToArray();

                    entity.Dependents = d.ToList();
                }
            }
        }

        /// <summary>
        /// Copies five fields onto the stored row with the same Id. The Id and any other properties
        /// of the stored row are kept.
        /// </summary>
        private void UpdateDependentItem(GridCommandEventArgs args) {

            if (args.Item is InternationalDependent dependent) {

                var c = entity.Dependents.FirstOrDefault(w => w.Id == dependent.Id);

                if (c != null) {

                    c.FirstName = dependent.FirstName;
                    c.LastName = dependent.LastName;
                    c.RelationshipToStudent = dependent.RelationshipToStudent;
                    c.DateOfBirth = dependent.DateOfBirth;
                    c.CountryOfBirth = dependent.CountryOfBirth;

                    // Same new-reference step as in the delete handler, so the grid sees a changed
                    // Data parameter.
                    var d = entity.Dependents.ToArray();

                    entity.Dependents = d.ToList();
                }
            }
        }

        /// <summary>
        /// Sequence numbers are counted per builder, so each nested RenderFragment restarts at 0.
        /// Blazor leaves out the disabled attribute when isReadonly is false, and a disabled
        /// fieldset disables the native form controls inside it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(4);
            builder.AddComponentParameter(5, "ChildContent", new RenderFragment(card => {
                card.OpenComponent<CardHeader>(0);
                card.AddComponentParameter(1, "ChildContent", new RenderFragment(header => {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h6");
                    header.AddContent(2, _loc["INTERNATIONAL_STUDENT_INFORMATION"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddComponentParameter(3, "ChildContent", new RenderFragment(BuildCardBody));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // Defines the two classes that dependentsDivClass switches between.
            builder.AddMarkupContent(6, "<style>\n    .show-dependents { display: block; }\n    .hide-dependents { display: none; }\n</style>");
        }

        /// <summary>
        /// DataAnnotationsValidator checks the model before OnValidSubmit fires, so SaveItem runs
        /// only once validation passes; any failures are listed by the validation summary.
        /// </summary>
        private void BuildCardBody(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.OpenComponent<TelerikForm>(1);
            builder.AddComponentParameter(2, "Model", entity);
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddComponentParameter(4, "FormValidation", new RenderFragment(validation => {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            builder.AddComponentParameter(5, "FormItems", new RenderFragment(BuildFormItems));
            builder.AddComponentParameter(6, "FormButtons", new RenderFragment(BuildFormButtons));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Group sequences are spaced 10 apart because AddFormGroup uses offsets up to +4. The
        /// funds flags are read again on every render, so ticking Personal or Sponsor adds that
        /// group on the next render and unticking removes it.
        /// </summary>
        private void BuildFormItems(RenderTreeBuilder builder) {
            AddFormGroup(builder, 0, _loc["GENERAL"].Value, 3, BuildGeneralGroup);
            AddFormGroup(builder, 10, _loc["F_VISA_INFO"].Value, 3, BuildVisaGroup);
            AddFormGroup(builder, 20, _loc["IMMIGRATION_INFO"].Value, 3, BuildImmigrationGroup);
            AddFormGroup(builder, 30, _loc["DEPENDENT_INFO"].Value, 1, BuildDependentsGroup);
            AddFormGroup(builder, 40, _loc["ADVISEMENT"].Value, 4, BuildAdvisementGroup);
            AddFormGroup(builder, 50, _loc["SOURCE_OF_FUNDS"].Value, 3, BuildFundsGroup);

            if (entity.UsingPersonalFunds) {
                AddFormGroup(builder, 60, "Personal Bank Info", 6, BuildPersonalBankGroup);
            }

            if (entity.UsingSponsorFunds) {
                AddFormGroup(builder, 70, _loc["SPONSORS"].Value, null, BuildAddSponsorGroup);

                // Adds one Sponsor Details group per sponsor, all at sequence 80, the way loop
                // iterations share a sequence in Blazor. The lambda captures the current sponsor,
                // so each group edits its own object.
                foreach (var sponsor in entity.Sponsors) {
                    AddFormGroup(builder, 80, _loc["SPONSOR_DETAILS"].Value, 6, group => BuildSponsorGroup(group, sponsor));
                }
            }
        }

        /// <summary>
        /// Worked out once per render: the fields below are usable only while the International
        /// switch is on and the form is not read-only, and turning the switch off disables them on
        /// the next render.
        /// </summary>
        private void BuildGeneralGroup(RenderTreeBuilder builder) {
            var enabled = entity.IsInternational && !isReadonly;

            AddFormItem(builder, 0, "IsInternational", template: item => {
                AddLabel(item, 0, "intflag", _loc["INTERNATIONAL_STUDENT_Q"].Value, false);
                AddSwitch(item, 10, "intflag", entity.IsInternational, v => entity.IsInternational = v, () => entity.IsInternational);
            });

            AddFormItem(builder, 10, "IsInternational", template: item => {
                AddLabel(item, 0, "intflag", _loc["CURRENTLY_IN_THE_US"].Value, false);
                AddSwitch(item, 10, "intflag", entity.CurrentlyInUS, v => entity.CurrentlyInUS = v, () => entity.CurrentlyInUS);
            });

            AddFormItem(builder, 20, "VisaType", enabled: enabled, template: item => {
                AddLabel(item, 0, "visatype", _loc["VISA_TYPE"].Value, true);
                AddReferenceComboBox(item, 10, "visatype", visaTypeList, null, entity.VisaType, v => entity.VisaType = v, () => entity.VisaType);
            });

            // Items that have a field name and a label but no template leave the choice of editor
            // to the Telerik form, which binds it to that property of entity.
            AddFormItem(builder, 30, "InternationalAdmissionNumber", _loc["ADMISSIONS_NUMBER_FROM_I"].Value, enabled: enabled);
            AddFormItem(builder, 40, "TaxId", _loc["TAX_ID"].Value, enabled: enabled);

            AddFormItem(builder, 50, "BirthCity", enabled: enabled, template: item => {
                AddLabel(item, 0, "birthcity", _loc["BIRTH_CITY"].Value, true);
                AddTextBox(item, 10, "birthcity", entity.BirthCity, v => entity.BirthCity = v, () => entity.BirthCity);
            });

            AddFormItem(builder, 60, "HealthInsurance", _loc["HEALTH_INSURANCE"].Value, enabled: enabled);
            AddFormItem(builder, 70, "InsuranceProvider", _loc["INSURANCE_PROVIDER"].Value, enabled: enabled);
            AddFormItem(builder, 80, "InsuranceThroughDate", _loc["INSURANCE_UNTIL_DATE"].Value, enabled: enabled);
        }

        /// <summary>
        /// The two country combo boxes pass no enabled value, so they do not react to isReadonly
        /// directly.
        /// </summary>
        private void BuildVisaGroup(RenderTreeBuilder builder) {
            AddFormItem(builder, 0, "CountryOfBirth", template: item => {
                AddLabel(item, 0, "birthcountry", _loc["COUNTRY_OF_BIRTH"].Value, true);
                AddReferenceComboBox(item, 10, "birthcountry", countryList, null, entity.CountryOfBirth, v => entity.CountryOfBirth = v, () => entity.CountryOfBirth);
            });

            AddFormItem(builder, 10, "CountryOfCitizenship", template: item => {
                AddLabel(item, 0, "citcountry", _loc["COUNTRY_OF_CITIZENSHIP"].Value, true);
                AddReferenceComboBox(item, 10, "citcountry", countryList, null, entity.CountryOfCitizenship, v => entity.CountryOfCitizenship = v, () => entity.CountryOfCitizenship);
            });

            AddFormItem(builder, 20, "I20Remarks", _loc["I_REMARKS"].Value);
            AddFormItem(builder, 30, "EnglishRequired", _loc["ENGLISH_PROFICIENCY_REQUIRED"].Value);
            AddFormItem(builder, 40, "EnglishMet", _loc["ENGLISH_PROFICIENCY_MET"].Value);
            AddFormItem(builder, 50, "EnglishRemarks", _loc["ENGLISH_PROFICIENCY_COMMENT"].Value);
        }

        /// <summary>
        /// The SEVIS number gets a custom template only so its label can carry the required marker;
        /// the other two fields use the form's own editors.
        /// </summary>
        private void BuildImmigrationGroup(RenderTreeBuilder builder) {
            AddFormItem(builder, 0, "SevisId", template: item => {
                AddLabel(item, 0, "sevisnumber", _loc["SEVIS_NUMBER"].Value, true);
                AddTextBox(item, 10, "sevisnumber", entity.SevisId, v => entity.SevisId = v, () => entity.SevisId);
            });

            AddFormItem(builder, 10, "PassportNumber", _loc["PASSPORT_NUMBER"].Value);
            AddFormItem(builder, 20, "VisaNumber", _loc["VISA_NUMBER"].Value);
        }

        /// <summary>
        /// The switch both sets HasDependents through its binding and calls HandleDependentsChange
        /// to show or hide the grid. The grid is always rendered, uses inline editing and reports
        /// its Add, Save and Delete actions to the three handlers.
        /// </summary>
        private void BuildDependentsGroup(RenderTreeBuilder builder) {
            AddFormItem(builder, 0, "HasDependents", template: item => {
                AddLabel(item, 0, "depflag", _loc["DEPENDENTS"].Value, false);
                AddSwitch(item, 10, "depflag", entity.HasDependents, v => entity.HasDependents = v, () => entity.HasDependents, HandleDependentsChange);
            });

            AddFormItem(builder, 10, null, template: item => {
                item.OpenElement(0, "div");
                item.AddAttribute(1, "class", dependentsDivClass);
                item.OpenComponent<TelerikGrid<InternationalDependent>>(2);
                item.AddComponentParameter(3, "Data", entity.Dependents);
                item.AddComponentParameter(4, "EditMode", GridEditMode.Inline);
                item.AddComponentParameter(5, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDependentItem));
                item.AddComponentParameter(6, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, DeleteDependentItem));
                item.AddComponentParameter(7, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, CreateDependentItem));
                item.AddComponentParameter(8, "GridToolBarTemplate", new RenderFragment(toolbar => {
                    AddCommandButton(toolbar, 0, "Add", FontIcon.Plus, false, "Add Dependent");
                }));
                item.AddComponentParameter(9, "GridColumns", new RenderFragment(BuildDependentColumns));
                item.CloseComponent();
                item.CloseElement();
            });
        }

        /// <summary>
        /// Each column takes its own block of ten sequence numbers.
        /// </summary>
        private void BuildDependentColumns(RenderTreeBuilder builder) {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", "LastName");
            builder.AddComponentParameter(2, "Title", "Last Name");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddComponentParameter(11, "Field", "FirstName");
            builder.AddComponentParameter(12, "Title", "First Name");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(20);
            builder.AddComponentParameter(21, "Field", "DateOfBirth");
            builder.AddComponentParameter(22, "Title", "Date of Birth");
            // The row arrives as object and is cast back to InternationalDependent. The date is
            // shown with ToShortDateString, so its format follows the current culture.
            builder.AddComponentParameter(23, "Template", new RenderFragment<object>(context => cell => {
                var dependent = context as InternationalDependent;
                cell.OpenElement(0, "span");
                cell.AddContent(1, dependent.DateOfBirth.ToShortDateString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(30);
            builder.AddComponentParameter(31, "Field", "CountryOfBirth");
            builder.AddComponentParameter(32, "Title", "Country of Birth");
            // Used only while a row is being edited. Outside edit mode the column has no template,
            // so the cell shows the stored country Code.
            builder.AddComponentParameter(33, "EditorTemplate", new RenderFragment<object>(context => editor => {
                var dependent = context as InternationalDependent;
                AddReferenceComboBox(editor, 0, null, countryList, !isReadonly, dependent.CountryOfBirth, v => dependent.CountryOfBirth = v, () => dependent.CountryOfBirth);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(40);
            builder.AddComponentParameter(41, "Field", "RelationshipToStudent");
            builder.AddComponentParameter(42, "Title", "Relationship");
            builder.CloseComponent();

            // Save and Cancel pass showInEdit as true; Edit and Delete do not.
            builder.OpenComponent<GridCommandColumn>(50);
            builder.AddComponentParameter(51, "ChildContent", new RenderFragment<object>(context => commands => {
                AddCommandButton(commands, 0, "Save", FontIcon.Save, true, "Update");
                AddCommandButton(commands, 10, "Edit", FontIcon.Pencil, false, "Edit");
                AddCommandButton(commands, 20, "Delete", FontIcon.Trash, false, "Delete");
                AddCommandButton(commands, 30, "Cancel", FontIcon.Cancel, true, "Cancel");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The Id matches the label's for value. The combo box lists advisor names and stores the
        /// advisor Id; both OnChange and the bound setter write entity.AdvisorId.
        /// </summary>
        private void BuildAdvisementGroup(RenderTreeBuilder builder) {
            AddFormItem(builder, 0, null, colSpan: 2, template: item => {
                AddLabel(item, 0, "AdvisorId", _loc["ADVISOR"].Value, false);
                item.OpenComponent<TelerikComboBox<AdvisorListModel, int?>>(10);
                item.AddComponentParameter(11, "Data", _advisorsData);
                item.AddComponentParameter(12, "Id", "AdvisorId");
                item.AddComponentParameter(13, "Placeholder", _loc["SELECT_AN_ADVISOR"].Value);
                item.AddComponentParameter(14, "TextField", "Name");
                item.AddComponentParameter(15, "ValueField", "Id");
                item.AddComponentParameter(16, "OnChange", EventCallback.Factory.Create<object>(this, AdvisorChangedHandler));
                AddBinding(item, 17, entity.AdvisorId, v => entity.AdvisorId = v, () => entity.AdvisorId);
                item.CloseComponent();
            });
        }

        /// <summary>
        /// These two flags decide whether BuildFormItems adds the personal bank group and the
        /// sponsor groups.
        /// </summary>
        private void BuildFundsGroup(RenderTreeBuilder builder) {
            AddFormItem(builder, 0, "UsingPersonalFunds", _loc["PERSONAL"].Value);
            AddFormItem(builder, 10, "UsingSponsorFunds", _loc["SPONSOR_S"].Value);
        }

        /// <summary>
        /// In this six-column group the spans fill each row exactly: name 6; phone 3 plus address
        /// 3; city 2, state 1, country 2 and postal code 1; then the two fund amounts at 3 each.
        /// </summary>
        private void BuildPersonalBankGroup(RenderTreeBuilder builder) {
            AddFormItem(builder, 0, "BankInfo_Name", _loc["BANK_NAME"].Value, colSpan: 6);
            AddFormItem(builder, 10, "BankInfo_PhoneNumber", _loc["PHONE"].Value, colSpan: 3);
            AddFormItem(builder, 20, "BankInfo_Address", _loc["ADDRESS"].Value, colSpan: 3);
            AddFormItem(builder, 30, "BankInfo_City", _loc["CITY"].Value, colSpan: 2);
            AddFormItem(builder, 40, "BankInfo_State", _loc["STATE"].Value, colSpan: 1);

            AddFormItem(builder, 50, "BankInfo_Country", colSpan: 2, template: item => {
                AddLabel(item, 0, "bankcountry", _loc["COUNTRY"].Value, false);
                // Unlike the visa-group country boxes, this one is disabled directly when the form
                // is read-only.
                AddReferenceComboBox(item, 10, "bankcountry", countryList, !isReadonly, entity.BankInfo_Country, v => entity.BankInfo_Country = v, () => entity.BankInfo_Country);
            });

            AddFormItem(builder, 60, "BankInfo_PostalCode", _loc["POSTAL_CODE"].Value, colSpan: 1);
            AddFormItem(builder, 70, "BankInfo_ForeignCurrencyFunds", _loc["AVAILABLE_FUNDS_FOREIGN_CURRENCY"].Value, colSpan: 3);
            AddFormItem(builder, 80, "BankInfo_USDEquivalentFunds", _loc["AVAILABLE_FUNDS_USD"].Value, colSpan: 3);
        }

        /// <summary>
        /// ButtonType.Button keeps the click from submitting the form. The handler appends an empty
        /// sponsor and replaces the list with a copy, so the next render adds one more Sponsor
        /// Details group.
        /// </summary>
        private void BuildAddSponsorGroup(RenderTreeBuilder builder) {
            AddFormItem(builder, 0, null, template: item => {
                item.OpenComponent<TelerikButton>(0);
                item.AddComponentParameter(1, "ButtonType", ButtonType.Button);
                item.AddComponentParameter(2, "ThemeColor", "light");
                item.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => {
                    entity.Sponsors.Add(new InternationalSponsorModel());
                    var sponsors = entity.Sponsors.ToArray();
                    entity.Sponsors = sponsors.ToList();
                }));
                item.AddComponentParameter(4, "ChildContent", new RenderFragment(content => content.AddContent(0, _loc["ADD_A_SPONSOR"].Value)));
                item.CloseComponent();
            });
        }

        /// <summary>
        /// Every item passes a null field and binds through its template closure, so edits go
        /// straight to this sponsor object. In six columns, the spans of 3, 2 and 1 pair up into
        /// full rows, with address, city and state sharing one row.
        /// </summary>
        private void BuildSponsorGroup(RenderTreeBuilder builder, InternationalSponsorModel sponsor) {
            AddFormItem(builder, 0, null, colSpan: 3, template: item => {
                // The required marker here is a plain " *" in the label text; AddLabel is called
                // with required set to false.
                AddLabel(item, 0, null, $"{_loc["SPONSOR_NAME"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.Name, v => sponsor.Name = v, () => sponsor.Name);
            });

            AddFormItem(builder, 10, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, $"{_loc["RELATIONSHIP_TO_STUDENT"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.RelationshipToStudent, v => sponsor.RelationshipToStudent = v, () => sponsor.RelationshipToStudent);
            });

            AddFormItem(builder, 20, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, $"{_loc["EMAIL"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.EmailAddress, v => sponsor.EmailAddress = v, () => sponsor.EmailAddress);
            });

            AddFormItem(builder, 30, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, _loc["PHONE"].Value, false);
                AddTextBox(item, 10, null, sponsor.PhoneNumber, v => sponsor.PhoneNumber = v, () => sponsor.PhoneNumber);
            });

            AddFormItem(builder, 40, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, _loc["DATE_OF_BIRTH"].Value, false);
                // Bound to a non-nullable DateTime, so the input always holds a date value.
                item.OpenComponent<TelerikDateInput<DateTime>>(10);
                AddBinding(item, 11, sponsor.DateOfBirth, v => sponsor.DateOfBirth = v, () => sponsor.DateOfBirth);
                item.CloseComponent();
            });

            AddFormItem(builder, 50, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, $"{_loc["COUNTRY_OF_CITIZENSIHP"].Value} *", false);
                AddReferenceComboBox(item, 10, null, countryList, null, sponsor.CountryOfCitizenship, v => sponsor.CountryOfCitizenship = v, () => sponsor.CountryOfCitizenship);
            });

            AddFormItem(builder, 60, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, $"{_loc["BANK_NAME"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.BankInfo_Name, v => sponsor.BankInfo_Name = v, () => sponsor.BankInfo_Name);
            });

            AddFormItem(builder, 70, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, $"{_loc["PHONE"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.BankInfo_PhoneNumber, v => sponsor.BankInfo_PhoneNumber = v, () => sponsor.BankInfo_PhoneNumber);
            });

            AddFormItem(builder, 80, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, $"{_loc["ADDRESS"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.BankInfo_Address, v => sponsor.BankInfo_Address = v, () => sponsor.BankInfo_Address);
            });

            AddFormItem(builder, 90, null, colSpan: 2, template: item => {
                AddLabel(item, 0, null, $"{_loc["CITY"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.BankInfo_City, v => sponsor.BankInfo_City = v, () => sponsor.BankInfo_City);
            });

            AddFormItem(builder, 100, null, colSpan: 1, template: item => {
                AddLabel(item, 0, null, $"{_loc["STATE_OR_PROVINCE"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.BankInfo_State, v => sponsor.BankInfo_State = v, () => sponsor.BankInfo_State);
            });

            AddFormItem(builder, 110, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, _loc["COUNTRY"].Value, false);
                AddReferenceComboBox(item, 10, null, countryList, null, sponsor.BankInfo_Country, v => sponsor.BankInfo_Country = v, () => sponsor.BankInfo_Country);
            });

            AddFormItem(builder, 120, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, $"{_loc["POSTAL_CODE"].Value} *", false);
                AddTextBox(item, 10, null, sponsor.BankInfo_PostalCode, v => sponsor.BankInfo_PostalCode = v, () => sponsor.BankInfo_PostalCode);
            });

            AddFormItem(builder, 130, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, _loc["AVAILABLE_FUNDS_FOREIGN_CURRENCY"].Value, false);
                // Fund amounts are edited as decimals shown with two decimal places.
                AddDecimalBox(item, 10, sponsor.BankInfo_ForeignCurrencyFunds, v => sponsor.BankInfo_ForeignCurrencyFunds = v, () => sponsor.BankInfo_ForeignCurrencyFunds);
            });

            AddFormItem(builder, 140, null, colSpan: 3, template: item => {
                AddLabel(item, 0, null, _loc["AVAILABLE_FUNDS_USD"].Value, false);
                AddDecimalBox(item, 10, sponsor.BankInfo_USDEquivalentFunds, v => sponsor.BankInfo_USDEquivalentFunds = v, () => sponsor.BankInfo_USDEquivalentFunds);
            });
        }

        /// <summary>
        /// The Save button is a submit button, so clicking it runs validation and then SaveItem. In
        /// read-only mode no button is rendered.
        /// </summary>
        private void BuildFormButtons(RenderTreeBuilder builder) {
            if (!isReadonly) {
                builder.OpenComponent<TelerikButton>(0);
                builder.AddComponentParameter(1, "Class", "m-2");
                builder.AddComponentParameter(2, "ButtonType", ButtonType.Submit);
                builder.AddComponentParameter(3, "Icon", FontIcon.Save);
                builder.AddComponentParameter(4, "ThemeColor", "primary");
                builder.AddComponentParameter(5, "ChildContent", new RenderFragment(content => content.AddContent(0, _loc["SAVE"].Value)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Uses sequence numbers from sequence to sequence+4, so callers leave a gap of at least
        /// five. Columns and the 20px ColumnSpacing are set only when a column count is given; the
        /// Add Sponsor group passes null and gets neither.
        /// </summary>
        private static void AddFormGroup(RenderTreeBuilder builder, int sequence, string labelText, int? columns, RenderFragment content) {
            builder.OpenComponent<FormGroup>(sequence);
            builder.AddComponentParameter(sequence + 1, "LabelText", labelText);

            if (columns.HasValue) {
                builder.AddComponentParameter(sequence + 2, "Columns", columns.Value);
                builder.AddComponentParameter(sequence + 3, "ColumnSpacing", "20px");
            }

            builder.AddComponentParameter(sequence + 4, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each optional parameter keeps a fixed offset, so leaving one out leaves a gap instead of
        /// shifting the others. The sequence numbers of an item therefore stay the same across
        /// renders, and it uses up to sequence+5.
        /// </summary>
        private static void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelText = null, RenderFragment template = null, bool? enabled = null, int? colSpan = null) {
            builder.OpenComponent<FormItem>(sequence);

            if (enabled.HasValue) {
                builder.AddComponentParameter(sequence + 1, "Enabled", enabled.Value);
            }

            if (colSpan.HasValue) {
                builder.AddComponentParameter(sequence + 2, "ColSpan", colSpan.Value);
            }

            if (field != null) {
                builder.AddComponentParameter(sequence + 3, "Field", field);
            }

            if (labelText != null) {
                builder.AddComponentParameter(sequence + 4, "LabelText", labelText);
            }

            if (template != null) {
                builder.AddComponentParameter(sequence + 5, "Template", template);
            }

            builder.CloseComponent();
        }

        /// <summary>
        /// The for attribute ties the label to the input with the matching Id, and it is left out
        /// when forId is null. A required label also gets a red asterisk icon after its text.
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, int sequence, string forId, string text, bool required) {
            builder.OpenElement(sequence, "label");

            if (forId != null) {
                builder.AddAttribute(sequence + 1, "for", forId);
            }

            builder.AddAttribute(sequence + 2, "class", "k-label k-form-label");
            builder.AddContent(sequence + 3, text);

            if (required) {
                builder.AddMarkupContent(sequence + 4, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
            }

            builder.CloseElement();
        }

        private void AddBinding<T>(RenderTreeBuilder builder, int sequence, T value, Action<T> setter, Expression<Func<T>> expression) {
            builder.AddComponentParameter(sequence, "Value", value);
            builder.AddComponentParameter(sequence + 1, "ValueChanged", EventCallback.Factory.Create<T>(this, setter));
            builder.AddComponentParameter(sequence + 2, "ValueExpression", expression);
        }

        /// <summary>
        /// Switches are disabled whenever the form is read-only. An optional onChange runs in
        /// addition to the binding setter.
        /// </summary>
        private void AddSwitch(RenderTreeBuilder builder, int sequence, string id, bool value, Action<bool> setter, Expression<Func<bool>> expression, Action<object> onChange = null) {
            builder.OpenComponent<TelerikSwitch<bool>>(sequence);

            if (onChange != null) {
                builder.AddComponentParameter(sequence + 1, "OnChange", EventCallback.Factory.Create<object>(this, onChange));
            }

            builder.AddComponentParameter(sequence + 2, "Id", id);
            builder.AddComponentParameter(sequence + 3, "Enabled", !isReadonly);
            AddBinding(builder, sequence + 4, value, setter, expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows each item's Name and stores its Code as the bound string. A null enabled leaves
        /// the component's Enabled parameter unset, and the binding uses sequence+6 through
        /// sequence+8.
        /// </summary>
        private void AddReferenceComboBox(RenderTreeBuilder builder, int sequence, string id, List<ReferenceItemModel> data, bool? enabled, string value, Action<string> setter, Expression<Func<string>> expression) {
            builder.OpenComponent<TelerikComboBox<ReferenceItemModel, string>>(sequence);

            if (id != null) {
                builder.AddComponentParameter(sequence + 1, "Id", id);
            }

            builder.AddComponentParameter(sequence + 2, "Data", data);
            builder.AddComponentParameter(sequence + 3, "TextField", "Name");
            builder.AddComponentParameter(sequence + 4, "ValueField", "Code");

            if (enabled.HasValue) {
                builder.AddComponentParameter(sequence + 5, "Enabled", enabled.Value);
            }

            AddBinding(builder, sequence + 6, value, setter, expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// The Id is added only when given, so labels that pass a null forId are not tied to the
        /// box.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string id, string value, Action<string> setter, Expression<Func<string>> expression) {
            builder.OpenComponent<TelerikTextBox>(sequence);

            if (id != null) {
                builder.AddComponentParameter(sequence + 1, "Id", id);
            }

            AddBinding(builder, sequence + 2, value, setter, expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Fixed at two decimal places; the binding starts at sequence+2.
        /// </summary>
        private void AddDecimalBox(RenderTreeBuilder builder, int sequence, decimal value, Action<decimal> setter, Expression<Func<decimal>> expression) {
            builder.OpenComponent<TelerikNumericTextBox<decimal>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Decimals", 2);
            AddBinding(builder, sequence + 2, value, setter, expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// The command string names the grid action the button triggers. ShowInEdit is set only
        /// when true; otherwise the parameter is left out.
        /// </summary>
        private static void AddCommandButton(RenderTreeBuilder builder, int sequence, string command, FontIcon icon, bool showInEdit, string text) {
            builder.OpenComponent<GridCommandButton>(sequence);
            builder.AddComponentParameter(sequence + 1, "Command", command);
            builder.AddComponentParameter(sequence + 2, "Icon", icon);

            if (showInEdit) {
                builder.AddComponentParameter(sequence + 3, "ShowInEdit", true);
            }

            builder.AddComponentParameter(sequence + 4, "ChildContent", new RenderFragment(content => content.AddContent(0, text)));
            builder.CloseComponent();
        }
    }
}
