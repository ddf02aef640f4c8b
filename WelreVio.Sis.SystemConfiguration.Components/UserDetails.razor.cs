/*
 * Renders and runs a three-step wizard that creates or edits a user, the institutions the user can
 * access, and the user's roles. OnInitializedAsync loads the lookup lists and, for an existing id,
 * the user record, its settings and its roles per institution. It also keeps a snapshot of those
 * roles in _originalRoles. Moving past the institutions step calls SetupRolesPage, which records
 * the chosen institutions and makes sure each has a role selection slot. Finishing the wizard runs
 * OnConfirmClick, which either saves at once or first shows a confirmation dialog whose Confirm
 * button calls SaveItem.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.SystemConfiguration.Components
{
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Web.Shared.Common;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System.Linq.Expressions;
    using System.Net.Http;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Models;
    using System.Net.Http.Json;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    // The int route constraint means only numeric ids reach this page; OnInitializedAsync treats
    // id 0 as a new user and any other value as an existing user to load.
    [Route("/settings/users/{id:int}")]
    #pragma warning disable
    public class UserDetails : ComponentBase
    {
        [Parameter]
        public int id { get; set; }

        [Inject]
        private IUserProfileService _userProfileService { get; set; }

        [Inject]
        private IRolesService _roleService { get; set; }

        [Inject]
        private IInstitutionsService _institutionService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IUsersService _userService { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// When true, the fieldsets are disabled and every switch and date picker gets Enabled set
        /// to false, so the whole wizard is view-only.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        private int pageSize { get; set; } = 15;

        /// <summary>
        /// A getter that builds a new list on every read; the null entry is passed to the pager
        /// along with the numeric sizes.
        /// </summary>
        private List<int?> _gridPageSizes => new()
        {
            15,
            30,
            50,
            100,
            null
        };

        /// <summary>
        /// Starts as an empty model so the card header and form can render before
        /// OnInitializedAsync replaces it with the loaded or new user.
        /// </summary>
        private UserModel _entity { get; set; } = new();
        /// <summary>
        /// This placeholder is overwritten by the component reference captured in RenderUserStep.
        /// </summary>
        private TelerikForm _form { get; set; } = new();
        private IEnumerable<InstitutionModel> _institutionList { get; set; } = new List<InstitutionModel>();
        private IEnumerable<InstitutionModel> _selectedInstitutions { get; set; } = new List<InstitutionModel>();
        private IEnumerable<RoleListModel> _roleList { get; set; } = new List<RoleListModel>();
        /// <summary>
        /// Copy of the role selections made at the end of OnInitializedAsync; OnConfirmClick
        /// compares current selections against it to decide whether to ask for confirmation.
        /// </summary>
        private Dictionary<int, IEnumerable<RoleListModel>> _originalRoles { get; set; } = new();
        /// <summary>
        /// Keyed by institution id, with key 0 holding the shared selection used when the user has
        /// the same roles at every institution; key 0 exists from the start so the shared tab can
        /// always index it.
        /// </summary>
        private Dictionary<int, IEnumerable<RoleListModel>> _institutionSelectedRoles { get; set; } = new() { { 0, new List<RoleListModel>() } };
        private List<ReferenceItemModel> _jobTitles { get; set; } = new();
        private List<ReferenceItemModel> _departments { get; set; } = new();

        /// <summary>
        /// Bound to the dialog's Visible attribute; OnConfirmClick sets it to decide between saving
        /// at once and asking first, and SaveItem clears it.
        /// </summary>
        private bool _dialogVisible = false;
        private UserProfileModel _currentUser { get; set; }

        /// <summary>
        /// Each RenderFragment lambda gets its own builder, so sequence numbers only have to stay
        /// unique and fixed within one builder; Blazor uses them to diff renders, which is why they
        /// are literals rather than computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "title", "Close");
                    // Clicking the close icon calls OnClear, which leaves without saving.
                    header.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                    header.AddAttribute(9, "style", "float: right; cursor: pointer;");
                    header.AddMarkupContent(10, "<i class=\"fal fa-2x fa-window-close\"></i>");
                    header.CloseElement();
                    header.OpenElement(11, "span");
                    header.AddAttribute(12, "class", "h5");
                    header.AddContent(13, _loc["USER"].Value);
                    header.AddContent(14, " - ");
                    // FullName comes from the model, so for a new user the header shows whatever
                    // the empty model yields until a save returns the names.
                    header.AddContent(15, _entity.FullName);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(16);
                card.AddAttribute(17, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikWizard>(18);
                    // The wizard's finish button is the only way to start a save; it goes through
                    // OnConfirmClick rather than straight to SaveItem.
                    body.AddAttribute(19, "OnFinish", EventCallback.Factory.Create(this, OnConfirmClick));
                    body.AddAttribute(20, "WizardSteps", (RenderFragment)(steps =>
                    {
                        steps.OpenComponent<WizardStep>(21);
                        steps.AddAttribute(22, "Label", _loc["USER_NAME"].Value);
                        steps.AddAttribute(23, "Content", (RenderFragment)RenderUserStep);
                        steps.CloseComponent();
                        steps.OpenComponent<WizardStep>(24);
                        steps.AddAttribute(25, "Label", _loc["INSTITUTIONS"].Value);
                        // Leaving or entering the institutions step copies the grid selection into
                        // _entity.InstitutionList, which the roles step and SaveItem both rely on.
                        steps.AddAttribute(26, "OnChange", EventCallback.Factory.Create<WizardStepChangeEventArgs>(this, SetupRolesPage));
                        steps.AddAttribute(27, "Content", (RenderFragment)RenderInstitutionsStep);
                        steps.CloseComponent();
                        steps.OpenComponent<WizardStep>(28);
                        steps.AddAttribute(29, "Label", _loc["USER_ROLES"].Value);
                        steps.AddAttribute(30, "Content", (RenderFragment)RenderRolesStep);
                        steps.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();

            // The dialog sits outside the card and renders with the rest of the page, but it only
            // shows while _dialogVisible is true.
            builder.OpenComponent<TelerikDialog>(31);
            builder.AddAttribute(32, "Width", "40%");
            builder.AddAttribute(33, "Title", _loc["CONFIRM_DELETE"].Value);
            builder.AddAttribute(34, "Visible", _dialogVisible);
            // Keeps _dialogVisible in step when the dialog closes itself, so a later
            // OnConfirmClick starts from the dialog's real state.
            builder.AddAttribute(35, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => _dialogVisible = value));
            builder.AddAttribute(36, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenElement(37, "p");
                content.AddContent(38, _loc["THIS_ADVISOR_IS_CURRENTLY_ASSIGNED_TO_STUDENTS_REMOVING_THE_ADVISOR_ROLE_WILL_REMOVE_THIS_ADVISOR_FROM_THESE_STUDENTS"].Value);
                content.CloseElement();
                content.OpenElement(39, "p");
                content.AddContent(40, _loc["DO_YOU_WISH_TO_PROCEED"].Value);
                content.CloseElement();
            }));
            builder.AddAttribute(41, "DialogButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(42);
                // Confirm runs SaveItem, which hides the dialog first and then performs the save
                // that OnConfirmClick held back.
                buttons.AddAttribute(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveItem));
                buttons.AddAttribute(44, "ChildContent", (RenderFragment)(text => text.AddContent(45, "Confirm")));
                buttons.CloseComponent();
                buttons.OpenComponent<TelerikButton>(46);
                // Close only hides the dialog; nothing is saved, and the wizard stays open for
                // further edits.
                buttons.AddAttribute(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _dialogVisible = false));
                buttons.AddAttribute(48, "ChildContent", (RenderFragment)(text => text.AddContent(49, "Close")));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderUserStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // Blazor leaves out a boolean attribute whose value is false, so the fieldset is
            // disabled only in read-only mode.
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(2);
            builder.AddAttribute(3, "Model", _entity);
            builder.AddAttribute(4, "ColumnSpacing", "20px");
            builder.AddAttribute(5, "FormValidation", (RenderFragment)(validation =>
            {
                // Checks the data annotations on UserModel; the summary lists any errors for the
                // fields below.
                validation.OpenComponent<DataAnnotationsValidator>(6);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(7);
                validation.CloseComponent();
            }));
            builder.AddAttribute(8, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(9);
                items.AddAttribute(10, "Columns", 2);
                items.AddAttribute(11, "ColumnSpacing", "20px");
                items.AddAttribute(12, "ChildContent", (RenderFragment)RenderUserFields);
                items.CloseComponent();
                items.OpenComponent<FormGroup>(13);
                items.AddAttribute(14, "LabelText", _loc["SETTINGS_AND_OVERRIDES"].Value);
                items.AddAttribute(15, "ChildContent", (RenderFragment)RenderUserSettings);
                items.CloseComponent();
            }));
            // An empty FormButtons fragment is supplied, so saving runs from the wizard's OnFinish
            // instead.
            builder.AddAttribute(16, "FormButtons", (RenderFragment)(buttons => { }));
            // Stores the rendered form instance in _form, replacing the placeholder created at
            // field initialization.
            builder.AddComponentReferenceCapture(17, value => _form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderUserFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", "Username");
            // Interpolating a LocalizedString uses its Value, giving a label like "Username (Email
            // Address)" in the current culture.
            builder.AddAttribute(2, "LabelText", $"{_loc["USERNAME"]} ({_loc["EMAIL_ADDRESS"]})");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddAttribute(4, "Field", "FirstName");
            builder.AddAttribute(5, "LabelText", _loc["FIRST_NAME"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(6);
            builder.AddAttribute(7, "Field", "PreferredName");
            builder.AddAttribute(8, "LabelText", _loc["PREFERRED_NAME"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(9);
            builder.AddAttribute(10, "Field", "LastName");
            builder.AddAttribute(11, "LabelText", _loc["LAST_NAME"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(12);
            builder.AddAttribute(13, "Field", "JobTitleId");
            // Uses the shared lookup helper so the job title combo box binds to JobTitleId the way
            // @bind-Value would, with a getter expression for validation.
            builder.AddAttribute(14, "Template", (RenderFragment)(template =>
                RenderLookup(template, "jobtitleid", "JOB_TITLE", _jobTitles, _entity.JobTitleId, value => _entity.JobTitleId = value, () => _entity.JobTitleId)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(15);
            builder.AddAttribute(16, "Field", "DepartmentId");
            builder.AddAttribute(17, "Template", (RenderFragment)(template =>
                RenderLookup(template, "deptid", "DEPARTMENT", _departments, _entity.DepartmentId, value => _entity.DepartmentId = value, () => _entity.DepartmentId)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(18);
            builder.AddAttribute(19, "Field", "ActiveDate");
            builder.AddAttribute(20, "Template", (RenderFragment)(template =>
                RenderDatePicker(template, "ACTIVE_DATE", _entity.ActiveDate, value => _entity.ActiveDate = value, () => _entity.ActiveDate)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(21);
            builder.AddAttribute(22, "Field", "InactiveDate");
            builder.AddAttribute(23, "Template", (RenderFragment)(template =>
                RenderDatePicker(template, "INACTIVE_DATE", _entity.InactiveDate, value => _entity.InactiveDate = value, () => _entity.InactiveDate)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(24);
            builder.AddAttribute(25, "Field", "IsActive");
            builder.AddAttribute(26, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(27, "label");
                template.AddAttribute(28, "for", "isactive");
                template.AddContent(29, _loc["IS_THIS_USER_ENABLED"].Value);
                template.CloseElement();
                template.OpenComponent<TelerikSwitch<bool>>(30);
                template.AddAttribute(31, "OnLabel", _loc["YES"].Value);
                template.AddAttribute(32, "OffLabel", _loc["NO"].Value);
                template.AddAttribute(33, "Id", "isactive");
                template.AddAttribute(34, "Enabled", !isReadonly);
                // Value, ValueChanged and ValueExpression together form a two-way binding, so
                // toggling the switch writes straight into _entity.IsActive.
                template.AddAttribute(35, "Value", _entity.IsActive);
                template.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsActive = value));
                template.AddAttribute(37, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                template.CloseComponent();
                template.AddMarkupContent(38, "<br>");
                template.OpenElement(39, "small");
                template.AddContent(40, _loc["ONLY_ENABLED_USERS_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
                template.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Every setting uses RenderSettingSwitch, so each one binds a bool property of _entity
        /// through its own setter and getter expression; the switch ids only link each switch to
        /// its label.
        /// </summary>
        private void RenderUserSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", "IsSystemAdministrator");
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
                RenderSettingSwitch(template, "isadmin", _entity.IsSystemAdministrator, value => _entity.IsSystemAdministrator = value, () => _entity.IsSystemAdministrator,
                    "SYSTEM_ADMINISTRATOR", "SYSTEM_ADMINS_HAVE_FULL_ACCESS_TO_ENTIRE_SYSTEM")));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddAttribute(4, "Field", "CanImpersonateStudent");
            builder.AddAttribute(5, "Template", (RenderFragment)(template =>
                RenderSettingSwitch(template, "canimp", _entity.CanImpersonateStudent, value => _entity.CanImpersonateStudent = value, () => _entity.CanImpersonateStudent,
                    "ALLOW_STUDENT_IMPERSONATION", "ALLOWS_THE_USER_TO_VIEW_PORTAL_AS_STUDENT")));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(6);
            builder.AddAttribute(7, "Field", "CanOverrideRequisites");
            builder.AddAttribute(8, "Template", (RenderFragment)(template =>
                RenderSettingSwitch(template, "canoverriderequisites", _entity.CanOverrideRequisites, value => _entity.CanOverrideRequisites = value, () => _entity.CanOverrideRequisites,
                    "ALLOW_REQUISITE_OVERRIDE", "ALLOWS_THE_USER_TO_OVERRIDE_REGISTRATION_REQUISITES")));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(9);
            builder.AddAttribute(10, "Field", "CanOverrideRegHold");
            builder.AddAttribute(11, "Template", (RenderFragment)(template =>
                RenderSettingSwitch(template, "reghold", _entity.CanOverrideRegHold, value => _entity.CanOverrideRegHold = value, () => _entity.CanOverrideRegHold,
                    "ALLOW_REGHOLD_OVERRIDE", "ALLOWS_THE_USER_TO_OVERRIDE_REGISTRATION_HOLDS")));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(12);
            builder.AddAttribute(13, "Field", "CanOverRideFAServicerAwardData");
            builder.AddAttribute(14, "Template", (RenderFragment)(template =>
                RenderSettingSwitch(template, "faservicer", _entity.CanOverRideFAServicerAwardData, value => _entity.CanOverRideFAServicerAwardData = value, () => _entity.CanOverRideFAServicerAwardData,
                    "ALLOW_EDITING_FASERVICER_AWARD", "ALLOWS_THE_USER_TO_OVERRIDE_FASERVICER_AWARD_DATA")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a label plus a filterable combo box over reference items, showing Name and
        /// storing Id; a null value leaves the box empty. The value, setter and expression triple
        /// must point at the same property, or validation and binding will disagree.
        /// </summary>
        private void RenderLookup(RenderTreeBuilder builder, string fieldId, string labelKey, List<ReferenceItemModel> data, int? value, Action<int?> setter, Expression<Func<int?>> expression)
        {
            builder.OpenComponent<SetupLabel>(0);
            builder.AddAttribute(1, "For", fieldId);
            builder.AddAttribute(2, "Route", "");
            builder.AddAttribute(3, "Name", _loc[labelKey].Value);
            builder.CloseComponent();
            // The combo box stores an int? so clearing the selection writes null back through the
            // setter.
            builder.OpenComponent<TelerikComboBox<ReferenceItemModel, int?>>(4);
            builder.AddAttribute(5, "Data", data);
            builder.AddAttribute(6, "Id", fieldId);
            builder.AddAttribute(7, "TextField", "Name");
            builder.AddAttribute(8, "ValueField", "Id");
            builder.AddAttribute(9, "Width", "100%");
            builder.AddAttribute(10, "Filterable", true);
            builder.AddAttribute(11, "Value", value);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, setter));
            builder.AddAttribute(13, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic over the bound type so the same helper serves both date properties, including a
        /// nullable one such as InactiveDate, which a new user starts with set to null.
        /// </summary>
        private void RenderDatePicker<T>(RenderTreeBuilder builder, string labelKey, T value, Action<T> setter, Expression<Func<T>> expression)
        {
            builder.OpenElement(0, "label");
            builder.AddContent(1, _loc[labelKey].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikDateTimePicker<T>>(2);
            // "g" is the .NET general date and short time pattern, so the picker shows both date
            // and time in the current culture.
            builder.AddAttribute(3, "Format", "g");
            builder.AddAttribute(4, "Enabled", !isReadonly);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<T>(this, setter));
            builder.AddAttribute(7, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out one setting as a switch, a label tied to it by switchId, and a hint line;
        /// labelKey and hintKey are resource keys looked up through the localizer.
        /// </summary>
        private void RenderSettingSwitch(RenderTreeBuilder builder, string switchId, bool value, Action<bool> setter, Expression<Func<bool>> expression, string labelKey, string hintKey)
        {
            builder.OpenComponent<TelerikSwitch<bool>>(0);
            builder.AddAttribute(1, "OnLabel", _loc["YES"].Value);
            builder.AddAttribute(2, "OffLabel", _loc["NO"].Value);
            builder.AddAttribute(3, "Id", switchId);
            builder.AddAttribute(4, "Enabled", !isReadonly);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.AddAttribute(7, "ValueExpression", expression);
            builder.CloseComponent();
            builder.OpenElement(8, "label");
            builder.AddAttribute(9, "for", switchId);
            builder.AddContent(10, _loc[labelKey].Value);
            builder.CloseElement();
            builder.AddMarkupContent(11, "<br>");
            builder.OpenElement(12, "small");
            builder.AddContent(13, _loc[hintKey].Value);
            builder.CloseElement();
        }

        /// <summary>
        /// The grid selection here is the source of truth for institution access until
        /// SetupRolesPage copies it into _entity.InstitutionList when the step changes.
        /// </summary>
        private void RenderInstitutionsStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenElement(2, "h6");
            builder.AddContent(3, _loc["INSTITUTION_ACCESS"].Value);
            builder.CloseElement();
            builder.OpenElement(4, "fieldset");
            builder.AddAttribute(5, "disabled", isReadonly);
            builder.OpenComponent<TelerikGrid<InstitutionModel>>(6);
            builder.AddAttribute(7, "Data", _institutionList);
            builder.AddAttribute(8, "Sortable", true);
            builder.AddAttribute(9, "Resizable", true);
            builder.AddAttribute(10, "Reorderable", true);
            builder.AddAttribute(11, "Navigable", true);
            builder.AddAttribute(12, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddAttribute(13, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(14, "SelectedItems", _selectedInstitutions);
            // Replaces _selectedInstitutions with whatever the grid reports, so a re-render shows
            // the new count to the switch below.
            builder.AddAttribute(15, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<InstitutionModel>>(this, items => _selectedInstitutions = items));
            builder.AddAttribute(16, "GridExport", (RenderFragment)(export => RenderExcelExport(export, "institutions-export")));
            builder.AddAttribute(17, "GridToolBarTemplate", (RenderFragment)RenderExcelToolbar);
            builder.AddAttribute(18, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridCheckboxColumn>(19);
                columns.CloseComponent();
                columns.OpenComponent<GridColumn>(20);
                columns.AddAttribute(21, "Field", "Name");
                columns.AddAttribute(22, "Title", _loc["INSTITUTION_NAME"].Value);
                columns.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "pt-4");
            builder.OpenElement(25, "label");
            builder.AddAttribute(26, "for", "allsame");
            builder.AddContent(27, _loc["USER_HAS_DIFFERENT_ROLES_AT_EACH_INSTITUTION"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikSwitch<bool>>(28);
            // Per-institution roles only make sense with two or more institutions, so the switch
            // is enabled only when more than one row is selected and the page is not read-only;
            // with one selection its stored value is left as it was.
            builder.AddAttribute(29, "Enabled", _selectedInstitutions.Count() > 1 && !isReadonly);
            builder.AddAttribute(30, "Id", "allsame");
            builder.AddAttribute(31, "Value", _entity.UniqueRolesPerInstitution);
            builder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.UniqueRolesPerInstitution = value));
            builder.AddAttribute(33, "ValueExpression", (Expression<Func<bool>>)(() => _entity.UniqueRolesPerInstitution));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders nothing inside the tab strip when no institutions are selected; otherwise it
        /// shows one grid per selected institution or one shared grid, depending on
        /// UniqueRolesPerInstitution.
        /// </summary>
        private void RenderRolesStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenElement(2, "h6");
            builder.AddContent(3, _loc["USER_ROLES"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikTabStrip>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(tabs =>
            {
                if (_entity.InstitutionList.Any())
                {
                    if (_entity.UniqueRolesPerInstitution)
                    {
                        // Tabs follow the order of _institutionList, not the order of selection;
                        // each index into _institutionSelectedRoles relies on SetupRolesPage or
                        // OnInitializedAsync having added that institution's key.
                        foreach (var inst in _institutionList.Where(w => _entity.InstitutionList.Contains(w.Id)))
                        {
                            tabs.OpenComponent<TabStripTab>(6);
                            tabs.AddAttribute(7, "Title", $"{_loc["ROLES_AT"]}: {inst.Name}");
                            tabs.AddAttribute(8, "ChildContent", (RenderFragment)(tab =>
                            {
                                tab.OpenElement(9, "fieldset");
                                tab.AddAttribute(10, "disabled", isReadonly);
                                tab.OpenComponent<TelerikGrid<RoleListModel>>(11);
                                tab.AddAttribute(12, "Data", _roleList);
                                tab.AddAttribute(13, "Sortable", true);
                                tab.AddAttribute(14, "Resizable", true);
                                tab.AddAttribute(15, "Reorderable", true);
                                tab.AddAttribute(16, "Navigable", true);
                                tab.AddAttribute(17, "SelectionMode", GridSelectionMode.Multiple);
                                tab.AddAttribute(18, "FilterMode", GridFilterMode.FilterMenu);
                                tab.AddAttribute(19, "SelectedItems", _institutionSelectedRoles[inst.Id]);
                                // inst is a new variable for each pass of the foreach, so each
                                // grid's callback writes back to its own institution's entry.
                                tab.AddAttribute(20, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<RoleListModel>>(this, items => _institutionSelectedRoles[inst.Id] = items));
                                tab.AddAttribute(21, "GridExport", (RenderFragment)(export => RenderExcelExport(export, "roles-export")));
                                tab.AddAttribute(22, "GridToolBarTemplate", (RenderFragment)RenderExcelToolbar);
                                tab.AddAttribute(23, "GridColumns", (RenderFragment)RenderRoleColumns);
                                tab.CloseComponent();
                                tab.CloseElement();
                            }));
                            tabs.CloseComponent();
                        }
                    }
                    else
                    {
                        // Shared mode uses key 0 only; SaveItem later applies this one selection
                        // to every selected institution.
                        tabs.OpenComponent<TabStripTab>(24);
                        tabs.AddAttribute(25, "Title", _loc["ROLES"].Value);
                        tabs.AddAttribute(26, "ChildContent", (RenderFragment)(tab =>
                        {
                            tab.OpenElement(27, "fieldset");
                            tab.AddAttribute(28, "disabled", isReadonly);
                            tab.OpenComponent<TelerikGrid<RoleListModel>>(29);
                            tab.AddAttribute(30, "Data", _roleList);
                            tab.AddAttribute(31, "Pageable", true);
                            tab.AddAttribute(32, "Sortable", true);
                            tab.AddAttribute(33, "Resizable", true);
                            tab.AddAttribute(34, "Reorderable", true);
                            tab.AddAttribute(35, "Navigable", true);
                            tab.AddAttribute(36, "SelectionMode", GridSelectionMode.Multiple);
                            tab.AddAttribute(37, "FilterMode", GridFilterMode.FilterMenu);
                            // Only the shared grid is pageable, with its page size kept in
                            // pageSize so it survives re-renders.
                            tab.AddAttribute(38, "PageSize", pageSize);
                            tab.AddAttribute(39, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
                            tab.AddAttribute(40, "SelectedItems", _institutionSelectedRoles[0]);
                            tab.AddAttribute(41, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<RoleListModel>>(this, items => _institutionSelectedRoles[0] = items));
                            tab.AddAttribute(42, "GridSettings", (RenderFragment)(settings =>
                            {
                                settings.OpenComponent<GridPagerSettings>(43);
                                settings.AddAttribute(44, "InputType", PagerInputType.Input);
                                settings.AddAttribute(45, "PageSizes", _gridPageSizes);
                                settings.CloseComponent();
                            }));
                            tab.AddAttribute(46, "GridExport", (RenderFragment)(export => RenderExcelExport(export, "roles-export")));
                            tab.AddAttribute(47, "GridToolBarTemplate", (RenderFragment)RenderExcelToolbar);
                            tab.AddAttribute(48, "GridColumns", (RenderFragment)RenderRoleColumns);
                            tab.CloseComponent();
                            tab.CloseElement();
                        }));
                        tabs.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
            builder.OpenElement(49, "small");
            builder.AddContent(50, _loc["SAVING_YOUR_OWN_USER_RECORD_WILL_RESULT_IN_A_PAGE_RELOAD"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shared by both role grid layouts so the per-institution and shared grids show the same
        /// columns.
        /// </summary>
        private void RenderRoleColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(0);
            builder.CloseComponent();
            builder.OpenComponent<GridColumn>(1);
            builder.AddAttribute(2, "Field", "Name");
            builder.AddAttribute(3, "Title", _loc["NAME"].Value);
            builder.CloseComponent();
            builder.OpenComponent<GridColumn>(4);
            builder.AddAttribute(5, "Field", "RoleTypeName");
            builder.AddAttribute(6, "Title", _loc["ROLE_TYPE"].Value);
            // The cast to the nullable enum matches the attribute type the column expects, letting
            // the role type filter show a checkbox list.
            builder.AddAttribute(7, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.CloseComponent();
        }

        private void RenderExcelExport(RenderTreeBuilder builder, string fileName)
        {
            builder.OpenComponent<GridExcelExport>(0);
            builder.AddAttribute(1, "FileName", fileName);
            // AllPages exports every row rather than only the visible page.
            builder.AddAttribute(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderExcelToolbar(RenderTreeBuilder builder)
        {
            // The toolbar spacer pushes the export button to the far end of the toolbar.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(1);
            builder.AddAttribute(2, "Command", "ExcelExport");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(4, "i");
                content.AddAttribute(5, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(6, "style", "color: green;");
                content.AddAttribute(7, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Called on the institutions step's OnChange; it rebuilds InstitutionList from the grid
        /// selection. TryAdd keeps the existing roles for institutions that were already selected
        /// and adds an empty selection only for new ones. For example, with {0, 3} already present
        /// and institutions 3 and 7 selected, key 3 keeps its roles and key 7 starts empty.
        /// </summary>
        private void SetupRolesPage()
        {
            // Select is deferred here and is run once by ToList two lines below.
            var selected = _selectedInstitutions.Select(s => s.Id);
            _entity.InstitutionList = new();
            _entity.InstitutionList = selected.ToList();
            foreach (var instId in _entity.InstitutionList)
            {
                _institutionSelectedRoles.TryAdd(instId, new List<RoleListModel>());
            }
        }

        /// <summary>
        /// Lookups are loaded first because the user branch and the selection steps below filter
        /// _institutionList and _roleList. GetFromJsonAsync throws on a non-success status code, so
        /// a failed reference call stops initialization.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            _currentUser = await _userProfileService.GetProfileAsync();
            _institutionList = await _institutionService.GetListAsync();
            _roleList = await _roleService.GetListAsync();
            _jobTitles = await client.GetFromJsonAsync<List<ReferenceItemModel>>($"ReferenceTypes/JobTitles?activeOnly=true");
            _departments = await client.GetFromJsonAsync<List<ReferenceItemModel>>($"ReferenceTypes/Departments?activeOnly=true");

            // Id 0 means a new user, which starts active now in local time with no inactive date
            // and no institutions.
            if (id == 0)
            {
                _entity = new UserModel
                {
                    ActiveDate = DateTime.UtcNow.ToLocalTime(),
                    InactiveDate = null,
                    InstitutionList = new()
                };
            }
            else
            {
                _entity = await _userService.GetAsync(id);
                // The form edits Username, while the stored model uses Code; SaveUser copies
                // Username back into Code and EmailAddress before saving.
                _entity.Username = _entity.Code;

                var settings = await _userService.GetSettingsAsync(id);
                // A flag is set only when the setting exists and its Value equals bool.ToString()
                // for true, which is "True"; a missing setting, "False" or "true" all leave it
                // false.
                _entity.CanOverrideRegHold = settings.FirstOrDefault(w => w.Name == "REGISTRATION_HOLD_OVERRIDE") is not null && settings.FirstOrDefault(w => w.Name == "REGISTRATION_HOLD_OVERRIDE").Value == true.ToString();
                _entity.CanOverrideRequisites = settings.FirstOrDefault(w => w.Name == "REGISTRATION_REQUISITE_OVERRIDE") is not null && settings.FirstOrDefault(w => w.Name == "REGISTRATION_REQUISITE_OVERRIDE").Value == true.ToString();
                _entity.CanOverRideFAServicerAwardData = settings.FirstOrDefault(w => w.Name == "FASERVICER_AWARD_DATA_OVERRIDE") is not null && settings.FirstOrDefault(w => w.Name == "FASERVICER_AWARD_DATA_OVERRIDE").Value == true.ToString();
            }

            // Keeps the institution objects from _institutionList whose ids the user already has,
            // so the grid can match them as selected rows.
            _selectedInstitutions = _institutionList.Where(w => _entity.InstitutionList.Contains(w.Id));
            
            //EQUIRE PER https://stackoverflow.com/questions/1683746/problem-with-array-tolist-convert-list-to-arraylist
            _selectedInstitutions = _selectedInstitutions.ToArray().ToList();


            // Rebuilt from scratch so key 0 plus one key per assigned institution exist before
            // roles are loaded into them.
            _institutionSelectedRoles = new();
            _institutionSelectedRoles.Add(0, new List<RoleListModel>());
            foreach (var instId in _entity.InstitutionList)
            {
                _institutionSelectedRoles.Add(instId, new List<RoleListModel>());
            }

            // Roles are fetched one institution at a time, with one call per institution.
            foreach (var instId in _entity.InstitutionList)
            {
                var roles = await _userService.GetRolesAsync(id, instId);
                // Maps the returned role ids back to the objects in _roleList so the grid can
                // match them as selected rows; Where is deferred, so the filter runs each time the
                // sequence is read.
                _institutionSelectedRoles[instId] = _roleList.Where(w => roles.Select(i => i.RoleId).Contains(w.Id));
            }

            // Seeds the shared selection from the first institution's roles, so switching to
            // shared mode starts from a real selection; ToList fixes it as its own list.
            if (_entity.InstitutionList.Any())
            {
                var firstInst = _entity.InstitutionList.First();
                _institutionSelectedRoles[0] = _institutionSelectedRoles[firstInst].ToList();
            }

            // The new dictionary copies the current keys and values. The grids later assign new
            // sequences into _institutionSelectedRoles, so this snapshot keeps the loaded
            // selections.
            _originalRoles = new Dictionary<int, IEnumerable<RoleListModel>>(_institutionSelectedRoles);
        }

        /// <summary>
        /// Hides the dialog, saves the user record, and only on a success status goes on to save
        /// roles per institution and then navigate away. On failure SaveUser has already shown the
        /// error, and the wizard stays open.
        /// </summary>
        private async Task SaveItem()
        {
            _dialogVisible = false;

            var resp = await SaveUser();

            // IsSuccessStatusCode is true for any 2xx status, a wider test than the OK or Created
            // check SaveUser uses for its message.
            if (resp.IsSuccessStatusCode)
            {
                notifier.ShowInfo(_loc["UPDATING_USER_INSTITUTIONS_AND_ROLES"]);
                // After an add, the new id must come from the response body before roles can be
                // saved against the user.
                if (_entity.Id == 0)
                {
                    var newUserModel = await resp.Content.ReadFromJsonAsync<UserModel>();
                    _entity.Id = newUserModel.Id;
                    _entity.FirstName = newUserModel.FirstName;
                    _entity.LastName = newUserModel.LastName;
                }

                if (_entity.InstitutionList != null && _entity.InstitutionList.Count > 0)
                {
                   foreach (var instId in _entity.InstitutionList)
                    {
                        // Picks the institution's own selection in per-institution mode and the
                        // shared key 0 selection otherwise. For example, with institutions 3 and 7
                        // in shared mode, both calls send the role ids from key 0.
                        var roles = _institutionSelectedRoles[_entity.UniqueRolesPerInstitution ? instId : 0].Select(s => s.Id);
                        await _userService.SaveUserRolesAsync(_entity.Id, instId, roles.ToList());
                    }
                }

                notifier.ShowSuccess(_loc["UPDATE_COMPLETE"]);

                // Saving one's own record forces a full reload so the current profile is loaded
                // again; any other user just returns up a level.
                if (_entity.Id == _currentUser.UserId)
                {
                    _navigationManager.NavigateTo("/", true);
                }
                else
                {
                    _navigationManager.NavigateUpOneLevel();
                }

            }
        }

        /// <summary>
        /// Username is written into both Code and EmailAddress, so all three fields match before
        /// the request is sent. An id above 0 updates and anything else adds, and the response goes
        /// back to SaveItem unchanged.
        /// </summary>
        private async Task<HttpResponseMessage> SaveUser()
        {
            _entity.Code = _entity.Username;
            _entity.EmailAddress = _entity.Username;

            HttpResponseMessage response;
            if (_entity.Id > 0)
            {
              response = await _userService.UpdateAsync(_entity);
            }
            else
            {
                response = await _userService.AddAsync(_entity);
            }

            // OK and Created show the saved message; any other status reads the body as text and
            // shows it with the failure message.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["SAVED"]);
            }
            else
            {
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], content);
            }

            return response;
        }

        /// <summary>
        /// Compares, per selection key, how many selected roles have RoleTypeId 4 against the count
        /// in the snapshot; a drop means roles of that type were removed. For example, if key 5
        /// held two such roles at load and one is now selected, 1 &lt; 2 shows the dialog. With no
        /// drop the save runs at once.
        /// </summary>
        private async Task OnConfirmClick()
        {
            if(_entity.UniqueRolesPerInstitution)
            {
                //Loop through institutions
                foreach(var inst in _institutionSelectedRoles)
                {
                    // The loop covers every key in the dictionary, including the shared key 0.
                    var selectedStudentAdvisorCount = _institutionSelectedRoles[inst.Key].Count(x => x.RoleTypeId == 4);
                    var originalCount = 0;
                    // Institutions added during this edit have no snapshot entry, so they count as
                    // zero and can never trigger the dialog.
                    if (_originalRoles.ContainsKey(inst.Key))
                    {
                        originalCount = _originalRoles[inst.Key].Count(x => x.RoleTypeId == 4);
                    }                   

                    //Check if delete dialog is needed
                    if (selectedStudentAdvisorCount < originalCount)
                    {
                        _dialogVisible = true;
                        // One drop is enough to ask, so the loop stops at the first one found.
                        break;
                    }
                }
            }
            else
            {
                var selectedStudentAdvisorCount = _institutionSelectedRoles[0].Count(x => x.RoleTypeId == 4);
                // Key 0 is always in the snapshot because OnInitializedAsync adds it before
                // copying.
                var originalCount = _originalRoles[0].Count(x => x.RoleTypeId == 4);

                if (selectedStudentAdvisorCount < originalCount)
                {
                    _dialogVisible = true;
                }
            }

            // When the dialog is shown the save is deferred to its Confirm button, which calls
            // SaveItem.
            if (!_dialogVisible)
            {
                await SaveItem();
            }
        }
    }
}
#pragma warning restore 1591
