/*
 * Renders, in code rather than markup, an admin screen for one institution's lead application: a
 * settings form with a grid of the application's pages, or, once a page is chosen, a details
 * component for that page. OnInitializedAsync loads the email templates, advisors and statuses
 * that feed the combo boxes, reads the institution id from the browser session, and then calls
 * RefreshData, which loads the application, the institution and the pages. The field _pageId
 * decides which view renders: -1 shows the form, and 0 or a page id shows the details component.
 * Grid deletions and changes reported by the details component live only in the in-memory _pages
 * list until SaveItem copies it into the entity and sends an update. Cancel and Refresh both
 * reload from the services, so unsaved edits are dropped.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using Telerik.FontIcons;
using Telerik.Blazor;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net;
using System.Net.Http;

namespace WelreVio.Sis.Admissions.Components.LeadApplicationPages
{
    /// <summary>
    /// Inherits ComponentBase directly and builds its whole UI in BuildRenderTree, so every render
    /// reads the current field values; the sequence numbers given to each builder must stay literal
    /// constants so Blazor's diff can match frames between renders.
    /// </summary>
    public class LeadApplication : ComponentBase
    {
        [Inject]
        IInstitutionsService _institutionService { get; set; }

        [Inject]
        IStatusesService _statusService { get; set; }

        [Inject]
        IAdvisorsService _advisorsService { get; set; }

        [Inject]
        IEmailDefinitionsService _emailDefinitionService { get; set; }

        [Inject]
        IJSRuntime _jsRuntime { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        ILeadApplicationsService _leadApplicationService { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// A parent supplies this as a parameter, but OnInitializedAsync overwrites it with the
        /// session's selected institution, and every later service call uses the overwritten value.
        /// </summary>
        [Parameter]
        public int InstitutionId { get; set; }

        /// <summary>
        /// Starts as an empty model whose Id is 0, and the portal URL block treats an Id of 0 as
        /// not yet loaded.
        /// </summary>
        private InstitutionModel _institution { get; set; } = new InstitutionModel();

        /// <summary>
        /// Bound as the form's Model; RefreshData replaces the whole object, so edits made before a
        /// reload are lost.
        /// </summary>
        private LeadApplicationEditModel _entity { get; set; } = new LeadApplicationEditModel();
        private TelerikForm _form { get; set; } = new TelerikForm();
        /// <summary>
        /// The page list shown in the grid and handed to the details component; removals and
        /// PagesChanged updates stay in memory until SaveItem copies this list into _entity.
        /// </summary>
        private List<LeadApplicationPageListModel> _pages = new List<LeadApplicationPageListModel>();
        private List<EmailDefinitionListModel> _emailDefinitionLists { get; set; } = new List<EmailDefinitionListModel>();
        private List<AdvisorListModel> _advisorsLists { get; set; } = new List<AdvisorListModel>();
        /// <summary>
        /// Holds only the statuses kept by the filter in OnInitializedAsync, and feeds the default
        /// applicant status combo box.
        /// </summary>
        private List<StatusModel> _statusLists { get; set; } = new List<StatusModel>();


        private TelerikGrid<LeadApplicationPageListModel> _pagesGridRef { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// When true, the form fieldset is disabled and the Add New and Save buttons are not
        /// rendered, while Preview, Refresh, Cancel, export and search stay available.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        /// <summary>
        /// Set to true in RefreshData only after an application with an Id above 0 has loaded and
        /// its pages have been fetched.
        /// </summary>
        private bool _pagesGridEnabled { get; set; }
        /// <summary>
        /// Starts true; RefreshData sets it false when no saved application exists, so Preview
        /// cannot open a record that has no id.
        /// </summary>
        private bool _previewButtonEnabled { get; set; } = true;
        private bool _previewEnabled { get; set; }

        /// <summary>
        /// -1 shows the settings form. 0 from Add New and a positive page id from a title click
        /// both show LeadApplicationPageDetails.
        /// </summary>
        private int _pageId = -1;
        /// <summary>
        /// The saved application's id, passed to the preview and details components; it is set in
        /// RefreshData and after a successful add in SaveItem, and stays 0 until then.
        /// </summary>
        private int id { get; set; }

        /// <summary>
        /// True until RefreshData first finishes; while _institution.Id is still 0, it shows the
        /// spinner next to the portal URL.
        /// </summary>
        private bool IsLoading { get; set; } = true;

        /// <summary>
        /// Set by RefreshData when a service call throws, and checked first by SaveItem, which then
        /// sends nothing.
        /// </summary>
        private bool _loadFailed;

        /// <summary>
        /// Uses the institution's own portal URL when it has one, and otherwise the localized
        /// APPLICANT_PORTAL_URL string; if that resource key is missing, the localizer returns the
        /// key name itself.
        /// </summary>
        private string ApplicantPortalUrl
        {
            get
            {
                if (!string.IsNullOrEmpty(_institution.ApplicantPortalUrl))
                {
                    return _institution.ApplicantPortalUrl;
                }

                return $"{_loc["APPLICANT_PORTAL_URL"]}";
            }
        }

        /// <summary>
        /// Builds the public lead link from the portal base: a base of {portal} and an institution
        /// Id of 7 give {portal}/leads/7/apply. Before the institution loads, that segment would be
        /// 0, which is why the URL block stays hidden until then.
        /// </summary>
        private string LeadPortalUrl
        {
            get
            {
                return $"{ApplicantPortalUrl}/leads/{_institution.Id}/apply";
            }
        }

        /// <summary>
        /// Wraps everything in a padded, scrolling div and picks one of two views from _pageId; the
        /// .hidden style block is written on every render because BuildLeadPortalUrl toggles
        /// visibility with that class.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");

            if (_pageId == -1)
            {
                builder.OpenComponent<TelerikForm>(3);
                builder.AddComponentParameter(4, "Model", _entity);
                builder.AddComponentParameter(5, "ColumnSpacing", "20px");
                // Save is a submit button, so SaveItem runs only after the
                // DataAnnotationsValidator in BuildFormValidation reports no errors on _entity.
                builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SaveItem)));
                builder.AddComponentParameter(7, "FormValidation", (RenderFragment)BuildFormValidation);
                builder.AddComponentParameter(8, "FormItems", (RenderFragment)BuildFormItems);
                builder.AddComponentParameter(9, "FormButtons", (RenderFragment)BuildFormButtons);
                // After each render, _form points at the form instance actually rendered.
                builder.AddComponentReferenceCapture(10, reference => _form = (TelerikForm)reference);
                builder.CloseComponent();

                // The preview renders below the form for the current id, and only while OnPreview
                // has switched it on.
                if (_previewEnabled)
                {
                    builder.OpenComponent<LeadApplicationForAdmissions>(11);
                    builder.AddComponentParameter(12, "leadApplicationId", id);
                    builder.AddComponentParameter(13, "InstitutionId", InstitutionId);
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.OpenComponent<LeadApplicationPageDetails>(14);
                builder.AddComponentParameter(15, "instid", InstitutionId);
                builder.AddComponentParameter(16, "leadApplicationId", id);
                builder.AddComponentParameter(17, "pageId", _pageId);
                // The details component reports a new page id through this callback; because the
                // callback targets this component, a re-render follows, and a value of -1 brings
                // the form back.
                builder.AddComponentParameter(18, "pageIdChanged", EventCallback.Factory.Create<int>(this, new Action<int>(value => { _pageId = value; })));
                builder.AddComponentParameter(19, "Pages", _pages);
                // Replaces _pages with the list the details component sends back, so page edits
                // made there appear in the grid and are included the next time SaveItem runs.
                builder.AddComponentParameter(20, "PagesChanged", EventCallback.Factory.Create<List<LeadApplicationPageListModel>>(this, new Action<List<LeadApplicationPageListModel>>(value => { _pages = value; })));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.AddMarkupContent(21, "\n");
            builder.AddMarkupContent(22, "<style type=\"text/css\">\n    .hidden {\n        display: none !important;\n    }\n</style>");
        }

        private void BuildFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        private void BuildFormItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // Blazor leaves the disabled attribute out when isReadonly is false and writes it when
            // true, so the native inputs inside the fieldset follow the read-only flag.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<FormGroup>(2);
            builder.AddComponentParameter(3, "Columns", 2);
            builder.AddComponentParameter(4, "ColumnSpacing", "20px");
            builder.AddComponentParameter(5, "LabelText", $"{_loc["LEAD_PORTAL_CONFIG"]}");
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildPortalConfigItems);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(7);
            builder.AddComponentParameter(8, "Columns", 1);
            builder.AddComponentParameter(9, "ColumnSpacing", "20px");
            builder.AddComponentParameter(10, "LabelText", $"{_loc["LEAD_PAGES"]}");
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)BuildPagesItems);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildPortalConfigItems(RenderTreeBuilder builder)
        {
            // A FormItem given only a Field lets the Telerik form generate an editor bound to that
            // property of _entity.
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", "Name");
            builder.AddComponentParameter(2, "LabelText", _loc["NAME"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddComponentParameter(4, "Field", "Code");
            builder.AddComponentParameter(5, "LabelText", _loc["CODE"].Value);
            builder.CloseComponent();

            // Each combo receives the value current when this fragment is built and writes changes
            // back through the setter lambda; GetEmailData keeps only templates whose type code
            // matches, here NEWAPP.
            builder.AddContent(6, BuildComboFormItem<EmailDefinitionListModel, int>(
                "AppSubmittedEmailDefinitionId", "appSubmittedEmailDefinitionId", "LEAD_SUBMIT_TEMPLATE",
                GetEmailData("NEWAPP"), _entity.AppSubmittedEmailDefinitionId,
                value => _entity.AppSubmittedEmailDefinitionId = value, () => _entity.AppSubmittedEmailDefinitionId));

            builder.AddContent(7, BuildComboFormItem<StatusModel, int?>(
                "NewApplicantStatusId", "newApplicantStatusId", "LEAD_DEFAULT_STATUS",
                _statusLists, _entity.NewApplicantStatusId,
                value => _entity.NewApplicantStatusId = value, () => _entity.NewApplicantStatusId));

            // The advisor combo is the only one that passes an explicit enabled flag
            // (!isReadonly); the other combos are covered only by the surrounding fieldset.
            builder.AddContent(8, BuildComboFormItem<AdvisorListModel, int?>(
                "DefaultAdvisorId", "defaultAdvisorId", "DEFAULT_ADVISOR",
                _advisorsLists, _entity.DefaultAdvisorId,
                value => _entity.DefaultAdvisorId = value, () => _entity.DefaultAdvisorId, !isReadonly));

            // The reminder template list is filtered to the NOTIFICATION type code, and its value
            // is a nullable int like status and advisor, unlike the submitted-email id, which is a
            // plain int.
            builder.AddContent(9, BuildComboFormItem<EmailDefinitionListModel, int?>(
                "ReminderEmailDefinitionId", "reminderEmailDefinitionId", "LEAD_DUPLICATE_ADVISOR_NOTIFICATION_TEMPLATE",
                GetEmailData("NOTIFICATION"), _entity.ReminderEmailDefinitionId,
                value => _entity.ReminderEmailDefinitionId = value, () => _entity.ReminderEmailDefinitionId));

            builder.OpenComponent<FormItem>(10);
            builder.AddComponentParameter(11, "ColSpan", 2);
            builder.AddComponentParameter(12, "Template", (RenderFragment)BuildLeadPortalUrl);
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that draws a labelled TelerikComboBox inside a FormItem; TextField
        /// Name and ValueField Id mean every TItem must expose those properties, and the label's
        /// for attribute matches the combo Id.
        /// </summary>
        private RenderFragment BuildComboFormItem<TItem, TValue>(string field, string elementId, string labelKey,
            IEnumerable<TItem> data, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression,
            bool? enabled = null) => builder =>
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "label");
                template.AddAttribute(1, "for", elementId);
                template.AddAttribute(2, "class", "k-label k-form-label");
                template.AddContent(3, _loc[labelKey].Value);
                template.CloseElement();

                template.OpenComponent<TelerikComboBox<TItem, TValue>>(4);
                template.AddComponentParameter(5, "Data", data);
                template.AddComponentParameter(6, "Id", elementId);
                template.AddComponentParameter(7, "TextField", "Name");
                template.AddComponentParameter(8, "ValueField", "Id");
                template.AddComponentParameter(9, "Width", "100%");
                // Enabled is set only when the caller gives a value, so callers that omit it keep
                // the combo's default.
                if (enabled.HasValue)
                {
                    template.AddComponentParameter(10, "Enabled", enabled.Value);
                }
                // Value, ValueChanged and ValueExpression together act as a two-way binding, and
                // ValueExpression lets validation tie errors to the right field.
                template.AddComponentParameter(11, "Value", value);
                template.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
                template.AddComponentParameter(13, "ValueExpression", valueExpression);
                template.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Shows the lead portal URL as text, with a link that opens it in a new tab and a button
        /// that copies it.
        /// </summary>
        private void BuildLeadPortalUrl(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "leadPortalUrl");
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, _loc["LEAD_PORTAL_URL"].Value);
            builder.CloseElement();

            builder.OpenElement(4, "span");
            // The spinner shows only while the institution Id is 0 and loading is still under way;
            // after a failed first load, both the spinner and the URL block stay hidden.
            builder.AddAttribute(5, "class", _institution.Id == 0 && IsLoading ? "" : "hidden");
            builder.OpenComponent<TelerikLoader>(6);
            builder.AddComponentParameter(7, "Type", LoaderType.InfiniteSpinner);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", _institution.Id == 0 ? "hidden" : "");

            builder.OpenElement(10, "span");
            builder.AddContent(11, LeadPortalUrl);
            builder.CloseElement();
            builder.AddMarkupContent(12, "\n");

            builder.OpenElement(13, "a");
            builder.AddAttribute(14, "href", LeadPortalUrl);
            builder.AddAttribute(15, "target", "_blank");
            builder.AddMarkupContent(16, "<i class=\"fal fa-external-link\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(17, "\n");

            builder.OpenComponent<TelerikButton>(18);
            builder.AddComponentParameter(19, "Class", "");
            builder.AddComponentParameter(20, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(21, "Icon", FontIcon.Copy);
            // ButtonType.Button keeps this click from submitting the surrounding form.
            builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(HandleCopyLeadPortalUrl)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildPagesItems(RenderTreeBuilder builder)
        {
            // _pagesGridEnabled turns true only in RefreshData after a saved application loads, so
            // before the first save this item is rendered disabled.
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Enabled", _pagesGridEnabled);
            builder.AddComponentParameter(2, "Template", (RenderFragment)BuildPagesGrid);
            builder.CloseComponent();
        }

        private void BuildPagesGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<LeadApplicationPageListModel>>(0);
            // Data is _pages itself; RemoveRange swaps in a new list, so this parameter gets a
            // different reference after a removal.
            builder.AddComponentParameter(1, "Data", _pages);
            builder.AddComponentParameter(2, "Pageable", true);
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "Resizable", true);
            builder.AddComponentParameter(5, "Reorderable", true);
            builder.AddComponentParameter(6, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(7, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(0);
                export.AddComponentParameter(1, "FileName", "pages-export");
                // AllPages exports every row, not only the grid page currently shown.
                export.AddComponentParameter(2, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(8, "GridToolBarTemplate", (RenderFragment)BuildPagesToolbar);
            builder.AddComponentParameter(9, "GridColumns", (RenderFragment)BuildPagesColumns);
            builder.AddComponentReferenceCapture(10, reference => _pagesGridRef = (TelerikGrid<LeadApplicationPageListModel>)reference);
            builder.CloseComponent();
        }

        private void BuildPagesToolbar(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddComponentParameter(1, "Icon", FontIcon.Plus);
                // Add New only sets _pageId to 0, which switches the whole view to the details
                // component for a new page.
                builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Action(HandleAddNewPageClick)));
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_NEW"].Value)));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridCommandButton>(4);
            // Refresh reloads from the services and discards unsaved page removals and form edits.
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Func<Task>(HandleRefreshClick)));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["REFRESH"].Value)));
            builder.CloseComponent();

            builder.AddMarkupContent(7, "\n<span class=\"k-toolbar-spacer\"></span>\n");

            builder.OpenComponent<GridCommandButton>(8);
            builder.AddComponentParameter(9, "Command", "ExcelExport");
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(2, "style", "color: green;");
                content.AddAttribute(3, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\n");

            builder.OpenComponent<GridSearchBox>(12);
            // The search box waits 200 ms after typing stops before it filters.
            builder.AddComponentParameter(13, "DebounceDelay", 200);
            builder.CloseComponent();
        }

        private void BuildPagesColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Width", "300px");
            builder.AddComponentParameter(2, "Field", "PageTitle");
            builder.AddComponentParameter(3, "Title", _loc["TITLE"].Value);
            // The title cell renders a link-styled button that opens that page in the details
            // view.
            builder.AddComponentParameter(4, "Template", (RenderFragment<object>)(pageContext => cell =>
            {
                var item = pageContext as LeadApplicationPageListModel;
                cell.OpenElement(0, "button");
                cell.AddAttribute(1, "style", "white-space: nowrap;");
                cell.AddAttribute(2, "class", "btn-link");
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePageNameClick(item)));
                cell.AddContent(4, item.PageTitle);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(5);
            builder.AddComponentParameter(6, "Field", "MenuText");
            builder.AddComponentParameter(7, "Title", _loc["MENU_TEXT"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(8);
            builder.AddComponentParameter(9, "Field", "PageSequence");
            builder.AddComponentParameter(10, "Title", _loc["PAGE_SEQUENCE"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(11);
            builder.AddComponentParameter(12, "Field", "NumberOfColumns");
            builder.AddComponentParameter(13, "Title", _loc["NUMBER_OF_COLUMNS"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(14);
            builder.AddComponentParameter(15, "Width", "50px");
            // The delete icon removes the row from _pages only; the server receives the shortened
            // list the next time SaveItem runs.
            builder.AddComponentParameter(16, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is LeadApplicationPageListModel item)
                {
                    cell.OpenElement(0, "span");
                    cell.AddAttribute(1, "style", "cursor: pointer;");
                    cell.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                    cell.OpenElement(3, "i");
                    cell.AddAttribute(4, "title", _loc["DELETE"].Value);
                    cell.AddAttribute(5, "class", "fas fa-trash");
                    cell.CloseElement();
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "float-left pt-1");

            builder.OpenComponent<TelerikButton>(2);
            builder.AddComponentParameter(3, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(4, "Enabled", _previewButtonEnabled);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnPreview)));
            builder.AddComponentParameter(6, "ThemeColor", "primary");
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["PREVIEW"].Value)));
            builder.CloseComponent();

            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(8);
                builder.AddComponentParameter(9, "Class", "m-2");
                // Save is the form's only submit button and is not rendered in read-only mode.
                builder.AddComponentParameter(10, "ButtonType", ButtonType.Submit);
                builder.AddComponentParameter(11, "ThemeColor", "primary");
                builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["SAVE"].Value)));
                builder.CloseComponent();
            }

            builder.OpenComponent<TelerikButton>(13);
            builder.AddComponentParameter(14, "ButtonType", ButtonType.Button);
            // Cancel reloads through RefreshData instead of navigating away.
            builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnCancel)));
            builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL"].Value)));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The lookup lists are loaded first because none of these calls take the institution id;
        /// the id is then read from the browser session and the application is loaded.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _httpClientFactory.CreateClient("AdmissionsAPI");
            _emailDefinitionLists = await _emailDefinitionService.GetListAsync();
            _advisorsLists = await _advisorsService.GetListAsync("admissions");

            var statusLists = await _statusService.GetListAsync();
            _statusLists = statusLists.Where(x => x.StatusTypeId == 13).ToList();

            // Reads the selected institution from a browser session setting through JS interop,
            // which returns it as a string.
            var instId = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
            // int.Parse throws if the setting is missing or not numeric, which ends initialization
            // before RefreshData runs.
            InstitutionId = int.Parse(instId);

            await RefreshData();
        }

        private async Task RefreshData()
        {
            // The failure flag is cleared first so that a successful reload allows saving again.
            _loadFailed = false;
            try
            {
                // If either call throws, the entity resets to an empty model and saving is blocked
                // until a later load succeeds. _institution keeps whatever value it had before.
                _entity = await _leadApplicationService.GetApplicationByInstitutionIdAsync(InstitutionId);
                _institution = await _institutionService.GetAsync(InstitutionId);
            }
            catch (Exception ex)
            {
                _entity = new LeadApplicationEditModel();
                _loadFailed = true;
                notifier.ShowError("Load failed.", ex.Message);
            }

            // Only a stored application, with an Id above 0, has pages; its Id is copied to id for
            // the preview and details components.
            if (_entity.Id > 0)
            {
                id = _entity.Id;

                _pages = await _leadApplicationService.GetLeadApplicationPagesAsync(_entity.Id);
                _pagesGridEnabled = true;

                // Requests a render at this point so the grid shows the loaded pages without
                // waiting for the method to return.
                StateHasChanged();
            }
            else
            {
                // With no stored application, Preview is turned off because it would have no id to
                // show.
                _previewButtonEnabled = false;
            }

            // Set after both branches, so the spinner also hides when loading failed.
            IsLoading = false;
        }



        /// <summary>
        /// Filters the loaded templates by exact type code, and returns an empty list when none
        /// match or before the lookups have loaded.
        /// </summary>
        private List<EmailDefinitionListModel> GetEmailData(string emailTypeCode)
        {
            return _emailDefinitionLists.Where(x => x.EmailTypeCode == emailTypeCode).ToList();
        }

        private async Task SaveItem()
        {
            if (_loadFailed)
            {
                notifier.ShowError("Save failed.", "The application definition could not be loaded. Refresh and try again.");
                return;
            }

            HttpResponseMessage response;
            // An existing application is updated together with a copy of the page list, while a
            // new one is added without pages.
            if (_entity.Id > 0)
            {
                // A new list is built each time, so pages that were on the entity's earlier list
                // but are no longer in _pages are not sent.
                _entity.LeadApplicationPages = new List<LeadApplicationPageListModel>();

                foreach (var item in _pages)
                {
                    _entity.LeadApplicationPages.Add(item);
                }

                response = await _leadApplicationService.UpdateAsync(_entity);
            }
            else
            {
                response = await _leadApplicationService.AddAsync(_entity);
                // On 200 or 201, the response body is read as the new record's id; Convert.ToInt32
                // throws if the body is not an integer string.
                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
                {
                    // Set the record ID just created
                    _entity.Id = Convert.ToInt32(await response.Content.ReadAsStringAsync());
                    id = _entity.Id;
                }
            }

            // Both branches share this check, and any other status shows the raw response body as
            // the error text.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess($"{_loc["APPLICATION_DEFINITION_SAVED"]}");
            }
            else
            {
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save failed.", content);
            }
        }


        private void RemoveRange(LeadApplicationPageListModel item)
        {
            // Matches by Id, so only the first page with that Id is removed; if nothing matches,
            // Remove gets null and the list is left unchanged.
            var itemR = _pages.FirstOrDefault(w => w.Id == item.Id);
            _pages.Remove(itemR);

            // Copies the list into a new instance so the grid's Data parameter receives a
            // different reference and redraws.
            _pages = _pages.ToArray().ToList();
        }

        private void OnPreview()
        {
            // Each click switches the preview under the form on or off.
            _previewEnabled = !_previewEnabled;
            StateHasChanged();
        }

        private async Task OnCancel()
        {
            // Drops unsaved edits by reloading the application, the institution and the pages.
            await RefreshData();
        }

        private async Task HandleRefreshClick()
        {
            // The same reload as Cancel, reached from the grid toolbar.
            await RefreshData();
        }

        private void HandleAddNewPageClick()
        {
            // 0 tells LeadApplicationPageDetails to work on a new page.
            _pageId = 0;
        }

        private void HandlePageNameClick(LeadApplicationPageListModel item)
        {
            // A positive page id opens that existing page in the details view.
            _pageId = item.Id;
        }

        private void GoBack()
        {
            _pageId = -1;
        }

        private async Task HandleCopyLeadPortalUrl()
        {
            // Copies the lead URL through a JavaScript clipboard helper; the success notice
            // appears only if the interop call returns without throwing.
            await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", LeadPortalUrl);
            notifier.ShowSuccess($"{_loc["LEAD_PORTAL_URL_LINK_COPIED"]}");
        }
    }
}
