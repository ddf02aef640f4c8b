/*
 * Renders an applicant create-or-edit form in code with RenderTreeBuilder rather than Razor
 * markup, plus a modal window that asks the user to confirm a possible duplicate.
 * OnInitializedAsync fills the lookup lists that the combo boxes bind to, then ReloadEntity either
 * loads the applicant named by id or starts a new one. A valid submit runs SaveItem, which adds or
 * updates through the applicant service and opens the student's home page on success. When the
 * server rejects the save with a "409" entry in its errors, SaveItem fills duplicateErrors and
 * shows the modal. Confirming the modal sets SkipDuplicateCheck and calls SaveItem again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IProgramsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService;
using CampusListModel = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CampusListModel;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.Applicants
{
    public class NewProspectDetails : ComponentBase
    {
        /// <summary>
        /// Raw HTML for the red asterisk that marks required fields. It is always added with
        /// AddMarkupContent, so it renders as markup instead of escaped text.
        /// </summary>
        private const string RequiredMarker = "<i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>";

        /// <summary>
        /// A positive id loads and updates an existing applicant. Any other value starts a new
        /// applicant, and SaveItem then adds it.
        /// </summary>
        [Parameter] public int id { get; set; }

        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Disables the whole fieldset of inputs. It is also passed to the country combo box as its
        /// Enabled value.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; } = false;

        [Inject] IGradeScalesService _gradeScalesService { get; set; }
        [Inject] ICampusesService _campusService { get; set; }
        [Inject] IProgramsService _programService { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] IAdvisorsService _advisorsService { get; set; }
        [Inject] IInstitutionsService _institutionsService { get; set; }
        [Inject] IInstitutionsService _institutionService { get; set; }
        [Inject] IUserProfileService _userProfileService { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] IOrganizationsService _organizationService { get; set; }
        [Inject] IApplicantsService _applicantService { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// The model the main form binds to. ReloadEntity replaces the instance, and SaveItem sends
        /// whatever it holds at submit time.
        /// </summary>
        ApplicantEditModel entity { get; set; } = new ApplicantEditModel();
        List<CampusListModel> _campusesData { get; set; } = new List<CampusListModel>();
        List<ProgramListModel> _programsData { get; set; } = new List<ProgramListModel>();
        List<ReferenceItemModel> _statusesData { get; set; } = new List<ReferenceItemModel>();
        List<AdvisorListModel> _advisorsData { get; set; } = new List<AdvisorListModel>();
        /// <summary>
        /// Text shown in the duplicate window. SaveItem builds it from the institution's
        /// duplicate-check fields.
        /// </summary>
        string duplicateErrors { get; set; } = string.Empty;
        /// <summary>
        /// Bound to the duplicate window's Visible attribute, so setting it opens or closes the
        /// modal on the next render.
        /// </summary>
        bool showDuplicateError { get; set; } = false;
        /// <summary>
        /// Gives the confirmation form a Model to bind to. The model has no members, so its
        /// DataAnnotationsValidator has nothing to reject, and submitting always reaches
        /// HandleSaveDuplicate.
        /// </summary>
        OverrideDuplicateModel duplicateErrorsModel { get; set; } = new OverrideDuplicateModel();
        private List<GradeScaleListModel> _gradeScales { get; set; } = new List<GradeScaleListModel>();
        /// <summary>
        /// Starts as an empty array, so the country combo box has data to bind to before the
        /// Countries call returns.
        /// </summary>
        ReferenceItemModel[] _countryList { get; set; } = new ReferenceItemModel[0];

        /// <summary>
        /// Replaced by the reference capture in BuildFormBody with the rendered form instance,
        /// which BuildFormButtons hands to the LoadingButton as Ref.
        /// </summary>
        TelerikForm _newProspectForm { get; set; } = new TelerikForm();

        /// <summary>
        /// Sequence numbers here are fixed constants, so the renderer can match frames between
        /// renders. Each nested RenderFragment lambda starts its own numbering at its own builder.
        /// The duplicate window sits inside the outer div after the card, and its visibility
        /// follows showDuplicateError.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    // The header shows the applicant's full name followed by the localized details
                    // label. For a new applicant it shows whatever FullName holds on an empty
                    // model.
                    header.AddContent(6, entity.FullName);
                    header.AddContent(7, " ");
                    header.AddContent(8, _loc["STUDENT_DETAILS"].Value);
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(9);
                card.AddAttribute(10, "ChildContent", (RenderFragment)BuildFormBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikWindow>(11);
            builder.AddAttribute(12, "Visible", showDuplicateError);
            builder.AddAttribute(13, "Modal", true);
            builder.AddAttribute(14, "WindowTitle", (RenderFragment)(title => title.AddContent(15, _loc["POSSIBLE_DUPLICATE"].Value)));
            builder.AddAttribute(16, "WindowContent", (RenderFragment)BuildDuplicateContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the form in a scrolling box sized to the viewport. OnValidSubmit runs SaveItem
        /// only after the form's validation passes.
        /// </summary>
        private void BuildFormBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.AddAttribute(2, "style", "height: calc(100vh - 21rem); overflow-y: auto;");
            builder.OpenComponent<TelerikForm>(3);
            builder.AddAttribute(4, "Model", entity);
            builder.AddAttribute(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(6, "FormItems", (RenderFragment)BuildFormItems);
            builder.AddAttribute(7, "FormButtons", (RenderFragment)BuildFormButtons);
            builder.AddComponentReferenceCapture(8, form => _newProspectForm = (TelerikForm)form);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds four labelled groups of form items. Every helper call opens a region at its own
        /// sequence number, so the numbers used inside the helpers cannot collide with those of
        /// their siblings.
        /// </summary>
        private void BuildFormItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<FormGroup>(2);
            builder.AddAttribute(3, "LabelText", _loc["NAME"].Value);
            builder.AddAttribute(4, "Columns", 3);
            builder.AddAttribute(5, "ColumnSpacing", "20px");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(group =>
            {
                // An item with a Field and a template but no label text: the template draws its
                // own label with the required marker, and a text box bound to the same property.
                AddFormItem(group, 0, "FirstName", null, item =>
                {
                    AddRequiredLabel(item, 0, "firstName", $"{_loc["FIRST_NAME"]} ");
                    AddTextBox(item, 1, "firstName", entity.FirstName, value => entity.FirstName = value, () => entity.FirstName);
                });
                AddFormItem(group, 1, "LastName", null, item =>
                {
                    AddRequiredLabel(item, 0, "lastName", $"{_loc["LAST_NAME"]} ");
                    AddTextBox(item, 1, "lastName", entity.LastName, value => entity.LastName = value, () => entity.LastName);
                });
                // Items with a Field and label text but no template are left to the form to render
                // its default editor for the named model property.
                AddFormItem(group, 2, "PreferredName", $"{_loc["PREFERRED_NAME"]} ", null);
                AddFormItem(group, 3, "BirthDate", $"{_loc["BIRTHDATE"]} ", null);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(7);
            builder.AddAttribute(8, "LabelText", _loc["CONTACT"].Value);
            builder.AddAttribute(9, "Columns", 3);
            builder.AddAttribute(10, "ColumnSpacing", "20px");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(group =>
            {
                AddFormItem(group, 0, "PersonalEmailAddress", null, item =>
                {
                    AddRequiredLabel(item, 0, "emailAddress", $"{_loc["EMAIL_ADDRESS"]} ");
                    AddTextBox(item, 1, "emailAddress", entity.PersonalEmailAddress, value => entity.PersonalEmailAddress = value, () => entity.PersonalEmailAddress);
                });
                // This item passes label text as well as a template, and the template draws its
                // own required label.
                AddFormItem(group, 1, "PhoneNumber", $"{_loc["PHONE_NUMBER"]} *", item =>
                {
                    AddRequiredLabel(item, 0, "phoneNumber", $"{_loc["PHONE_NUMBER"]} ");
                    AddTextBox(item, 1, "phoneNumber", entity.PhoneNumber, value => entity.PhoneNumber = value, () => entity.PhoneNumber);
                });
                AddFormItem(group, 2, "Address", $"{_loc["ADDRESS"]} ", null);
                AddFormItem(group, 3, "City", $"{_loc["CITY"]} ", null);
                AddFormItem(group, 4, "State", $"{_loc["STATE"]} ", null);
                AddFormItem(group, 5, "Zip", $"{_loc["ZIP_CODE"]} ", null);
                // The country label is built inline so it can hold both a SetupLabel linking to
                // the geographic locations settings and the required marker. The label uses
                // sequences 0 to 6, so the combo box starts at 7.
                AddFormItem(group, 6, "CountryId", null, item =>
                {
                    item.OpenElement(0, "label");
                    item.AddAttribute(1, "for", "CountryId");
                    item.AddAttribute(2, "class", "k-label k-form-label");
                    item.OpenComponent<SetupLabel>(3);
                    item.AddAttribute(4, "Route", "/settings/config/0/general/geographiclocations");
                    item.CloseComponent();
                    item.AddContent(5, $"{_loc["COUNTRY"]} ");
                    item.AddMarkupContent(6, RequiredMarker);
                    item.CloseElement();
                    // Unlike the other combo boxes, this one also receives Enabled, which is false
                    // whenever isReadonly is true.
                    AddComboBox(item, 7, _countryList, "CountryId", entity.CountryId, value => entity.CountryId = value, () => entity.CountryId, enabled: !isReadonly);
                });
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(12);
            builder.AddAttribute(13, "LabelText", _loc["STATUS"].Value);
            builder.AddAttribute(14, "Columns", 3);
            builder.AddAttribute(15, "ColumnSpacing", "20px");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(group =>
            {
                AddFormItem(group, 0, "StatusId", $"{_loc["STATUS"]} *", item =>
                {
                    AddRequiredLabel(item, 0, "StatusId", $"{_loc["STATUS"]}");
                    AddComboBox(item, 1, _statusesData, "StatusId", entity.StatusId, value => entity.StatusId = value, () => entity.StatusId);
                });
                AddFormItem(group, 1, "ProgramId", $"{_loc["PROGRAM"]} ", item =>
                {
                    // The route is passed with its "{instid}" placeholder exactly as written here.
                    AddSetupLabel(item, 0, "ProgramId", "/settings/config/{instid}/academics/programs", _loc["PROGRAM"]);
                    // Choosing a program runs HandleProgramChange, which clears the selected
                    // campus and reloads the campus list.
                    AddComboBox(item, 1, _programsData, "ProgramId", entity.ProgramId, value => entity.ProgramId = value, () => entity.ProgramId, onChange: HandleProgramChange);
                });
                // This item's Field is "StatusId", while its template binds CampusId.
                AddFormItem(group, 2, "StatusId", $"{_loc["CAMPUS"]} ", item =>
                {
                    AddSetupLabel(item, 0, "CampusId", "/settings/config/{instid}/institution/campuses", _loc["CAMPUS"]);
                    AddComboBox(item, 1, _campusesData, "CampusId", entity.CampusId, value => entity.CampusId = value, () => entity.CampusId);
                });
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(17);
            builder.AddAttribute(18, "LabelText", _loc["ADVISEMENT"].Value);
            builder.AddAttribute(19, "Columns", 3);
            builder.AddAttribute(20, "ColumnSpacing", "20px");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(group =>
            {
                // Advisor is the one combo box without a required marker, and its label is plain
                // text without a setup link.
                AddFormItem(group, 0, "AdvisorId", null, item =>
                {
                    item.OpenElement(0, "label");
                    item.AddAttribute(1, "for", "AdvisorId");
                    item.AddAttribute(2, "class", "k-label k-form-label");
                    item.AddContent(3, $"{_loc["ADVISOR"]} ");
                    item.CloseElement();
                    AddComboBox(item, 4, _advisorsData, "AdvisorId", entity.AdvisorId, value => entity.AdvisorId = value, () => entity.AdvisorId);
                });
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The save button receives the form reference as Ref. The cancel button is of type Button,
        /// so clicking it navigates away instead of submitting the form.
        /// </summary>
        private void BuildFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LoadingButton>(0);
            builder.AddAttribute(1, "Icon", FontIcon.Save);
            builder.AddAttribute(2, "ThemeColor", "primary");
            builder.AddAttribute(3, "Ref", _newProspectForm);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, _loc["SAVE"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(6);
            builder.AddAttribute(7, "ButtonType", ButtonType.Button);
            builder.AddAttribute(8, "Icon", FontIcon.ArrowLeft);
            builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToList));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, _loc["CANCEL"].Value)));
            builder.CloseComponent();
        }

        /// <summary>
        /// The confirmation content: a form over the empty override model, two message lines, and
        /// buttons whose save text is the localized "ADD".
        /// </summary>
        private void BuildDuplicateContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            builder.AddAttribute(1, "Model", duplicateErrorsModel);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveDuplicate));
            builder.AddAttribute(3, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
            }));
            builder.AddAttribute(4, "FormItems", (RenderFragment)(items =>
            {
                // The first line shows the duplicate-field message built in SaveItem. The second
                // asks whether to add the person anyway.
                AddFormItem(items, 0, null, null, item => AddMessage(item, duplicateErrors));
                AddFormItem(items, 1, null, null, item => AddMessage(item, _loc["DO_YOU_WANT_STILL_WANT_TO_ADD_THIS_PERSON"]));
            }));
            builder.AddAttribute(5, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(0);
                buttons.AddAttribute(1, "SaveButtonText", _loc["ADD"].Value);
                buttons.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelDuplicate));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Attributes whose argument is null are left out entirely, so FormItem keeps its own
        /// defaults for Field, LabelText and Template. The region makes the inner sequence numbers
        /// 0 to 3 local to this call.
        /// </summary>
        private static void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelText, RenderFragment template)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            if (field != null)
            {
                builder.AddAttribute(1, "Field", field);
            }
            if (labelText != null)
            {
                builder.AddAttribute(2, "LabelText", labelText);
            }
            if (template != null)
            {
                builder.AddAttribute(3, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes the visible label text, then the asterisk markup, inside a label tied to the
        /// input id given in forId.
        /// </summary>
        private static void AddRequiredLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", forId);
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, text);
            builder.AddMarkupContent(4, RequiredMarker);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static void AddSetupLabel(RenderTreeBuilder builder, int sequence, string forId, string route, string name)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SetupLabel>(0);
            builder.AddAttribute(1, "For", forId);
            builder.AddAttribute(2, "Route", route);
            builder.AddAttribute(3, "Name", name);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens no region, because it is only called as the whole body of a template lambda, where
        /// the numbering starts fresh.
        /// </summary>
        private static void AddMessage(RenderTreeBuilder builder, string text)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "span");
            builder.AddContent(2, text);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddTextBox(RenderTreeBuilder builder, int sequence, string inputId, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikTextBox>(0);
            builder.AddAttribute(1, "Id", inputId);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// TextField "Name" and ValueField "Id" are fixed, so every item type passed in must expose
        /// Name and Id members. Enabled and OnChange are added only when the caller supplies them.
        /// </summary>
        private void AddComboBox<TItem, TValue>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> data, string inputId,
            TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression,
            bool? enabled = null, Func<object, Task> onChange = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikComboBox<TItem, TValue>>(0);
            builder.AddAttribute(1, "Data", data);
            builder.AddAttribute(2, "Id", inputId);
            if (enabled.HasValue)
            {
                builder.AddAttribute(3, "Enabled", enabled.Value);
            }
            if (onChange != null)
            {
                builder.AddAttribute(4, "OnChange", EventCallback.Factory.Create<object>(this, onChange));
            }
            builder.AddAttribute(5, "TextField", "Name");
            builder.AddAttribute(6, "ValueField", "Id");
            builder.AddAttribute(7, "Width", "100%");
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The lookups load one after another, and the entity is loaded last. Campus data is
        /// guarded against null before sorting.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The named "AdmissionsAPI" client serves the status and country requests below.
            var client = _httpClientFactory.CreateClient("AdmissionsAPI");

            var campusData = await _campusService.GetListAsync();
            if (campusData != null)
            {
                _campusesData = campusData.OrderBy(o => o.Name).ToList();
            }

            var programData = await _programService.GetListAsync();
            _programsData = programData.OrderBy(o => o.Name).ToList();

            var statuses = await client.GetFromJsonAsync<List<StatusModel>>("ReferenceTypes/Statuses?activeOnly=true");
            // Statuses are kept only when StatusTypeId is 13, then projected into
            // ReferenceItemModel, so the combo box's Name and Id fields apply. They are sorted by
            // name.
            _statusesData = statuses.Where(w => w.StatusTypeId == 13).Select(s => new ReferenceItemModel { Id = s.Id, Name = s.Name, Code = s.Code }).OrderBy(o => o.Name).ToList();

            var advisorsData = await _advisorsService.GetListAsync();
            // Keeps advisors whose AdvisementArea is exactly "admissions". DistinctBy on Id lists
            // an advisor returned more than once only a single time.
            _advisorsData = advisorsData.Where(w => w.AdvisementArea == "admissions").DistinctBy(a => a.Id).OrderBy(w => w.Name).ToList();

            _countryList = await client.GetFromJsonAsync<ReferenceItemModel[]>("Countries");

            _gradeScales = await _gradeScalesService.GetListAsync();

            await ReloadEntity();
        }

        /// <summary>
        /// For a new applicant, the campus is prefilled from the user's "Campus" preference. For
        /// example, a stored "3" gives CampusId 3, while a missing or non-numeric value ends up as
        /// 0 through GetValueOrDefault.
        /// </summary>
        private async Task ReloadEntity()
        {
            if (id > 0)
            {
                entity = await _applicantService.GetAsync(id);
            }
            else
            {
                var campusPreference = (await _userProfileService.GetPreferenceAsync("Campus", "0")).GetIntValue().GetValueOrDefault();
                entity = new ApplicantEditModel { CampusId = campusPreference };
            }
            // Resetting the flag makes the first save of every loaded or new entity ask the server
            // to run its duplicate check.
            entity.SkipDuplicateCheck = false;
        }

        /// <summary>
        /// A null value, as when the combo box is cleared, leaves the campus untouched. Any program
        /// choice clears CampusId and refetches and re-sorts the full campus list.
        /// </summary>
        private async Task HandleProgramChange(object value)
        {
            if (value != null)
            {
                var programId = Convert.ToInt32(value);

                entity.CampusId = null;
                using var client = _httpClientFactory.CreateClient("AdmissionsAPI");

                var campusData = await _campusService.GetListAsync();
                _campusesData = campusData.OrderBy(o => o.Name).ToList();
            }
        }

        private void ReturnToList()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// An id greater than 0 updates and anything else adds. Only a 200 status counts as
        /// success; every other status goes to the error branch.
        /// </summary>
        private async Task SaveItem()
        {
            HttpResponseMessage response;

            if (id > 0)
            {
                response = await _applicantService.UpdateAsync(entity);
            }
            else
            {
                response = await _applicantService.AddAsync(entity);
            }

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                int newId = id;
                notifier.ShowSuccess(_loc["STUDENT_SAVED"]);

                // Only an add returns the new StudentId. For an update, newId keeps the edited
                // applicant's id.
                if (id == 0)
                {
                    var result = await response.Content.ReadFromJsonAsync<AddApplicantResponse>();
                    newId = result.StudentId.Value;
                    entity.Id = newId;
                }

                // For an add this uses the StudentId from the response body; for an update it uses
                // the existing id.
                _navigationManager.NavigateTo($"/students/{newId}/home"); // Go to student

            }
            else
            {
                // Starts with the generic message. For a BadRequest this is replaced by the raw
                // response body, which becomes the detail text of the error notification.
                string errorMessage = _loc["UNEXPECTED_ERROR"];

                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    // The parsed model is used only to test for the "409" key in errors, while the
                    // raw text read next becomes the error detail.
                    var result = await response.Content.ReadFromJsonAsync<CommandErrorModel>();
                    errorMessage = await response.Content.ReadAsStringAsync();
                    // A "409" key marks a duplicate. The message lists the institution's
                    // duplicate-check fields: for example, a DuplicateCheckFields value of
                    // {"FirstName":true,"BirthDate":false} yields only the localized FirstName
                    // entry.
                    if (PropertyExists(result.errors, "409"))
                    {

                        var institutionDefaultValues = await _institutionService.GetDefaultAsync();

                        var fieldNames = new List<string>();

                        // Malformed field JSON is caught and written to the console. fieldNames
                        // then stays empty, and the save falls through to the error notification.
                        try
                        {
                            var fields = JsonSerializer.Deserialize<Dictionary<string, bool>>(institutionDefaultValues.DuplicateCheckFields);

                            if (fields != null)
                            {
                                foreach (var property in fields.Where(x => x.Value))
                                {
                                    fieldNames.Add(_loc[property.Key]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error: " + ex.Message);
                        }

                        // The modal opens only when at least one field is enabled. Returning here
                        // skips the error notification, because the window takes its place.
                        if (fieldNames.Any())
                        {
                            duplicateErrors = $"{_loc["THERE_IS_AT_LEAST_ONE_MORE_STUDENT_OR_APPLICANT_WITH_THE_SAME_VALUES_FOR"]} {string.Join(", ", fieldNames.ToArray())}.";

                            showDuplicateError = true;

                            return;
                        }
                    }
                }
                // Reached on any non-OK status, including a duplicate whose field list came out
                // empty.
                notifier.ShowError(_loc["SAVE_FAILED"], errorMessage);
            }
        }

        /// <summary>
        /// JsonElement.TryGetProperty requires obj to be a JSON object; any other ValueKind throws
        /// InvalidOperationException instead of returning false.
        /// </summary>
        bool PropertyExists(JsonElement obj, string name)
        {
            return obj.TryGetProperty(name, out _);
        }

        /// <summary>
        /// Only hides the window. The entity and its SkipDuplicateCheck flag stay as they were, so
        /// the next save is checked for duplicates again.
        /// </summary>
        void HandleCancelDuplicate()
        {
            showDuplicateError = false;
        }

        // Handler for OK/Add in duplicate confirmation dialog
        private async Task HandleSaveDuplicate()
        {
            // The flag is set before re-saving so the second request asks the server to skip the
            // duplicate check. It stays true on this entity afterwards, because only ReloadEntity
            // resets it.
            entity.SkipDuplicateCheck = true;
            showDuplicateError = false;
            await SaveItem();
        }

        /// <summary>
        /// The add response body. SaveItem reads StudentId to build the navigation route.
        /// </summary>
        class AddApplicantResponse
        {
            public int? StudentId { get; set; }
            public int? PersonId { get; set; }
        }

        /// <summary>
        /// An empty model that exists only so the confirmation form has something to bind to.
        /// </summary>
        class OverrideDuplicateModel
        {
        }
    }
}
