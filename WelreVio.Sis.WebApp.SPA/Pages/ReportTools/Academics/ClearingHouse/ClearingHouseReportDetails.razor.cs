/*
 * Renders and drives a page that creates one enrollment report or manages an existing one, chosen
 * by the route id, where 0 means a new report. Initialization loads campus and term options from
 * the academics API, active configurations from the report service, and the report itself when the
 * id is not 0. Submitting a new report posts it, adopts the returned id, generates its data at
 * once and then navigates to the route for that id. For an existing report, buttons generate data,
 * generate a file, and download or delete that file. Each of those calls reports through the
 * notifier and reloads the entity, so which buttons are enabled follows StorageIdentifier and the
 * grid's row count.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.AdmissionsScreens;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse
{
    using Shared = WelreVio.Sis.WebApp.Shared;
    /// <summary>
    /// The int route constraint means a path whose last segment is not an integer does not match
    /// this page, so id is always a parsed integer here.
    /// </summary>
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/clearinghouse/{id:int}")]
    public class ClearingHouseReportDetails : ComponentBase
    {
        /// <summary>
        /// Used only during initialization to create the named client for the campus and term
        /// lookups.
        /// </summary>
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IUserProfileService userProfileService { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private ISystemConfigurationConstantLists _lists { get; set; }

        /// <summary>
        /// Supplied by an ancestor; every handler below reports success or failure through it.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [CascadingParameter] private Telerik.Blazor.DialogFactory Dialogs { get; set; }
        /// <summary>
        /// Zero puts the page in create mode. HandleSubmitProcess also assigns it after a
        /// successful post, so the existing-report sections render before navigation happens.
        /// </summary>
        [Parameter] public int id { get; set; }
        [Inject] private IClearingHouseReportsService _service { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Cascaded from a parent; when true it disables the Name field and the Save button.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        /// <summary>
        /// Starts as an empty model so the form has something to bind on the first render;
        /// RefreshData replaces it for an existing report.
        /// </summary>
        private ClearingHouseReportModel _entity { get; set; } = new ClearingHouseReportModel();
        /// <summary>
        /// Drives the loader overlay. Handlers set it and call StateHasChanged before awaiting so
        /// the overlay appears during the request.
        /// </summary>
        private bool IsLoaderVisible { get; set; }
        private TelerikForm FormRef { get; set; }
        private List<Shared.Models.SelectOptionModel> _campusList = new List<Shared.Models.SelectOptionModel>();
        private List<Shared.Models.SelectOptionModel> _termList = new List<Shared.Models.SelectOptionModel>();
        /// <summary>
        /// Filled in OnInitializedAsync with the Y and N options; the standard report combo binds
        /// to their Code.
        /// </summary>
        private List<Shared.Models.SelectOptionModel> _standardReportFlags { get; set; }
        private List<ClearingHouseConfigurationModel> _clearingHouseConfigurationList = new List<ClearingHouseConfigurationModel>();
        /// <summary>
        /// Starts as an unrendered instance so RefreshGrid has a target before the reference
        /// capture on the grid replaces it.
        /// </summary>
        private ClearingHouseReportStudentGrid _gridRef { get; set; } = new ClearingHouseReportStudentGrid();
        /// <summary>
        /// Two-way bound with the student grid through gridTotalRowsChanged; Generate Data is
        /// enabled only while it is 0.
        /// </summary>
        public int gridTotalRows { get; set; }
        /// <summary>
        /// Recomputed by RefreshData so it is true only when no generated file is stored, then
        /// passed to the grid.
        /// </summary>
        public bool AllowDelete { get; set; } = true;
        /// <summary>
        /// Comes from the user's preferences after the lookups load; it forms part of the campus
        /// settings URL.
        /// </summary>
        private int? institutionId { get; set; }

        /// <summary>
        /// The markup is built by hand. The sequence numbers are fixed constants that let Blazor's
        /// diff match frames between renders, so each must stay unique and literal rather than
        /// computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(4, "span");
                    header.AddAttribute(5, "class", "h5");
                    header.AddContent(6, _loc["CLEARING_HOUSE_ENROLLMENT_REPORTING"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(7);
                card.AddAttribute(8, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(9, "div");
                    body.AddAttribute(10, "style", " overflow:scroll");
                    body.OpenElement(11, "div");
                    body.AddAttribute(12, "class");
                    body.AddAttribute(13, "style", "margin-bottom:10px;");

                    // Sits inside the form area; its visibility only changes on a render, which is
                    // why each handler pairs IsLoaderVisible with StateHasChanged.
                    body.OpenComponent<TelerikLoaderContainer>(14);
                    body.AddAttribute(15, "Visible", IsLoaderVisible);
                    body.AddAttribute(16, "Text", "Loading...");
                    body.CloseComponent();

                    // The form binds to _entity. The data-annotation validator checks that model's
                    // attributes, and OnValidSubmit runs HandleSubmitProcess only when validation
                    // passes.
                    body.OpenComponent<TelerikForm>(17);
                    body.AddAttribute(18, "Model", (object)_entity);
                    body.AddAttribute(19, "Columns", 2);
                    body.AddAttribute(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitProcess));
                    body.AddAttribute(21, "FormValidation", (RenderFragment)(validation =>
                    {
                        validation.OpenComponent<DataAnnotationsValidator>(22);
                        validation.CloseComponent();
                        validation.OpenComponent<TelerikValidationSummary>(23);
                        validation.CloseComponent();
                    }));
                    body.AddAttribute(24, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormItem>(25);
                        items.AddAttribute(26, "ColSpan", 2);
                        // Name stays editable for an existing report as long as the page is not
                        // read-only, unlike the fields below.
                        items.AddAttribute(27, "Enabled", !isReadonly);
                        items.AddAttribute(28, "Class", "mr-2");
                        items.AddAttribute(29, "LabelText", _loc["NAME"].Value);
                        items.AddAttribute(30, "Field", "Name");
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(31);
                        items.AddAttribute(32, "ColSpan", 2);
                        // Configuration, campus, term and standard-report flag can only be chosen
                        // while the entity has no Id; once saved they are locked.
                        items.AddAttribute(33, "Enabled", _entity.Id == 0);
                        items.AddAttribute(34, "Field", "ClearingHouseConfigurationId");
                        items.AddAttribute(35, "Template", (RenderFragment)(configurationTemplate =>
                        {
                            configurationTemplate.OpenElement(36, "label");
                            configurationTemplate.AddAttribute(37, "class", "k-label k-form-label");
                            configurationTemplate.AddAttribute(38, "for", "ClearingHouseConfigurationId");
                            configurationTemplate.AddContent(39, _loc["CLEARING_HOUSE_CONFIGURATIONS"].Value);
                            configurationTemplate.CloseElement();

                            configurationTemplate.OpenComponent<TelerikComboBox<ClearingHouseConfigurationModel, int>>(40);
                            configurationTemplate.AddAttribute(41, "Data", _clearingHouseConfigurationList);
                            configurationTemplate.AddAttribute(42, "TextField", "Name");
                            configurationTemplate.AddAttribute(43, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                            configurationTemplate.AddAttribute(44, "ValueField", "Id");
                            configurationTemplate.AddAttribute(45, "Id", "ClearingHouseConfigurationId");
                            // Value, ValueChanged and ValueExpression together are the manual form
                            // of a two-way bind. ValueExpression tells the form's edit context
                            // which model field this is, so validation messages attach to it.
                            configurationTemplate.AddAttribute(46, "Value", _entity.ClearingHouseConfigurationId);
                            configurationTemplate.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.ClearingHouseConfigurationId = value));
                            configurationTemplate.AddAttribute(48, "ValueExpression", (Expression<Func<int>>)(() => _entity.ClearingHouseConfigurationId));
                            configurationTemplate.CloseComponent();
                        }));
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(49);
                        items.AddAttribute(50, "ColSpan", 2);
                        items.AddAttribute(51, "Enabled", _entity.Id == 0);
                        items.AddAttribute(52, "Field", "CampusId");
                        items.AddAttribute(53, "Template", (RenderFragment)(campusTemplate =>
                        {
                            campusTemplate.OpenElement(54, "label");
                            campusTemplate.AddAttribute(55, "class", "k-label k-form-label");
                            campusTemplate.AddAttribute(56, "for", "campusId");
                            // ButtonType.Button keeps the gear icon from submitting the form; it
                            // opens campus settings in a new tab instead.
                            campusTemplate.OpenComponent<TelerikButton>(57);
                            campusTemplate.AddAttribute(58, "FillMode", "link");
                            campusTemplate.AddAttribute(59, "ButtonType", ButtonType.Button);
                            campusTemplate.AddAttribute(60, "Icon", (object)FontIcon.Gear);
                            campusTemplate.AddAttribute(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCampusSettings));
                            campusTemplate.CloseComponent();
                            campusTemplate.AddContent(62, _loc["CAMPUSES"].Value);
                            campusTemplate.AddMarkupContent(63, "<i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                            campusTemplate.CloseElement();

                            // The value type is int?, so an empty campus selection is stored as
                            // null. The term combo below uses int, so no selection there leaves 0.
                            campusTemplate.OpenComponent<TelerikComboBox<Shared.Models.SelectOptionModel, int?>>(64);
                            campusTemplate.AddAttribute(65, "Data", _campusList);
                            campusTemplate.AddAttribute(66, "TextField", "Name");
                            campusTemplate.AddAttribute(67, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                            campusTemplate.AddAttribute(68, "ValueField", "Id");
                            campusTemplate.AddAttribute(69, "Id", "campusId");
                            campusTemplate.AddAttribute(70, "Value", _entity.CampusId);
                            campusTemplate.AddAttribute(71, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.CampusId = value));
                            campusTemplate.AddAttribute(72, "ValueExpression", (Expression<Func<int?>>)(() => _entity.CampusId));
                            campusTemplate.CloseComponent();

                            campusTemplate.OpenElement(73, "p");
                            campusTemplate.AddContent(74, _loc["MAKE_SURE_THE_CAMPUS_YOU_SELECTED_HAS_THE_OPEID"].Value);
                            campusTemplate.CloseElement();
                        }));
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(75);
                        items.AddAttribute(76, "ColSpan", 2);
                        items.AddAttribute(77, "Enabled", _entity.Id == 0);
                        items.AddAttribute(78, "Field", "TermId");
                        items.AddAttribute(79, "Template", (RenderFragment)(termTemplate =>
                        {
                            termTemplate.OpenElement(80, "label");
                            termTemplate.AddAttribute(81, "class", "k-label k-form-label");
                            termTemplate.AddAttribute(82, "for", "termId");
                            termTemplate.AddContent(83, _loc["TERMS"].Value);
                            termTemplate.AddMarkupContent(84, "<i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                            termTemplate.CloseElement();

                            termTemplate.OpenComponent<TelerikComboBox<Shared.Models.SelectOptionModel, int>>(85);
                            termTemplate.AddAttribute(86, "Data", _termList);
                            termTemplate.AddAttribute(87, "TextField", "Name");
                            termTemplate.AddAttribute(88, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                            termTemplate.AddAttribute(89, "ValueField", "Id");
                            termTemplate.AddAttribute(90, "Id", "termId");
                            termTemplate.AddAttribute(91, "Value", _entity.TermId);
                            termTemplate.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.TermId = value));
                            termTemplate.AddAttribute(93, "ValueExpression", (Expression<Func<int>>)(() => _entity.TermId));
                            termTemplate.CloseComponent();
                        }));
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(94);
                        items.AddAttribute(95, "ColSpan", 2);
                        items.AddAttribute(96, "Enabled", _entity.Id == 0);
                        items.AddAttribute(97, "Field", "StandardReportFlagEH");
                        items.AddAttribute(98, "Template", (RenderFragment)(standardReportTemplate =>
                        {
                            standardReportTemplate.OpenElement(99, "label");
                            standardReportTemplate.AddAttribute(100, "class", "k-label k-form-label");
                            standardReportTemplate.AddAttribute(101, "for", "STANDARD_REPORT");
                            standardReportTemplate.AddContent(102, _loc["STANDARD_REPORT"].Value);
                            standardReportTemplate.AddMarkupContent(103, "<i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                            standardReportTemplate.CloseElement();

                            // Keyed by Code, so the entity receives "Y" or "N" rather than the
                            // localized display name.
                            standardReportTemplate.OpenComponent<TelerikComboBox<Shared.Models.SelectOptionModel, string>>(104);
                            standardReportTemplate.AddAttribute(105, "Data", _standardReportFlags);
                            standardReportTemplate.AddAttribute(106, "TextField", "Name");
                            standardReportTemplate.AddAttribute(107, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                            standardReportTemplate.AddAttribute(108, "ValueField", "Code");
                            standardReportTemplate.AddAttribute(109, "Id", "STANDARD_REPORT");
                            standardReportTemplate.AddAttribute(110, "Value", _entity.StandardReportFlagEH);
                            standardReportTemplate.AddAttribute(111, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.StandardReportFlagEH = value));
                            standardReportTemplate.AddAttribute(112, "ValueExpression", (Expression<Func<string>>)(() => _entity.StandardReportFlagEH));
                            standardReportTemplate.CloseComponent();
                        }));
                        items.CloseComponent();

                        // Certification date and total record count are read-only and appear only
                        // for an existing report.
                        if (id != 0)
                        {
                            items.OpenComponent<FormItem>(113);
                            items.AddAttribute(114, "ColSpan", 1);
                            items.AddAttribute(115, "Enabled", false);
                            items.AddAttribute(116, "Class", "mr-2");
                            items.AddAttribute(117, "LabelText", _loc["CERTIFICATION_DATE"].Value);
                            items.AddAttribute(118, "Field", "CertificationDateFH");
                            items.CloseComponent();

                            items.OpenComponent<FormItem>(119);
                            items.AddAttribute(120, "ColSpan", 1);
                            items.AddAttribute(121, "Enabled", false);
                            items.AddAttribute(122, "Class", "mr-2");
                            items.AddAttribute(123, "LabelText", _loc["TOTAL_RECORDS"].Value);
                            items.AddAttribute(124, "Field", "TotalRecordCountKT");
                            items.CloseComponent();
                        }
                    }));
                    body.AddAttribute(125, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<TelerikButton>(126);
                        // Save works only in create mode. HandleSubmitProcess also does nothing
                        // but re-render when id is not 0.
                        buttons.AddAttribute(127, "Enabled", !isReadonly && id == 0);
                        buttons.AddAttribute(128, "ThemeColor", "primary");
                        buttons.AddAttribute(129, "ButtonType", ButtonType.Submit);
                        buttons.AddAttribute(130, "ChildContent", (RenderFragment)(saveContent =>
                        {
                            saveContent.AddContent(131, _loc["SAVE"].Value);
                        }));
                        buttons.CloseComponent();

                        buttons.OpenComponent<TelerikButton>(132);
                        buttons.AddAttribute(133, "ThemeColor", "secondary");
                        buttons.AddAttribute(134, "ButtonType", ButtonType.Button);
                        buttons.AddAttribute(135, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
                        buttons.AddAttribute(136, "ChildContent", (RenderFragment)(closeContent =>
                        {
                            closeContent.AddContent(137, _loc["CLOSE"].Value);
                        }));
                        buttons.CloseComponent();

                        if (id != 0)
                        {
                            buttons.OpenComponent<TelerikButton>(138);
                            // Data can be generated only while no file is stored and the grid
                            // shows zero rows. For example, after a generation the grid reports
                            // rows above 0 and this button turns off until those rows are gone.
                            buttons.AddAttribute(139, "Enabled", (_entity.StorageIdentifier == null || _entity.StorageIdentifier.IsEmpty()) && gridTotalRows == 0);
                            buttons.AddAttribute(140, "ThemeColor", "secondary");
                            buttons.AddAttribute(141, "ButtonType", ButtonType.Button);
                            buttons.AddAttribute(142, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGenerateData));
                            buttons.AddAttribute(143, "ChildContent", (RenderFragment)(generateDataContent =>
                            {
                                generateDataContent.AddContent(144, _loc["GENERATE_CLEARINGHHOUSE_DATA"].Value);
                            }));
                            buttons.CloseComponent();

                            buttons.OpenComponent<TelerikButton>(145);
                            // Enabled until a file is stored. After a successful generation,
                            // RefreshData reloads StorageIdentifier, which turns this button off
                            // and shows the download link.
                            buttons.AddAttribute(146, "Enabled", _entity.StorageIdentifier == null || _entity.StorageIdentifier.IsEmpty());
                            buttons.AddAttribute(147, "ThemeColor", "secondary");
                            buttons.AddAttribute(148, "ButtonType", ButtonType.Button);
                            buttons.AddAttribute(149, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGenerateFile));
                            buttons.AddAttribute(150, "ChildContent", (RenderFragment)(generateFileContent =>
                            {
                                generateFileContent.AddContent(151, _loc["GENERATE_FILE"].Value);
                            }));
                            buttons.CloseComponent();

                            if (_entity.StorageIdentifier != null || _entity.StorageIdentifier.IsNotEmpty())
                            {
                                buttons.OpenElement(152, "span");
                                buttons.AddContent(153, _loc["CLICK_HERE_TO_DOWNLOAD"].Value);
                                buttons.AddContent(154, ":   ");
                                buttons.CloseElement();

                                // The download link is labelled with the stored OriginalFileName,
                                // and the trash icon deletes the stored file after a confirmation.
                                buttons.OpenComponent<TelerikButton>(155);
                                buttons.AddAttribute(156, "FillMode", "link");
                                buttons.AddAttribute(157, "ButtonType", ButtonType.Button);
                                buttons.AddAttribute(158, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDownloadFile));
                                buttons.AddAttribute(159, "ChildContent", (RenderFragment)(downloadContent =>
                                {
                                    downloadContent.AddContent(160, _entity.OriginalFileName);
                                }));
                                buttons.CloseComponent();

                                buttons.OpenComponent<TelerikButton>(161);
                                buttons.AddAttribute(162, "FillMode", "link");
                                buttons.AddAttribute(163, "ButtonType", ButtonType.Button);
                                buttons.AddAttribute(164, "Icon", (object)FontIcon.Trash);
                                buttons.AddAttribute(165, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDeleteFile));
                                buttons.CloseComponent();
                            }
                        }
                    }));
                    // Captures the rendered form instance into FormRef.
                    body.AddComponentReferenceCapture(166, value => FormRef = (TelerikForm)value);
                    body.CloseComponent();

                    // Shown once a file is stored, which matches the rule that data cannot be
                    // generated again while a file exists.
                    if (_entity.StorageIdentifier != null)
                    {
                        body.OpenElement(167, "span");
                        body.AddContent(168, _loc["IF_YOU_WISH_TO_DELETE_OR_REGENATE_DATA_DELETE_GENERATED_FILE"].Value);
                        body.CloseElement();
                    }
                    body.CloseElement();

                    // The grid exists only for a saved entity. Its row-count callback is created
                    // with this component as receiver, so each change re-renders the page and
                    // re-checks the Generate Data button.
                    if (_entity.Id != 0)
                    {
                        body.OpenComponent<ClearingHouseReportStudentGrid>(169);
                        body.AddAttribute(170, "Id", _entity.Id);
                        body.AddAttribute(171, "AllowDelete", AllowDelete);
                        body.AddAttribute(172, "gridTotalRows", gridTotalRows);
                        body.AddAttribute(173, "gridTotalRowsChanged", EventCallback.Factory.Create<int>(this, value => gridTotalRows = value));
                        body.AddComponentReferenceCapture(174, value => _gridRef = (ClearingHouseReportStudentGrid)value);
                        body.CloseComponent();
                    }
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The Y/N list and loader flag are set before the first await, so the first render, which
        /// happens when initialization first yields, already has them. The API calls run one after
        /// another, and the loader is hidden only after all of them finish.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoaderVisible = true;
            _standardReportFlags = new List<Shared.Models.SelectOptionModel>()
            {
                new() { Code="Y", Name= _loc["YES"]},
                new() { Code="N", Name= _loc["NO"]}
            };
            // The relative paths below resolve against the base address of this named client.
            HttpClient clientAcademics = _httpClientFactory.CreateClient("AcademicsAPI");

            try
            {
                // Only active campuses and terms are requested, so a saved report whose term is no
                // longer active has no matching option in the combo.
                _campusList = await clientAcademics.GetFromJsonAsync<List<Shared.Models.SelectOptionModel>>("ReferenceTypes/Campuses?activeOnly=true");
                _termList = await clientAcademics.GetFromJsonAsync<List<Shared.Models.SelectOptionModel>>("ReferenceTypes/Terms?activeOnly=true");
                _clearingHouseConfigurationList = await _service.GetConfigurationListAsync();
                // Only configurations flagged IsActive are kept as choices.
                _clearingHouseConfigurationList = _clearingHouseConfigurationList.Where(x => x.IsActive).ToList();
                await RefreshData();

                var preferences = await userProfileService.GetPreferencesAsync();
                institutionId = preferences.DefaultInstitutionId;
                IsLoaderVisible = false;
                StateHasChanged();
            }
            finally
            {
                clientAcademics.Dispose();
            }
        }
        /// <summary>
        /// Does nothing in create mode. Otherwise it reloads the entity and sets AllowDelete to
        /// true when the entity is null or has no stored file.
        /// </summary>
        public async Task RefreshData()
        {
            if (id != 0)
            {
                _entity = await _service.GetByIdAsync(id);
                AllowDelete = _entity?.StorageIdentifier == null;
                StateHasChanged();
            }
        }
        /// <summary>
        /// forceLoad false navigates within the running app without reloading it.
        /// </summary>
        public void HandleClosePage()
        {
            _navigationManager.NavigateTo("/reportingtools/clearinghouse", forceLoad: false);
        }
        /// <summary>
        /// Acts only in create mode. The term's display name is copied into AcademicTermDH; for
        /// example, TermId 12 picks the option whose Id is 12, and no match yields null. After a
        /// successful post, the returned Id is written to both _entity.Id and id before
        /// HandleGenerateData runs, because that call uses _entity.Id and the page must switch to
        /// existing-report mode.
        /// </summary>
        private async Task HandleSubmitProcess()
        {
            IsLoaderVisible = true;
            if (id == 0)
            {
                _entity.AcademicTermDH = _termList.FirstOrDefault(x=>x.Id == _entity.TermId)?.Name;
                var response = await _service.PostAsync(_entity);
                // The loader is hidden as soon as the post returns, before the status is checked,
                // so it does not stay up on failure.
                IsLoaderVisible = false;
                StateHasChanged();
                if (response.IsSuccessStatusCode)
                {
                    var model = await response?.Content.ReadFromJsonAsync<GenericCommandResponse>();
                    _entity.Id = model.Id;
                    id = _entity.Id;
                    // The server message is used as a localization key, with the English text as
                    // fallback key when no message comes back.
                    notifier.ShowSuccess(_loc[model?.Message ?? "Report Created"]);
                    // Data generation runs before navigation, so the route change lands on a
                    // report that already has its data.
                    await HandleGenerateData();
                    _navigationManager.NavigateTo($"/reportingtools/clearinghouse/{model.Id}", forceLoad: false);
                }
                else
                {
                    // On failure the raw response body is shown as the error detail.
                    notifier.ShowError( _loc["REPORT_GENERATION_FAILED"], await response.Content.ReadAsStringAsync());
                }
            }

            // Re-renders in every case, including the edit-mode path where nothing else happened.
            StateHasChanged();
        }
        /// <summary>
        /// Shows the loader before the request so it is visible while the file is built. The body
        /// is read before the status check, so the server's message is available to both the
        /// success and the error notification.
        /// </summary>
        public async Task HandleGenerateFile()
        {
            IsLoaderVisible = true;
            StateHasChanged();
            var response = await _service.GenerateReportFileAsync(_entity.Id);
            IsLoaderVisible = false;
            StateHasChanged();

            var model = await response?.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess( _loc[model?.Message ?? "Clearing Report File Generated"]);
                // Reloading picks up the new StorageIdentifier, which disables both generate
                // buttons and shows the download and delete controls.
                await RefreshData();
            }
            else
            {
                notifier.ShowError( _loc[model?.Message ?? "Failed to generate Clearing House File "]);
            }
        }
        /// <summary>
        /// Deletes the stored file only when the user confirms the dialog, and shows no loader. On
        /// success, reloading clears StorageIdentifier so generation becomes possible again.
        /// </summary>
        public async Task HandleDeleteFile()
        {
            var result = await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"]);
            if (result)
            {
                var response = await _service.DeleteReportFileAsync(_entity.Id);
                var model = await response?.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();
                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc[model?.Message ?? "Clearing Report File Deleted"]);
                    await RefreshData();
                }
                else
                {
                    notifier.ShowError(_loc[model?.Message ?? "Failed to delete Clearing House File "]);
                }
            }
        }
        /// <summary>
        /// The response carries the document in OutputDocument. It is handed, with the stored file
        /// name and a text/plain type, to the JavaScript function saveFileBase64, which must be
        /// defined on the page for the browser to receive the file.
        /// </summary>
        public async Task HandleDownloadFile()
        {
            IsLoaderVisible = true;
            StateHasChanged();
            var response = await _service.DownloadReportFileAsync(_entity.Id);
            IsLoaderVisible = false;
            StateHasChanged();

            if (response.IsSuccessStatusCode)
            {
                var model = await response?.Content.ReadFromJsonAsync<GenericDownloadFileResponseModel>();
                notifier.ShowSuccess(_loc[model?.Message ?? "Clearing Report File Downloaded"]);
                await JsRuntime.InvokeVoidAsync("saveFileBase64", _entity.OriginalFileName, model.OutputDocument, "text/plain");
            }
            else
            {
                notifier.ShowError(_loc["FAILED"]);
            }
        }
        /// <summary>
        /// Called by the Generate Data button and right after a new report is created. On success
        /// the grid reloads its rows and the entity is refreshed, and the grid's row count then
        /// disables this button.
        /// </summary>
        public async Task HandleGenerateData()
        {
            IsLoaderVisible = true;
            StateHasChanged();

            var response = await _service.GenerateReportDataAsync(_entity.Id);
            IsLoaderVisible = false;
            StateHasChanged();

            var model = await response?.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc[model?.Message ?? "Clearing Report Data Generated"]);
                _gridRef.RefreshGrid();
                await RefreshData();
            }
            else
            {
                // Falls back to a fixed English key when the response has no message.
                notifier.ShowError(_loc[model?.Message ?? "Failed to generate Clearing House Report "]);
            }
        }
        /// <summary>
        /// JavaScript's open with "_blank" shows the institution's campus settings in a new tab, so
        /// the unsaved form here stays as it is. The URL uses institutionId from the user's
        /// preferences.
        /// </summary>
        public async Task OpenCampusSettings()
        {
            var url = $"/settings/config/{institutionId}/institution/campuses";

            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }
    }
}
