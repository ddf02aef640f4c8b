/*
 * Blazor component, built with a hand-written render tree, that edits a program application
 * definition: its name, code, linked programs, application fee settings, email templates, default
 * statuses and its list of pages. OnInitializedAsync loads the lookup lists and the institution
 * id, then calls RefreshData, which loads the entity and its pages when the id parameter is
 * positive. The _pageId field switches the whole view between two screens: the Telerik form with
 * its pages grid (value -1), and an ApplicationPageDetails editor for a new or existing page. That
 * editor shares _pages through a two-way binding. The form's valid submit runs SaveItem, which
 * updates or adds the definition and then leaves the page; Preview toggles an
 * ApplicationForAdmissions view under the form.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Operations;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Extensions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Admissions;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Admissions.Components.ApplicationPages
{
    /// <summary>
    /// All state lives in fields on this component. Handlers change those fields, and Blazor
    /// re-renders because every callback is created with this component as its receiver, which
    /// triggers a render of this component after the callback runs.
    /// </summary>
    public class ProgramApplicationDetails : ComponentBase
    {
        /// <summary>
        /// Id of the program application being edited. A value of zero or less means a new
        /// definition: RefreshData loads nothing for it and disables the preview buttons.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [Inject]
        private IStatusesService _statusService { get; set; } = null!;

        [Inject]
        private ITransactionTypesService _typesService { get; set; } = null!;

        [Inject]
        private IEmailDefinitionsService _emailDefinitionService { get; set; } = null!;

        /// <summary>
        /// Model bound to the form. It starts as an empty instance so the first render, which can
        /// happen before the awaited loads in OnInitializedAsync finish, has something to bind.
        /// RefreshData replaces it with the loaded entity.
        /// </summary>
        private ProgramApplicationEditModel _entity { get; set; } = new();
        private TelerikForm _form { get; set; } = new();
        private List<ReferenceItemModel> _programs { get; set; } = new();
        /// <summary>
        /// Pages shown in the grid and shared with ApplicationPageDetails through its Pages and
        /// PagesChanged parameters. SaveItem copies them into the entity only on the update path.
        /// </summary>
        private List<ProgramApplicationPageListModel> _pages = new();
        private List<EmailDefinitionListModel> _emailDefinitionLists { get; set; } = new();
        private List<TransactionTypeListModel> _trxTypes { get; set; } = new();
        /// <summary>
        /// Statuses offered in both default-status combo boxes, filtered once in
        /// OnInitializedAsync.
        /// </summary>
        private List<StatusModel> _statusLists { get; set; } = new();

        /// <summary>
        /// Enables the Preview buttons. RefreshData sets it to false when id is not positive,
        /// because the preview component is given id as its programApplicationId.
        /// </summary>
        private bool _previewButtonEnabled { get; set; } = true;

        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null!;

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [CascadingParameter]
        public NotificationComponent? notifier { get; set; }

        /// <summary>
        /// When true, the fieldset around the form is disabled and the add and delete controls in
        /// the pages grid are hidden. The Close and Preview buttons are then rendered after the
        /// fieldset instead of inside the form buttons area.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        IProgramApplicationsService _programApplicationService { get; set; } = null!;

        [Inject]
        NavigationManager _navigationManager { get; set; } = null!;

        /// <summary>
        /// Ids bound to the programs multiselect. They are kept apart from _entity.Programs because
        /// the multiselect works with int values while the entity holds ReferenceItemModel objects.
        /// The ValueChanged handler keeps both in step.
        /// </summary>
        List<int> selectedPrograms { get; set; } = [];

        /// <summary>
        /// Read from the user session setting in OnInitializedAsync and passed to both the preview
        /// and the page editor.
        /// </summary>
        int InstitutionId = 0;
        /// <summary>
        /// View switch. A value of -1 shows the form, 0 opens the page editor for a new page, and a
        /// positive value opens it for the page with that id.
        /// </summary>
        int _pageId = -1;

        /// <summary>
        /// Filled by a component reference capture when the grid renders; null until then.
        /// </summary>
        TelerikGrid<ProgramApplicationPageListModel> _pagesGridRef { get; set; } = null!;
        /// <summary>
        /// Enables the pages grid form item. Only RefreshData sets it, and only when an existing
        /// definition is loaded, so for a new definition the grid stays disabled.
        /// </summary>
        bool _pagesGridEnabled { get; set; }
        /// <summary>
        /// Toggled by OnPreview. When true, the ApplicationForAdmissions preview renders below the
        /// form.
        /// </summary>
        bool _previewEnabled { get; set; }


        /// <summary>
        /// Loads every lookup before RefreshData, so the combo boxes and the multiselect have their
        /// data by the time the entity values arrive. The institution id is read from the browser
        /// through JS interop before the entity is loaded.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Programs are fetched directly with the named AdmissionsAPI client rather than
            // through a service. The relative path resolves against that client's configured base
            // address.
            var ApiClient = _httpClientFactory.CreateClient("AdmissionsAPI");

            // load the reference types to edit        
            _programs = await ApiClient.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/Programs");

            _emailDefinitionLists = await _emailDefinitionService.GetListAsync();

            _trxTypes = await _typesService.GetListAsync(true, _entity.ApplicationFeeTransactionCodeId);

            var _status = await _statusService.GetListAsync();

            // The same filtered list feeds both the new-applicant and the submit-application
            // default status combo boxes.
            _statusLists = _status.Where(x => x.StatusTypeId == 15 || x.StatusTypeId == 20).ToList();

            // The session setting arrives as a string and is parsed to an int. Its value is
            // whatever was stored under the selected-institution key.
            var InstitutionIdString = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");

            InstitutionId = int.Parse(InstitutionIdString);
            // Called last, after InstitutionId is set, so the render that follows has both the
            // entity and the institution id.
            await RefreshData();
        }

        /// <summary>
        /// For a positive id, loads the entity, the selected program ids and the pages. The grid's
        /// Refresh button also calls this method, so any unsaved form edits and local page removals
        /// are replaced by the stored values.
        /// </summary>
        async Task RefreshData()
        {
            if (id > 0)
            {
                _entity = await _programApplicationService.GetAsync(id);

                // Projects the entity's programs to their ids for the multiselect. A null entity
                // or a null Programs list gives an empty selection.
                selectedPrograms = _entity?.Programs == null ? new() { } : _entity.Programs.Select(x => x.Id).ToList();

                _pages = await _programApplicationService.GetProgramApplicationPagesAsync(id);

                _pagesGridEnabled = true;

                // Forces a render once the loads are done, so the grid and the bound fields show
                // the loaded data.
                StateHasChanged();
            }
            else
            {
                // A new definition has no id for the preview or the page editor to use. The
                // preview stays disabled, and the pages grid keeps its default disabled state.
                _previewButtonEnabled = false;
            }
        }

        /// <summary>
        /// Filters the loaded email definitions by exact, case-sensitive match on EmailTypeCode.
        /// Each email combo box calls it on every render and gets a new list each time. Example:
        /// with code NEWAPP, only definitions whose EmailTypeCode equals NEWAPP are offered.
        /// </summary>
        List<EmailDefinitionListModel> GetEmailData(string emailTypeCode)
        {
           return _emailDefinitionLists.Where(x => x.EmailTypeCode == emailTypeCode).ToList();
        }

        /// <summary>
        /// Runs from the form's OnValidSubmit, so only after data annotation validation passes. It
        /// chooses between update and add by _entity.Id. On status 200 or 201 it shows a success
        /// message and navigates away. Any other status shows the response body as the error detail
        /// and stays on the page with the edits intact.
        /// </summary>
        async Task SaveItem()
        {
            HttpResponseMessage response;

            if (_entity.Id > 0)
            {                
                // On update, the page list sent to the server is rebuilt from _pages, so pages
                // removed with the trash icon are left out of the update. Example: the grid had
                // pages 4, 5 and 6 and page 5 was deleted; the entity is sent with pages 4 and 6.
                _entity.ProgramApplicationPages = new List<ProgramApplicationPageListModel>();
                foreach (var item in _pages)
                {
                    _entity.ProgramApplicationPages.Add(item);
                }

                response = await _programApplicationService.UpdateAsync(_entity);
            }
            else
            {
                // A new definition is added without copying _pages into the entity.
                response = await _programApplicationService.AddAsync(_entity);
            }
            // Both 200 and 201 count as success, covering the status an update or a create may
            // return.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["APPLICATION_DEFINITION_SAVED"]);

                // Navigation happens only after a successful save, once the notification has been
                // shown.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The raw response body is passed as the error detail, so the server's message
                // reaches the user.
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"Save failed.", content);
            }
        }

        /// <summary>
        /// Removes a page from the local list only; nothing reaches the server until SaveItem runs.
        /// Rows are matched by Id and the first match is removed. If nothing matches,
        /// FirstOrDefault yields null and List.Remove finds nothing to remove.
        /// </summary>
        void RemoveRange(ProgramApplicationPageListModel item)
        {
            var itemToRemove = _pages.FirstOrDefault(w => w.Id == item.Id);
            _pages.Remove(itemToRemove);

            // Gives the grid's Data parameter a different list instance, which the grid detects as
            // a change, instead of the same list changed in place.
            _pages = _pages.ToArray().ToList();
        }

        void OnPreview()
        {
            // Each click flips the preview between shown and hidden.
            _previewEnabled = !_previewEnabled;
            StateHasChanged();
        }

        /// <summary>
        /// Shared by the form buttons' cancel event and the read-only Close button; it leaves
        /// without saving.
        /// </summary>
        void OnCancel()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Reloads from the server, which discards local page removals and unsaved form edits.
        /// </summary>
        async Task HandleRefreshClick()
        {
            await RefreshData();
        }

        /// <summary>
        /// Zero puts the page editor in create mode on the next render.
        /// </summary>
        void HandleAddNewPageClick()
        {
            _pageId = 0;
        }

        /// <summary>
        /// Switches the view to the page editor for the clicked row's id.
        /// </summary>
        void HandlePageNameClick(ProgramApplicationPageListModel item)
        {
            _pageId = item.Id;
        }

        void GoBack()
        {
            // Setting -1 makes the next render build the form instead of the page editor.
            _pageId = -1;
        }

        /// <summary>
        /// Builds the markup by hand. Blazor uses the sequence numbers to match frames between
        /// renders, so they are fixed literals that must stay unique within their builder and keep
        /// their values when lines are edited. Renumbering them can make the diff reuse the wrong
        /// elements. Each nested lambda gets its own builder and runs when its child renders, so it
        /// reads field values at that time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            // The wrapper scrolls on its own and keeps the form and preview within the viewport
            // height minus 6rem.
            builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");

            // Each render builds only one of the two views, chosen by _pageId.
            if (_pageId == -1)
            {
                builder.OpenElement(3, "fieldset");
                // A disabled fieldset disables the native form controls inside it in the browser.
                // That is why the read-only buttons are rendered after this fieldset closes.
                builder.AddAttribute(4, "disabled", isReadonly);

                builder.OpenComponent<TelerikForm>(5);
                builder.AddComponentParameter(6, "Model", _entity);
                builder.AddComponentParameter(7, "ColumnSpacing", "20px");
                // The form calls SaveItem only after validation succeeds.
                builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
                builder.AddComponentParameter(9, "FormValidation", (RenderFragment)(validation =>
                {
                    // Validation uses the data annotation rules on ProgramApplicationEditModel,
                    // and the summary lists any failures.
                    validation.OpenComponent<DataAnnotationsValidator>(10);
                    validation.CloseComponent();
                    validation.OpenComponent<TelerikValidationSummary>(12);
                    validation.CloseComponent();
                }));
                builder.AddComponentParameter(13, "FormItems", (RenderFragment)(items =>
                {
                    items.OpenComponent<FormGroup>(14);
                    items.AddComponentParameter(15, "Columns", 3);
                    items.AddComponentParameter(16, "ColumnSpacing", "20px");
                    items.AddComponentParameter(17, "LabelText", (string)_loc["APPLICATION_CONFIGURATION"]);
                    items.AddComponentParameter(18, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenComponent<FormItem>(19);
                        // Field names are strings matched against ProgramApplicationEditModel
                        // property names, so a renamed property needs the same change here.
                        group.AddComponentParameter(20, "Field", "Name");
                        group.AddComponentParameter(21, "LabelText", (string)_loc["NAME"]);
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(23);
                        group.AddComponentParameter(24, "Field", "Code");
                        group.AddComponentParameter(25, "LabelText", (string)_loc["CODE"]);
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(27);
                        group.AddComponentParameter(28, "Field", "Programs");
                        group.AddComponentParameter(29, "LabelText", (string)_loc["PROGRAM"]);
                        group.AddComponentParameter(30, "Template", (RenderFragment)(template =>
                        {
                            // The route is passed with a literal {instid} segment exactly as
                            // written.
                            template.OpenComponent<SetupLabel>(31);
                            template.AddComponentParameter(32, "For", "programId");
                            template.AddComponentParameter(33, "Route", "/settings/config/{instid}/academics/programs");
                            template.AddComponentParameter(34, "Name", (string)_loc["PROGRAM"]);
                            template.CloseComponent();

                            template.OpenComponent<TelerikMultiSelect<ReferenceItemModel, int>>(36);
                            template.AddComponentParameter(37, "Data", _programs);
                            // ValueExpression points at selectedPrograms so the component can
                            // identify the bound value. Value and ValueChanged form a manual
                            // two-way binding.
                            template.AddComponentParameter(38, "ValueExpression", (System.Linq.Expressions.Expression<Func<List<int>>>)(() => selectedPrograms));
                            template.AddComponentParameter(39, "Id", "programId");
                            template.AddComponentParameter(40, "Enabled", !isReadonly);
                            template.AddComponentParameter(41, "Value", selectedPrograms);
                            template.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> values) =>
                            {
                                // Example: _programs holds ids 3, 5 and 7, and the user selects 3
                                // and 7. _entity.Programs becomes the items with ids 3 and 7, in
                                // _programs order, and selectedPrograms becomes [3, 7]. An id that
                                // is not in _programs is left out of the entity but kept in
                                // selectedPrograms.
                                _entity.Programs = _programs.Where(x => values.Contains(x.Id)).ToList();
                                selectedPrograms = values;
                            }));
                            template.AddComponentParameter(43, "TextField", "Name");
                            template.AddComponentParameter(44, "ValueField", "Id");
                            template.AddComponentParameter(45, "Width", "100%");
                            template.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(47);
                        group.AddComponentParameter(48, "Field", "ApplicationFeeRequired");
                        group.AddComponentParameter(49, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(50, "label");
                            template.AddAttribute(51, "for", "applicationFeeRequired");
                            template.AddAttribute(52, "class", "k-label k-form-label");
                            template.AddContent(53, (string)_loc["APPLICATION_FEE_REQUIRED"]);
                            template.CloseElement();

                            template.OpenComponent<TelerikCheckBox<bool>>(55);
                            template.AddComponentParameter(56, "Id", "applicationFeeRequired");
                            template.AddComponentParameter(57, "Value", _entity.ApplicationFeeRequired);
                            // Changing the checkbox re-renders this component, which re-evaluates
                            // the Enabled values of the fee transaction and fee amount items
                            // below.
                            template.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _entity.ApplicationFeeRequired = value));
                            template.AddComponentParameter(59, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => _entity.ApplicationFeeRequired));
                            template.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(61);
                        group.AddComponentParameter(62, "Field", "ApplicationFeeTransactionCodeId");
                        // Enabled follows ApplicationFeeRequired. Switching the fee off does not
                        // clear the stored transaction code id.
                        group.AddComponentParameter(63, "Enabled", _entity.ApplicationFeeRequired);
                        group.AddComponentParameter(64, "LabelText", (string)_loc["APPLICATION_FEE_TRANSACTION"]);
                        group.AddComponentParameter(65, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(66, "label");
                            template.AddAttribute(67, "for", "applicationFeeTransactionCodeId");
                            template.AddAttribute(68, "class", "k-label k-form-label");
                            template.AddContent(69, (string)_loc["APPLICATION_FEE_TRANSACTION"]);
                            template.CloseElement();

                            // The value type is nullable, so the combo box can be empty and a
                            // cleared selection is stored as null.
                            template.OpenComponent<TelerikComboBox<TransactionTypeListModel, int?>>(71);
                            template.AddComponentParameter(72, "Data", _trxTypes);
                            template.AddComponentParameter(73, "Id", "applicationFeeTransactionCodeId");
                            template.AddComponentParameter(74, "TextField", "Name");
                            template.AddComponentParameter(75, "ValueField", "Id");
                            template.AddComponentParameter(76, "Width", "100%");
                            template.AddComponentParameter(77, "Value", _entity.ApplicationFeeTransactionCodeId);
                            template.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => _entity.ApplicationFeeTransactionCodeId = value));
                            template.AddComponentParameter(79, "ValueExpression", (System.Linq.Expressions.Expression<Func<int?>>)(() => _entity.ApplicationFeeTransactionCodeId));
                            template.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(81);
                        group.AddComponentParameter(82, "Field", "ApplicationFeeAmount");
                        // The amount uses the default editor for the field and follows the same
                        // fee-required flag.
                        group.AddComponentParameter(83, "Enabled", _entity.ApplicationFeeRequired);
                        group.AddComponentParameter(84, "LabelText", (string)_loc["APPLICATION_FEE_AMOUNT"]);
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(86);
                        group.AddComponentParameter(87, "Field", "AccountCreatedEmailDefinitionId");
                        group.AddComponentParameter(88, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(89, "label");
                            template.AddAttribute(90, "for", "accountCreatedEmailDefinitionId");
                            template.AddAttribute(91, "class", "k-label k-form-label");
                            template.AddContent(92, (string)_loc["ACCOUNT_CREATED_EMAIL_TEMPLATE"]);
                            template.CloseElement();

                            // The value type is int, so unlike the reminder template this field
                            // cannot hold null in the binding.
                            template.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int>>(94);
                            // All three email template lists are filtered with the same type code,
                            // NEWAPP.
                            template.AddComponentParameter(95, "Data", GetEmailData("NEWAPP"));
                            template.AddComponentParameter(96, "Id", "accountCreatedEmailDefinitionId");
                            template.AddComponentParameter(97, "TextField", "Name");
                            template.AddComponentParameter(98, "ValueField", "Id");
                            template.AddComponentParameter(99, "Width", "100%");
                            template.AddComponentParameter(100, "Value", _entity.AccountCreatedEmailDefinitionId);
                            template.AddComponentParameter(101, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => _entity.AccountCreatedEmailDefinitionId = value));
                            template.AddComponentParameter(102, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => _entity.AccountCreatedEmailDefinitionId));
                            template.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(104);
                        group.AddComponentParameter(105, "Field", "AppSubmittedEmailDefinitionId");
                        group.AddComponentParameter(106, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(107, "label");
                            template.AddAttribute(108, "for", "appSubmittedEmailDefinitionId");
                            template.AddAttribute(109, "class", "k-label k-form-label");
                            template.AddContent(110, (string)_loc["APP_SUBMITTED_EMAIL_TEMPLATE"]);
                            template.CloseElement();

                            template.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int>>(112);
                            template.AddComponentParameter(113, "Data", GetEmailData("NEWAPP"));
                            template.AddComponentParameter(114, "Id", "appSubmittedEmailDefinitionId");
                            template.AddComponentParameter(115, "TextField", "Name");
                            template.AddComponentParameter(116, "ValueField", "Id");
                            template.AddComponentParameter(117, "Width", "100%");
                            template.AddComponentParameter(118, "Value", _entity.AppSubmittedEmailDefinitionId);
                            template.AddComponentParameter(119, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => _entity.AppSubmittedEmailDefinitionId = value));
                            template.AddComponentParameter(120, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => _entity.AppSubmittedEmailDefinitionId));
                            template.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(122);
                        group.AddComponentParameter(123, "Field", "ReminderEmailDefinitionId");
                        group.AddComponentParameter(124, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(125, "label");
                            template.AddAttribute(126, "for", "reminderEmailDefinitionId");
                            template.AddAttribute(127, "class", "k-label k-form-label");
                            template.AddContent(128, (string)_loc["REMINDER_EMAIL_TEMPLATE"]);
                            template.CloseElement();

                            // The value type is nullable, so the reminder template can be left
                            // empty.
                            template.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int?>>(130);
                            template.AddComponentParameter(131, "Data", GetEmailData("NEWAPP"));
                            template.AddComponentParameter(132, "Id", "reminderEmailDefinitionId");
                            template.AddComponentParameter(133, "TextField", "Name");
                            template.AddComponentParameter(134, "ValueField", "Id");
                            template.AddComponentParameter(135, "Width", "100%");
                            template.AddComponentParameter(136, "Value", _entity.ReminderEmailDefinitionId);
                            template.AddComponentParameter(137, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => _entity.ReminderEmailDefinitionId = value));
                            template.AddComponentParameter(138, "ValueExpression", (System.Linq.Expressions.Expression<Func<int?>>)(() => _entity.ReminderEmailDefinitionId));
                            template.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(140);
                        group.AddComponentParameter(141, "Field", "NewApplicantDefaultStatusId");
                        group.AddComponentParameter(142, "Template", (RenderFragment)(template =>
                        {
                            // The status setup route is passed as a fixed literal; the same route
                            // is used for the submit status below.
                            template.OpenComponent<SetupLabel>(143);
                            template.AddComponentParameter(144, "For", "newApplicantDefaultStatusId");
                            template.AddComponentParameter(145, "Route", "/settings/config/0/general/studentstatuses");
                            template.AddComponentParameter(146, "Name", (string)_loc["DEFAULT_STATUS"]);
                            template.CloseComponent();

                            template.OpenComponent<TelerikComboBox<StatusModel, int?>>(148);
                            template.AddComponentParameter(149, "Data", _statusLists);
                            template.AddComponentParameter(150, "Id", "newApplicantDefaultStatusId");
                            template.AddComponentParameter(151, "TextField", "Name");
                            template.AddComponentParameter(152, "ValueField", "Id");
                            template.AddComponentParameter(153, "Width", "100%");
                            template.AddComponentParameter(154, "Value", _entity.NewApplicantDefaultStatusId);
                            template.AddComponentParameter(155, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => _entity.NewApplicantDefaultStatusId = value));
                            template.AddComponentParameter(156, "ValueExpression", (System.Linq.Expressions.Expression<Func<int?>>)(() => _entity.NewApplicantDefaultStatusId));
                            template.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<FormItem>(158);
                        group.AddComponentParameter(159, "Field", "SubmitApplicationDefaultStatusId");
                        group.AddComponentParameter(160, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<SetupLabel>(161);
                            template.AddComponentParameter(162, "For", "submitApplicationDefaultStatusId");
                            template.AddComponentParameter(163, "Route", "/settings/config/0/general/studentstatuses");
                            template.AddComponentParameter(164, "Name", (string)_loc["APPLICATION_SUBMIT_DEFAULT_STATUS"]);
                            template.CloseComponent();

                            template.OpenComponent<TelerikComboBox<StatusModel, int?>>(166);
                            template.AddComponentParameter(167, "Data", _statusLists);
                            template.AddComponentParameter(168, "Id", "submitApplicationDefaultStatusId");
                            template.AddComponentParameter(169, "TextField", "Name");
                            template.AddComponentParameter(170, "ValueField", "Id");
                            template.AddComponentParameter(171, "Width", "100%");
                            template.AddComponentParameter(172, "Value", _entity.SubmitApplicationDefaultStatusId);
                            template.AddComponentParameter(173, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => _entity.SubmitApplicationDefaultStatusId = value));
                            template.AddComponentParameter(174, "ValueExpression", (System.Linq.Expressions.Expression<Func<int?>>)(() => _entity.SubmitApplicationDefaultStatusId));
                            template.CloseComponent();
                        }));
                        group.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<FormGroup>(176);
                    items.AddComponentParameter(177, "Columns", 1);
                    items.AddComponentParameter(178, "ColumnSpacing", "20px");
                    items.AddComponentParameter(179, "LabelText", (string)_loc["APPLICATION_PAGES"]);
                    items.AddComponentParameter(180, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenComponent<FormItem>(181);
                        // Disabled until RefreshData has loaded a saved definition.
                        group.AddComponentParameter(182, "Enabled", _pagesGridEnabled);
                        group.AddComponentParameter(183, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<TelerikGrid<ProgramApplicationPageListModel>>(184);
                            // The grid reads _pages directly. RemoveRange and PagesChanged both
                            // replace the list instance, so this parameter changes when they run.
                            template.AddComponentParameter(185, "Data", _pages);
                            template.AddComponentParameter(186, "Pageable", true);
                            template.AddComponentParameter(187, "Sortable", true);
                            template.AddComponentParameter(188, "Resizable", true);
                            template.AddComponentParameter(189, "Reorderable", true);
                            template.AddComponentParameter(190, "FilterMode", GridFilterMode.FilterMenu);
                            template.AddComponentParameter(191, "GridExport", (RenderFragment)(export =>
                            {
                                export.OpenComponent<GridExcelExport>(192);
                                export.AddComponentParameter(193, "FileName", "pages-export");
                                // AllPages makes the Excel export include every row of the data,
                                // not only the current grid page.
                                export.AddComponentParameter(194, "AllPages", true);
                                export.CloseComponent();
                            }));
                            template.AddComponentParameter(195, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                            {
                                // Adding pages is hidden in read-only mode, while Refresh, export
                                // and search stay available.
                                if (!isReadonly)
                                {
                                    toolbar.OpenComponent<GridCommandButton>(196);
                                    toolbar.AddComponentParameter(197, "Icon", FontIcon.Plus);
                                    // The handler ignores the command arguments and only sets
                                    // _pageId to 0.
                                    toolbar.AddComponentParameter(198, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewPageClick));
                                    toolbar.AddComponentParameter(199, "ChildContent", (RenderFragment)(content => content.AddContent(200, (string)_loc["ADD_NEW"])));
                                    toolbar.CloseComponent();
                                }

                                toolbar.OpenComponent<GridCommandButton>(201);
                                toolbar.AddComponentParameter(202, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                                toolbar.AddComponentParameter(203, "ChildContent", (RenderFragment)(content => content.AddContent(204, (string)_loc["REFRESH"])));
                                toolbar.CloseComponent();

                                toolbar.AddMarkupContent(205, "<span class=\"k-toolbar-spacer\"></span>");

                                toolbar.OpenComponent<GridCommandButton>(206);
                                toolbar.AddComponentParameter(207, "Command", "ExcelExport");
                                toolbar.AddComponentParameter(208, "ChildContent", (RenderFragment)(content =>
                                {
                                    content.OpenElement(209, "i");
                                    content.AddAttribute(210, "title", (string)_loc["EXPORT_TO_EXCEL"]);
                                    content.AddAttribute(211, "style", "color: green;");
                                    content.AddAttribute(212, "class", "far fa-file-excel");
                                    content.CloseElement();
                                }));
                                toolbar.CloseComponent();

                                toolbar.OpenComponent<GridSearchBox>(214);
                                // The search waits 200 ms after typing stops before it filters.
                                toolbar.AddComponentParameter(215, "DebounceDelay", 200);
                                toolbar.CloseComponent();
                            }));
                            template.AddComponentParameter(216, "GridColumns", (RenderFragment)(columns =>
                            {
                                columns.OpenComponent<GridColumn>(217);
                                columns.AddComponentParameter(218, "Width", "300px");
                                columns.AddComponentParameter(219, "Field", "PageTitle");
                                columns.AddComponentParameter(220, "Title", (string)_loc["TITLE"]);
                                // The title cell renders a button that opens the page editor for
                                // that row.
                                columns.AddComponentParameter(221, "Template", (RenderFragment<object>)(pageContext => cell =>
                                {
                                    // The row arrives as object and is cast with as, so the cell
                                    // expects a ProgramApplicationPageListModel.
                                    var item = pageContext as ProgramApplicationPageListModel;
                                    cell.OpenElement(222, "button");
                                    cell.AddAttribute(223, "style", "white-space: nowrap;");
                                    cell.AddAttribute(224, "class", "btn-link");
                                    cell.AddAttribute(225, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePageNameClick(item)));
                                    cell.AddContent(226, item.PageTitle);
                                    cell.CloseElement();
                                }));
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(228);
                                columns.AddComponentParameter(229, "Field", "MenuText");
                                columns.AddComponentParameter(230, "Title", (string)_loc["MENU_TEXT"]);
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(232);
                                columns.AddComponentParameter(233, "Field", "PageSequence");
                                columns.AddComponentParameter(234, "Title", (string)_loc["PAGE_SEQUENCE"]);
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(236);
                                columns.AddComponentParameter(237, "Field", "NumberOfColumns");
                                columns.AddComponentParameter(238, "Title", (string)_loc["NUMBER_OF_COLUMNS"]);
                                columns.CloseComponent();

                                // The delete column is left out in read-only mode, so rows cannot
                                // be removed there.
                                if (!isReadonly)
                                {
                                    columns.OpenComponent<GridColumn>(239);
                                    columns.AddComponentParameter(240, "Width", "50px");
                                    columns.AddComponentParameter(241, "Template", (RenderFragment<object>)(context => cell =>
                                    {
                                        if (context is ProgramApplicationPageListModel item)
                                        {
                                            cell.OpenElement(242, "span");
                                            cell.AddAttribute(243, "style", "cursor: pointer;");
                                            // Deleting only changes the local list. The change
                                            // reaches the server on the next save of an existing
                                            // definition.
                                            cell.AddAttribute(244, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                                            cell.OpenElement(245, "i");
                                            cell.AddAttribute(246, "title", (string)_loc["DELETE"]);
                                            cell.AddAttribute(247, "class", "fas fa-trash");
                                            cell.CloseElement();
                                            cell.CloseElement();
                                        }
                                    }));
                                    columns.CloseComponent();
                                }
                            }));
                            // The reference is assigned after the grid renders.
                            template.AddComponentReferenceCapture(248, reference => _pagesGridRef = (TelerikGrid<ProgramApplicationPageListModel>)reference);
                            template.CloseComponent();
                        }));
                        group.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                builder.AddComponentParameter(249, "FormButtons", (RenderFragment)(buttons =>
                {
                    buttons.OpenElement(250, "div");
                    buttons.AddAttribute(251, "class", "float-left pt-1");
                    // In read-only mode the preview button is not placed here. It is rendered
                    // after the fieldset, where it stays clickable.
                    if (!isReadonly)
                    {
                        buttons.OpenComponent<TelerikButton>(252);
                        buttons.AddComponentParameter(253, "ButtonType", ButtonType.Button);
                        buttons.AddComponentParameter(254, "Enabled", _previewButtonEnabled);
                        buttons.AddComponentParameter(255, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPreview));
                        buttons.AddComponentParameter(256, "ThemeColor", "primary");
                        buttons.AddComponentParameter(257, "ChildContent", (RenderFragment)(content => content.AddContent(258, (string)_loc["PREVIEW"])));
                        buttons.CloseComponent();
                    }
                    buttons.CloseElement();

                    buttons.OpenComponent<FormButtonsComponent>(260);
                    // The buttons component receives the read-only flag and the same cancel
                    // handler that the Close button uses.
                    buttons.AddComponentParameter(261, "isReadonly", isReadonly);
                    buttons.AddComponentParameter(262, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                    buttons.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(263, reference => _form = (TelerikForm)reference);
                builder.CloseComponent();

                builder.CloseElement();

                // Rendered outside the disabled fieldset, so Close and Preview keep working while
                // the form is read-only.
                if (isReadonly)
                {
                    builder.OpenElement(264, "div");
                    builder.AddAttribute(265, "class", "pt-2");

                    builder.OpenComponent<TelerikButton>(266);
                    builder.AddComponentParameter(267, "ButtonType", ButtonType.Button);
                    builder.AddComponentParameter(268, "Icon", FontIcon.ArrowLeft);
                    builder.AddComponentParameter(269, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                    builder.AddComponentParameter(270, "ChildContent", (RenderFragment)(content => content.AddContent(271, (string)_loc["CLOSE"])));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(273);
                    builder.AddComponentParameter(274, "ButtonType", ButtonType.Button);
                    builder.AddComponentParameter(275, "Enabled", _previewButtonEnabled);
                    builder.AddComponentParameter(276, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPreview));
                    builder.AddComponentParameter(277, "ThemeColor", "primary");
                    builder.AddComponentParameter(278, "ChildContent", (RenderFragment)(content => content.AddContent(279, (string)_loc["PREVIEW"])));
                    builder.CloseComponent();

                    builder.CloseElement();
                }

                // The preview receives only the id and the institution id, not the in-memory
                // entity.
                if (_previewEnabled)
                {
                    builder.OpenComponent<ApplicationForAdmissions>(280);
                    builder.AddComponentParameter(281, "programApplicationId", id);
                    builder.AddComponentParameter(282, "InstitutionId", InstitutionId);
                    builder.CloseComponent();
                }
            }
            else
            {
                // The page editor gets the shared _pages list and two callbacks. When it raises
                // pageIdChanged with -1 the form view returns. PagesChanged replaces _pages with
                // the list it hands back, and SaveItem later sends that list on update.
                builder.OpenComponent<ApplicationPageDetails>(283);
                builder.AddComponentParameter(284, "instid", InstitutionId);
                builder.AddComponentParameter(285, "programApplicationId", id);
                builder.AddComponentParameter(286, "pageId", _pageId);
                builder.AddComponentParameter(287, "pageIdChanged", EventCallback.Factory.Create<int>(this, (int value) => _pageId = value));
                builder.AddComponentParameter(288, "Pages", _pages);
                builder.AddComponentParameter(289, "PagesChanged", EventCallback.Factory.Create<List<ProgramApplicationPageListModel>>(this, (List<ProgramApplicationPageListModel> value) => _pages = value));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }
}
