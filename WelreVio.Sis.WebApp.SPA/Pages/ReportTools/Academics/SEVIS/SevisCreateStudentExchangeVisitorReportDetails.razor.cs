/*
 * Renders and drives one report page: a card with a collapsible instruction panel, a form bound to
 * a single SevisI20InitialReportModel and, once the report has a non-zero id, record counts, file
 * actions and two grids of generated student rows. OnInitializedAsync loads the lookup lists and
 * then calls RefreshData, which reloads the report by route id and chains into HandleGenerateData
 * to rebuild the rows. Saving, generating the XML file and deleting it each call the injected
 * service and, on success, go back through RefreshData, so page state is re-read from the server
 * after a change. BuildRenderTree reads the shared state on every render: id, _entity,
 * AllowUpdate, the two row lists with their counts, and IsLoaderVisible.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Upload;
using Telerik.FontIcons;
using ProgramListModel = WelreVio.Sis.WebApp.Shared.Models.Academics.ProgramListModel;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS
{
    using Shared = WelreVio.Sis.WebApp.Shared;
    /// <summary>
    /// Route id 0 means a new, unsaved report; any other value loads that report and shows the
    /// results section below the form.
    /// </summary>
    [Route("/reportingtools/sevis/{id:int}")]
    [Layout(typeof(ReportLayout))]
    public class SevisCreateStudentExchangeVisitorReportDetails : ComponentBase
    {
        /// <summary>
        /// Filled from the int-constrained route segment, so a non-numeric segment never matches
        /// this page. HandleSubmitProcess overwrites it with the new report's id after a create,
        /// and BuildRenderTree, RefreshData, HandleSubmitProcess and HandleGenerateFileXML all
        /// branch on it or send it.
        /// </summary>
        [Parameter]
        public int id { get; set; }
        /// <summary>
        /// Used only by HandleDownloadFile, to call the browser-side saveFileBase64 function.
        /// </summary>
        [Inject] private IJSRuntime JsRuntime { get; set; }
        /// <summary>
        /// Supplies the report type options, read once and synchronously in OnInitializedAsync.
        /// </summary>
        [Inject] IAcademicsConstantLists _lists { get; set; }
        /// <summary>
        /// Source of the choices for the Programs multi-select, loaded once at initialization.
        /// </summary>
        [Inject] IProgramsService _programService  { get; set; }
        /// <summary>
        /// Source of the choices for the Student Groups multi-select, loaded once at
        /// initialization.
        /// </summary>
        [Inject]  IStudentGroupsService _studentGroupService { get; set; }
        /// <summary>
        /// Creates the named AcademicsAPI client that fetches the term list; that client lives only
        /// inside the using block of OnInitializedAsync.
        /// </summary>
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
       
        /// <summary>
        /// Cascaded by type from an ancestor and false when none supplies a bool. When true, every
        /// editor that sets Enabled and the Save button are disabled; the Name field depends on
        /// this flag alone, the other report fields also on AllowUpdate.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Used by HandleClosePage and by HandleSubmitProcess after a create; both navigate
        /// client-side without forcing a full reload.
        /// </summary>
        [Inject] NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Carries the report calls: load, create, update, data generation, XML generation, file
        /// delete and download, plus the configuration list.
        /// </summary>
        [Inject] ISevisService _service { get; set; }
        /// <summary>
        /// Resolves both fixed keys and server messages; where a plain string parameter is needed,
        /// .Value is taken from the LocalizedString.
        /// </summary>
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Cascaded dialog service, used only for the delete confirmation.
        /// </summary>
        [CascadingParameter] private DialogFactory Dialogs { get; set; }
        /// <summary>
        /// One flag drives both loader containers, so while a handler runs, a loader shows over the
        /// form area and, for a saved report, over the results area too.
        /// </summary>
        private bool IsLoaderVisible { get; set; }
        /// <summary>
        /// Starts empty so the combo has data before loading finishes; OnInitializedAsync replaces
        /// it with the fetched terms.
        /// </summary>
        List<SelectOptionModel> _termList = new();
        List<Shared.Models.Academics.StudentGroupListModel> _studentGroupList { get; set; } = new();
        List<Shared.Models.Academics.ProgramListModel> _programList { get; set; } = new(); 
        /// <summary>
        /// Report type choices from the constant lists; the combo writes the chosen option's Id
        /// into _entity.SevisReportType.
        /// </summary>
        List<SelectOptionModel> _sevisOptions { get; set; } = new();
        /// <summary>
        /// After initialization this holds only the configurations whose IsActive is true.
        /// </summary>
        List<SevisConfigurationModel> _configurationList { get; set; } = new();
        /// <summary>
        /// RefreshData replaces the whole instance for a saved report. The lambdas in
        /// BuildRenderTree read this property each time they run rather than holding the old
        /// object, so after a reload they bind to the new instance.
        /// </summary>
        SevisI20InitialReportModel _entity { get; set; } = new SevisI20InitialReportModel() ;
        /// <summary>
        /// Starts true so a new report with id 0 is editable; RefreshData recomputes it from
        /// StorageIdentifier each time a saved report loads.
        /// </summary>
        public bool AllowUpdate { get; set; } = true;
        /// <summary>
        /// Rows whose IsValid is true from the last successful generation; each run replaces the
        /// list instead of appending to it.
        /// </summary>
        List<StudentI20DataModel> dataValid { get; set; } = new();
        /// <summary>
        /// Rows whose IsValid is false; it is kept in step with dataValid because both are split
        /// from the same response.
        /// </summary>
        List<StudentI20DataModel> dataInvalid { get; set; } = new();
        /// <summary>
        /// Set by the reference capture on the TelerikForm each time that form renders; null before
        /// the first render.
        /// </summary>
        TelerikForm FormRef { get; set; }
        /// <summary>
        /// Mirrors dataValid.Count and is assigned straight after that list in HandleGenerateData.
        /// </summary>
        public int dataValidCount { get; set; } = 0;
        /// <summary>
        /// Mirrors dataInvalid.Count, assigned straight after that list in HandleGenerateData.
        /// </summary>
        public int dataInvalidCount { get; set; } = 0;
        /// <summary>
        /// Starts as a plain instance and is replaced by the reference capture when the valid-rows
        /// grid renders.
        /// </summary>
        SevisCreateStudentExchangeVisitorGridData ValidDataGrifRef { get; set; } = new();
        /// <summary>
        /// Starts as a plain instance and is replaced by the reference capture when the
        /// invalid-rows grid renders.
        /// </summary>
        SevisCreateStudentExchangeVisitorGridData InvalidDataGrifRef { get; set; } = new();
        /// <summary>
        /// Starts true, so the instruction panel is open on first display; the chevron button in
        /// the header flips it.
        /// </summary>
        public bool IsExplanationVisible { get; set; } = true ;

        /// <summary>
        /// Builds the page by hand. Sequence numbers must stay fixed literals so that Blazor can
        /// match elements between renders; renumbering or reusing one breaks the diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Everything on the page sits in one TelerikCard whose content fragment holds the
            // header, the instruction panel, the form and, for a saved report, the results
            // section.
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                // Header row with the title, the close button and the chevron that toggles the
                // instruction panel.
                card.OpenComponent<CardHeader>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(4, "span");
                    header.AddAttribute(5, "class", "h5");
                    header.AddContent(6, _loc["SEVIS_CREATE_STUDENT_AND_EXCHANGE_VISITOR_REPORT"].Value);
                    header.CloseElement();

                    header.OpenComponent<TelerikButton>(7);
                    // The header X button and the footer Close button both call HandleClosePage,
                    // so neither saves before leaving.
                    header.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
                    header.AddComponentParameter(9, "Title", _loc["CLOSE"].Value);
                    header.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, _loc["X"].Value)));
                    header.CloseComponent();

                    // A plain HTML button rather than a Telerik one. Its onclick receives an
                    // EventCallback bound to this component, so a click runs the toggle and then
                    // re-renders the page.
                    header.OpenElement(12, "button");
                    header.AddAttribute(13, "class", "btn");
                    header.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangeExplanationVisibility));
                    // The chevron is inserted as raw HTML, not as escaped text, and its class is
                    // fixed whatever the panel state.
                    header.AddMarkupContent(15, "<i style=\"color:black\" class=\"fas fa-chevron-down icon\"></i>");
                    header.CloseElement();
                }));
                card.CloseComponent();

                // Wrapper whose inline style carries both the show/hide state and a scroll setting
                // for the instruction panel.
                card.OpenElement(16, "div");
                // The explanation panel is hidden with CSS rather than left out of the tree, so
                // its content stays rendered and toggling keeps no extra state.
                card.AddAttribute(17, "style", "display: " + (IsExplanationVisible ? "block" : "none") + " ; overflow:scroll");
                card.OpenComponent<CardBody>(18);
                card.AddAttribute(19, "ChildContent", (RenderFragment)(body =>
                {
                    // Green information box. Each line is a localized key, and most have a literal
                    // period appended after the localized text.
                    body.OpenElement(20, "div");
                    body.OpenElement(21, "div");
                    body.AddAttribute(22, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");
                    body.OpenElement(23, "strong");
                    body.AddAttribute(24, "style", "color: #155724;");
                    body.AddContent(25, _loc["INFORMATION"].Value);
                    body.CloseElement();

                    body.OpenElement(26, "div");
                    body.OpenElement(27, "p");
                    body.OpenElement(28, "strong");
                    body.AddContent(29, _loc["THIS_REPORT_WILL_GENERATE_XML_FILES_FOR_STUDENTS_AND_EXCHANGE_VISITORS"].Value);
                    body.AddContent(30, ".");
                    body.CloseElement();
                    body.CloseElement();

                    body.OpenElement(31, "p");
                    body.AddContent(32, _loc["FILL_OUT_THE_FORM_AND_SAVE._THE_DATA_WILL_BE_GENERATED"].Value);
                    body.AddContent(33, ".");
                    body.CloseElement();

                    body.OpenElement(34, "p");
                    body.AddContent(35, _loc["ONLY_VALID_STUDENTS_WILL_BE_EXPORTED_TO_THE_XML_FILE"].Value);
                    body.CloseElement();

                    body.OpenElement(36, "p");
                    body.AddContent(37, _loc["ONCE_ALL_THE_STUDENTS_YOU_WISH_TO_EXPORT_ARE_VALID_CLICK_ON_GENERATE_XML"].Value);
                    body.AddContent(38, ".");
                    body.CloseElement();

                    body.OpenElement(39, "p");
                    body.AddContent(40, _loc["THIS_REPORT_IS_LIMITED_BY_250_STUDENTS_AT_A_TIME_._ADD_FILTERS_TO_STUDENT_SELECTION_TO_HELP_YOU_LIMIT_THE_NUMBER_OF_STUDENTS_SELECTED"].Value);
                    body.AddContent(41, ".");
                    body.CloseElement();

                    body.OpenElement(42, "p");
                    body.AddContent(43, _loc["ONLY_STUDENTS_MARKED_AS_IS_INTERNATIONAL_WILL_BE_SELECTED"].Value);
                    body.AddContent(44, ".");
                    body.CloseElement();
                    body.CloseElement();
                    body.CloseElement();
                    body.CloseElement();

                    // Loader over the form area. Visible is read from IsLoaderVisible at render
                    // time, so handlers call StateHasChanged to show or hide it in the middle of a
                    // method.
                    body.OpenComponent<TelerikLoaderContainer>(45);
                    body.AddComponentParameter(46, "Visible", IsLoaderVisible);
                    body.AddComponentParameter(47, "Text", _loc["LOADING"].Value);
                    body.CloseComponent();

                    // The form edits _entity directly. Each field's ValueExpression points at the
                    // same property, so DataAnnotations validation messages attach to the right
                    // field.
                    body.OpenComponent<TelerikForm>(48);
                    // Passing Model rather than an EditContext lets the form build its own edit
                    // context around the current _entity.
                    body.AddComponentParameter(49, "Model", _entity);
                    // Runs only after the data annotation validation on _entity passes.
                    body.AddComponentParameter(50, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitProcess));
                    // The DataAnnotationsValidator checks the attributes declared on the model
                    // type, and the summary lists every failure above the fields.
                    body.AddAttribute(51, "FormValidation", (RenderFragment)(validation =>
                    {
                        validation.OpenComponent<DataAnnotationsValidator>(52);
                        validation.CloseComponent();
                        validation.OpenComponent<TelerikValidationSummary>(53);
                        validation.CloseComponent();
                    }));
                    // Two groups of items follow: report information first, then the student
                    // selection filters.
                    body.AddAttribute(54, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormGroup>(55);
                        // Two columns with 20px spacing; items fill the columns in the order they
                        // are added.
                        items.AddComponentParameter(56, "Columns", 2);
                        items.AddComponentParameter(57, "LabelText", _loc["REPORT_INFORMATION"].Value);
                        items.AddComponentParameter(58, "ColumnSpacing", "20px");
                        items.AddAttribute(59, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(60);
                            // Unlike the other report fields, Name ignores AllowUpdate. Save is
                            // disabled under the same AllowUpdate condition, so a Name edit made
                            // after a file is stored cannot be submitted.
                            group.AddComponentParameter(61, "Enabled", !isReadonly);
                            group.AddComponentParameter(62, "Class", "mr-2");
                            group.AddComponentParameter(63, "LabelText", _loc["NAME"].Value);
                            group.AddComponentParameter(64, "Field", "Name");
                            group.AddAttribute(65, "Template", (RenderFragment)(item =>
                            {
                                // The template writes its own label element, so the text and
                                // asterisk shown come from here.
                                item.OpenElement(66, "label");
                                item.AddAttribute(67, "class", "k-label k-form-label");
                                item.AddAttribute(68, "for", "name");
                                item.AddContent(69, _loc["NAME"].Value);
                                // The red asterisk is raw markup and only marks the field
                                // visually; enforcement comes from the validator.
                                item.AddMarkupContent(70, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                                item.CloseElement();
                                item.OpenComponent<TelerikTextBox>(71);
                                item.AddComponentParameter(72, "Id", "name");
                                // Value and ValueChanged are the hand-written halves of two-way
                                // binding: the ValueChanged lambda writes straight into _entity,
                                // and because the callback targets this component, the page
                                // re-renders after each change.
                                item.AddComponentParameter(73, "Value", _entity.Name);
                                item.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.Name = value));
                                item.AddComponentParameter(75, "ValueExpression", (Expression<Func<string>>)(() => _entity.Name));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(76);
                            // Report type, configuration, batch and filter fields lock once
                            // AllowUpdate is false, which happens after an XML file has been
                            // stored for this report. The Name field stays editable.
                            group.AddComponentParameter(77, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(78, "Field", "SevisReportType");
                            group.AddAttribute(79, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(80, "label");
                                item.AddAttribute(81, "class", "k-label k-form-label");
                                item.AddAttribute(82, "for", "SevisReportType");
                                item.AddContent(83, _loc["REPORT_TYPE"].Value);
                                item.AddMarkupContent(84, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                                item.CloseElement();
                                // The combo's value type is the USInternationalType enum, so the
                                // chosen option's Id is stored as that type in
                                // _entity.SevisReportType.
                                item.OpenComponent<TelerikComboBox<SelectOptionModel, USInternationalType>>(85);
                                item.AddComponentParameter(86, "Data", _sevisOptions);
                                item.AddComponentParameter(87, "TextField", "Name");
                                item.AddComponentParameter(88, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                                item.AddComponentParameter(89, "ValueField", "Id");
                                item.AddComponentParameter(90, "Id", "SevisReportType");
                                item.AddComponentParameter(91, "Value", _entity.SevisReportType);
                                item.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<USInternationalType>(this, value => _entity.SevisReportType = value));
                                item.AddComponentParameter(93, "ValueExpression", (Expression<Func<USInternationalType>>)(() => _entity.SevisReportType));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(94);
                            group.AddComponentParameter(95, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(96, "Field", "SevisConfigurationId");
                            group.AddAttribute(97, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(98, "label");
                                item.AddAttribute(99, "class", "k-label k-form-label");
                                item.AddAttribute(100, "for", "SevisConfigurationId");
                                item.AddContent(101, _loc["SEVIS_CONFIGURATIONS"].Value);
                                item.AddMarkupContent(102, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                                item.CloseElement();
                                // Lists only active configurations. The value type is a
                                // non-nullable int, so a new report holds 0 here until a
                                // configuration is picked.
                                item.OpenComponent<TelerikComboBox<SevisConfigurationModel, int>>(103);
                                item.AddComponentParameter(104, "Data", _configurationList);
                                item.AddComponentParameter(105, "TextField", "Name");
                                item.AddComponentParameter(106, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                                item.AddComponentParameter(107, "ValueField", "Id");
                                item.AddComponentParameter(108, "Id", "SevisConfigurationId");
                                item.AddComponentParameter(109, "Value", _entity.SevisConfigurationId);
                                item.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.SevisConfigurationId = value));
                                item.AddComponentParameter(111, "ValueExpression", (Expression<Func<int>>)(() => _entity.SevisConfigurationId));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();

                            // Batch id is the only report field in this group whose label has no
                            // required asterisk.
                            group.OpenComponent<FormItem>(112);
                            group.AddComponentParameter(113, "Enabled", !isReadonly && AllowUpdate);
                            group.AddComponentParameter(114, "Class", "mr-2");
                            group.AddComponentParameter(115, "LabelText", _loc["BATCH_ID"].Value);
                            group.AddComponentParameter(116, "Field", "BatchId");
                            group.AddAttribute(117, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(118, "label");
                                item.AddAttribute(119, "class", "k-label k-form-label");
                                item.AddAttribute(120, "for", "BatchId");
                                item.AddContent(121, _loc["BATCH_ID"].Value);
                                item.CloseElement();
                                // Masked input; the mask string fixes how many characters can be
                                // entered.
                                item.OpenComponent<TelerikMaskedTextBox>(122);
                                item.AddComponentParameter(123, "Enabled", AllowUpdate && !isReadonly);
                                item.AddComponentParameter(124, "Id", "BatchId");
                                item.AddComponentParameter(125, "Mask", "a.a.a.a.a.a.a.a.a.a.a.a.a.a");
                                item.AddComponentParameter(126, "Value", _entity.BatchId);
                                item.AddComponentParameter(127, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.BatchId = value));
                                item.AddComponentParameter(128, "ValueExpression", (Expression<Func<string>>)(() => _entity.BatchId));
                                item.CloseComponent();
                                item.OpenElement(129, "p");
                                // The help text here states that an empty batch id gets a
                                // generated value, so an empty value must stay allowed.
                                item.AddContent(130, _loc["IF_YOU_CHOOSE_NOT_TO_SELECT_A_BATCH_ID_THE_SYSTEM_WILL_GENERATE_ONE_FOR_YOU"].Value);
                                item.CloseElement();
                            }));
                            group.CloseComponent();

                            // Id of the user submitting the batch; it is marked as required and
                            // uses a shorter mask than the batch id.
                            group.OpenComponent<FormItem>(131);
                            group.AddComponentParameter(132, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(133, "Field", "SevisUserIdSubmittingBatch");
                            group.AddComponentParameter(134, "LabelText", _loc["SEVIS_ID_OF_USER_SUBMITTING_BATCH"].Value);
                            group.AddAttribute(135, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(136, "label");
                                item.AddAttribute(137, "class", "k-label k-form-label");
                                item.AddAttribute(138, "for", "SevisUserIdSubmittingBatch");
                                item.AddContent(139, _loc["SEVIS_ID_OF_USER_SUBMITTING_BATCH"].Value);
                                item.AddMarkupContent(140, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                                item.CloseElement();
                                item.OpenComponent<TelerikMaskedTextBox>(141);
                                item.AddComponentParameter(142, "Enabled", AllowUpdate && !isReadonly);
                                item.AddComponentParameter(143, "Id", "SevisUserIdSubmittingBatch");
                                item.AddComponentParameter(144, "Mask", "a.a.a.a.a.a.a.a.a.a");
                                item.AddComponentParameter(145, "Value", _entity.SevisUserIdSubmittingBatch);
                                item.AddComponentParameter(146, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.SevisUserIdSubmittingBatch = value));
                                item.AddComponentParameter(147, "ValueExpression", (Expression<Func<string>>)(() => _entity.SevisUserIdSubmittingBatch));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();

                            // Second user id field, stored on its own entity property and locked
                            // by the same rule as the field before it.
                            group.OpenComponent<FormItem>(148);
                            group.AddComponentParameter(149, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(150, "Field", "SevisUserIdForEachStudentRecord");
                            group.AddComponentParameter(151, "LabelText", _loc["SEVIS_ID_OF_USER_IN_STUDENT_RECORD"].Value);
                            group.AddAttribute(152, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(153, "label");
                                item.AddAttribute(154, "class", "k-label k-form-label");
                                item.AddAttribute(155, "for", "SevisUserIdForEachStudentRecord");
                                item.AddContent(156, _loc["SEVIS_ID_OF_USER_IN_STUDENT_RECORD"].Value);
                                item.AddMarkupContent(157, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                                item.CloseElement();
                                item.OpenComponent<TelerikMaskedTextBox>(158);
                                item.AddComponentParameter(159, "Enabled", AllowUpdate && !isReadonly);
                                item.AddComponentParameter(160, "Id", "SevisUserIdForEachStudentRecord");
                                item.AddComponentParameter(161, "Mask", "a.a.a.a.a.a.a.a.a.a");
                                item.AddComponentParameter(162, "Value", _entity.SevisUserIdForEachStudentRecord);
                                item.AddComponentParameter(163, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.SevisUserIdForEachStudentRecord = value));
                                item.AddComponentParameter(164, "ValueExpression", (Expression<Func<string>>)(() => _entity.SevisUserIdForEachStudentRecord));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();

                            // With no Template, the form generates this editor from the PrintForm
                            // property's type. No Enabled value is set, so this item is not tied
                            // to AllowUpdate or isReadonly.
                            group.OpenComponent<FormItem>(165);
                            group.AddComponentParameter(166, "Field", "PrintForm");
                            group.AddComponentParameter(167, "LabelText", _loc["PRINT_FORM"].Value);
                            group.CloseComponent();
                        }));
                        items.CloseComponent();

                        // Second group, labelled as the student selection criteria; each of its
                        // fields is locked by the AllowUpdate and isReadonly rule.
                        items.OpenComponent<FormGroup>(168);
                        items.AddComponentParameter(169, "Columns", 2);
                        items.AddComponentParameter(170, "LabelText", _loc["STUDENT_SELECTION_CRITERIAS"].Value);
                        items.AddComponentParameter(171, "ColumnSpacing", "20px");
                        items.AddAttribute(172, "ChildContent", (RenderFragment)(group =>
                        {
                            // The date range items have no Template, so their editors are
                            // generated from the property types.
                            group.OpenComponent<FormItem>(173);
                            group.AddComponentParameter(174, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(175, "Field", "MinimumStartDate");
                            group.AddComponentParameter(176, "LabelText", _loc["MINIMUM_STUDENT_START_DATE"].Value);
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(177);
                            group.AddComponentParameter(178, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(179, "Field", "MaximumStartDate");
                            group.AddComponentParameter(180, "LabelText", _loc["MAXIMUM_STUDENT_START_DATE"].Value);
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(181);
                            group.AddComponentParameter(182, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(183, "Field", "StartTermId");
                            group.AddAttribute(184, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(185, "label");
                                item.AddAttribute(186, "class", "k-label k-form-label");
                                // The label's for value is termId, which matches the combo's Id
                                // rather than the StartTermId field name.
                                item.AddAttribute(187, "for", "termId");
                                item.AddContent(188, _loc["START_TERM"].Value);
                                item.CloseElement();
                                // The value type int? lets the start term stay empty, unlike the
                                // configuration combo with its int.
                                item.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(189);
                                item.AddComponentParameter(190, "Data", _termList);
                                item.AddComponentParameter(191, "TextField", "Name");
                                item.AddComponentParameter(192, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                                item.AddComponentParameter(193, "ValueField", "Id");
                                item.AddComponentParameter(194, "Id", "termId");
                                item.AddComponentParameter(195, "Value", _entity.StartTermId);
                                item.AddComponentParameter(196, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.StartTermId = value));
                                item.AddComponentParameter(197, "ValueExpression", (Expression<Func<int?>>)(() => _entity.StartTermId));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(198);
                            group.AddComponentParameter(199, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(200, "Field", "ProgramIdList");
                            group.AddAttribute(201, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(202, "label");
                                item.AddAttribute(203, "class", "k-label k-form-label");
                                item.AddAttribute(204, "for", "ProgramIdList");
                                item.AddContent(205, _loc["PROGRAMS"].Value);
                                item.CloseElement();
                                // Multi-select over programs. AutoClose false keeps the popup
                                // open, so several programs can be picked in one go.
                                item.OpenComponent<TelerikMultiSelect<ProgramListModel, int>>(206);
                                item.AddComponentParameter(207, "Data", _programList);
                                item.AddComponentParameter(208, "TextField", "Name");
                                item.AddComponentParameter(209, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                                item.AddComponentParameter(210, "ValueField", "Id");
                                item.AddComponentParameter(211, "AutoClose", false);
                                item.AddComponentParameter(212, "Id", "ProgramIdList");
                                item.AddComponentParameter(213, "Value", _entity.ProgramIdList);
                                // ValueChanged assigns the list it receives to the property as a
                                // whole.
                                item.AddComponentParameter(214, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => _entity.ProgramIdList = value));
                                item.AddComponentParameter(215, "ValueExpression", (Expression<Func<List<int>>>)(() => _entity.ProgramIdList));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(216);
                            group.AddComponentParameter(217, "Enabled", AllowUpdate && !isReadonly);
                            group.AddComponentParameter(218, "Field", "StudentGroupIdList");
                            group.AddAttribute(219, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(220, "label");
                                item.AddAttribute(221, "class", "k-label k-form-label");
                                item.AddAttribute(222, "for", "StudentGroupIdList");
                                item.AddContent(223, _loc["STUDENT_GROUPS"].Value);
                                item.CloseElement();
                                // Same pattern for student groups, with the model type reached
                                // through the Shared alias.
                                item.OpenComponent<TelerikMultiSelect<Shared.Models.Academics.StudentGroupListModel, int>>(224);
                                item.AddComponentParameter(225, "Data", _studentGroupList);
                                item.AddComponentParameter(226, "TextField", "Name");
                                item.AddComponentParameter(227, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
                                item.AddComponentParameter(228, "ValueField", "Id");
                                item.AddComponentParameter(229, "AutoClose", false);
                                item.AddComponentParameter(230, "Id", "StudentGroupIdList");
                                item.AddComponentParameter(231, "Value", _entity.StudentGroupIdList);
                                item.AddComponentParameter(232, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => _entity.StudentGroupIdList = value));
                                item.AddComponentParameter(233, "ValueExpression", (Expression<Func<List<int>>>)(() => _entity.StudentGroupIdList));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(234, "FormButtons", (RenderFragment)(buttons =>
                    {
                        // A Submit-type button: clicking runs validation, and only a form that
                        // passes reaches HandleSubmitProcess.
                        buttons.OpenComponent<TelerikButton>(235);
                        buttons.AddComponentParameter(236, "Enabled", AllowUpdate && !isReadonly);
                        buttons.AddComponentParameter(237, "ThemeColor", "primary");
                        buttons.AddComponentParameter(238, "ButtonType", ButtonType.Submit);
                        buttons.AddAttribute(239, "ChildContent", (RenderFragment)(content => content.AddContent(240, _loc["SAVE"].Value)));
                        buttons.CloseComponent();

                        // Close does not submit; like the header X, it navigates away.
                        buttons.OpenComponent<TelerikButton>(241);
                        buttons.AddComponentParameter(242, "ThemeColor", "secondary");
                        buttons.AddComponentParameter(243, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
                        buttons.AddAttribute(244, "ChildContent", (RenderFragment)(content => content.AddContent(245, _loc["CLOSE"].Value)));
                        buttons.CloseComponent();
                    }));
                    // The capture runs after each render of the form and stores the current
                    // component instance.
                    body.AddComponentReferenceCapture(246, reference => FormRef = (TelerikForm)reference);
                    body.CloseComponent();
                }));
                card.CloseComponent();
                card.CloseElement();

                // The counts, the action buttons and the grids only make sense for a saved report,
                // because the data is generated from the stored report id.
                if (id != 0)
                {
                    // Results section: a summary box with counts and file actions, a second
                    // loader, and the two grids.
                    card.OpenElement(247, "div");
                    card.OpenElement(248, "div");
                    card.AddAttribute(249, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:15px; margin-top:15px;");
                    card.OpenElement(250, "p");
                    card.OpenElement(251, "strong");
                    card.AddContent(252, _loc["TOTAL_RECORDS"].Value);
                    card.AddContent(253, " : ");
                    // Total is derived from the two lists. For example, 180 valid and 12 invalid
                    // show 192.
                    card.AddContent(254, dataValidCount + dataInvalidCount);
                    card.CloseElement();
                    card.CloseElement();

                    card.OpenElement(255, "p");
                    card.AddContent(256, _loc["NUMBER_OF_VALID_STUDENTS"].Value);
                    card.AddContent(257, " : ");
                    // Count from the last successful generation; it is 0 until HandleGenerateData
                    // succeeds.
                    card.AddContent(258, dataValidCount);
                    card.CloseElement();

                    card.OpenElement(259, "p");
                    card.AddContent(260, _loc["NUMBER_OF_INVALID_STUDENTS"].Value);
                    card.AddContent(261, " : ");
                    card.AddContent(262, dataInvalidCount);
                    card.CloseElement();

                    // Refresh Data calls HandleGenerateData directly, so it rebuilds the rows for
                    // _entity.Id without re-reading the report itself.
                    card.OpenComponent<TelerikButton>(263);
                    // Refresh and Generate XML are enabled only while no file is stored. After a
                    // file exists, it must be deleted before the data can be rebuilt or a new file
                    // created.
                    card.AddComponentParameter(264, "Enabled", string.IsNullOrEmpty(_entity.StorageIdentifier));
                    card.AddComponentParameter(265, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGenerateData));
                    card.AddAttribute(266, "ChildContent", (RenderFragment)(content => content.AddContent(267, _loc["REFRESH_DATA"].Value)));
                    card.CloseComponent();

                    // Generate XML calls HandleGenerateFileXML, which sends the route id. As a
                    // Button type it never triggers a form submit.
                    card.OpenComponent<TelerikButton>(268);
                    card.AddComponentParameter(269, "Enabled", string.IsNullOrEmpty(_entity.StorageIdentifier));
                    card.AddComponentParameter(270, "Class", "ml-2");
                    card.AddComponentParameter(271, "ThemeColor", "secondary");
                    card.AddComponentParameter(272, "ButtonType", ButtonType.Button);
                    card.AddComponentParameter(273, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGenerateFileXML));
                    card.AddAttribute(274, "ChildContent", (RenderFragment)(content => content.AddContent(275, _loc["GENERATE_XML"].Value)));
                    card.CloseComponent();

                    // The download link and the delete icon appear only while a stored file
                    // exists, which is the opposite condition from the two buttons above.
                    if (!string.IsNullOrEmpty(_entity.StorageIdentifier))
                    {
                        // Prompt text placed before the download link.
                        card.OpenElement(276, "span");
                        card.AddContent(277, _loc["CLICK_HERE_TO_DOWNLOAD"].Value);
                        card.AddContent(278, ":   ");
                        card.CloseElement();

                        // Link-styled button whose click runs HandleDownloadFile.
                        card.OpenComponent<TelerikButton>(279);
                        card.AddComponentParameter(280, "FillMode", "link");
                        card.AddComponentParameter(281, "ButtonType", ButtonType.Button);
                        card.AddComponentParameter(282, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDownloadFile));
                        // The link text is the stored file name, and that same name is reused when
                        // the file is saved in the browser.
                        card.AddAttribute(283, "ChildContent", (RenderFragment)(content => content.AddContent(284, _entity.OriginalFileName)));
                        card.CloseComponent();

                        // Trash icon with no text; HandleDeleteFile asks for confirmation before
                        // any delete request.
                        card.OpenComponent<TelerikButton>(285);
                        card.AddComponentParameter(286, "FillMode", "link");
                        card.AddComponentParameter(287, "ButtonType", ButtonType.Button);
                        card.AddComponentParameter(288, "Icon", FontIcon.Trash);
                        card.AddComponentParameter(289, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDeleteFile));
                        card.CloseComponent();
                    }
                    card.CloseElement();
                    card.CloseElement();

                    // Second loader, bound to the same flag as the form's loader, so both appear
                    // together.
                    card.OpenComponent<TelerikLoaderContainer>(290);
                    card.AddComponentParameter(291, "Visible", IsLoaderVisible);
                    card.AddComponentParameter(292, "Text", _loc["LOADING"].Value);
                    card.CloseComponent();

                    // Two tabs split the generated rows into valid and invalid ones.
                    card.OpenComponent<TelerikTabStrip>(293);
                    card.AddAttribute(294, "ChildContent", (RenderFragment)(tabs =>
                    {
                        tabs.OpenComponent<TabStripTab>(295);
                        tabs.AddComponentParameter(296, "Title", _loc["VALID_STUDENTS"].Value);
                        tabs.AddAttribute(297, "ChildContent", (RenderFragment)(tab =>
                        {
                            // The same grid component serves both tabs; only the list passed in
                            // differs. The captured references are replaced on every render.
                            tab.OpenComponent<SevisCreateStudentExchangeVisitorGridData>(298);
                            // The grid receives the list instance itself. HandleGenerateData
                            // assigns new lists rather than changing these, so the grid gets a new
                            // parameter value after each generation.
                            tab.AddComponentParameter(299, "_data", dataValid);
                            tab.AddComponentReferenceCapture(300, reference => ValidDataGrifRef = (SevisCreateStudentExchangeVisitorGridData)reference);
                            tab.CloseComponent();
                        }));
                        tabs.CloseComponent();

                        // Invalid rows tab, built the same way as the valid one.
                        tabs.OpenComponent<TabStripTab>(301);
                        tabs.AddComponentParameter(302, "Title", _loc["INVALID_STUDENTS"].Value);
                        tabs.AddAttribute(303, "ChildContent", (RenderFragment)(tab =>
                        {
                            tab.OpenComponent<SevisCreateStudentExchangeVisitorGridData>(304);
                            tab.AddComponentParameter(305, "_data", dataInvalid);
                            tab.AddComponentReferenceCapture(306, reference => InvalidDataGrifRef = (SevisCreateStudentExchangeVisitorGridData)reference);
                            tab.CloseComponent();
                        }));
                        tabs.CloseComponent();
                    }));
                    card.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
        
        /// <summary>
        /// Loads the lookup lists before the report, so the combo boxes can resolve the saved ids
        /// when the entity arrives.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The loader stays up for the whole initial load, including the data generation
            // reached through RefreshData.
            IsLoaderVisible = true;
            // The named client is disposed when this block ends. Only the term list uses it; the
            // other lists come from injected services.
            using (var clientAcademics = _httpClientFactory.CreateClient("AcademicsAPI"))
            {
            // The query asks for active terms only, and the result replaces the empty starting
            // list.
            _termList = await clientAcademics.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Terms?activeOnly=true");
            // The loads run one after another; each waits for the previous await to finish before
            // it starts.
            _studentGroupList = await _studentGroupService.GetListAsync(true);
            _programList = await _programService.GetListAsync(true);
            // The full configuration list is fetched first and filtered on the next line.
            _configurationList = await _service.GetConfigurationListAsync();
            // Only active configurations are offered. A report saved with a configuration that has
            // since become inactive will show no matching entry.
            _configurationList = _configurationList.Where(x => x.IsActive).ToList();
            _sevisOptions = _lists.GetUSInternationStudentTypes();
            // For an existing report this also regenerates the student data, so opening the page
            // always triggers a server-side data build.
            await RefreshData();
            // For a saved report, HandleGenerateData inside RefreshData has already set this flag
            // to false, so this line only changes anything when id is 0.
            IsLoaderVisible = false;
            StateHasChanged();
        }
        }
        /// <summary>
        /// Reloads the report and then rebuilds its student data. When id is 0 it does nothing, so
        /// a new form keeps what the user typed.
        /// </summary>
        public async Task RefreshData()
        {
            if (id != 0)
            {
                // The loaded report replaces _entity, which discards any form edits not yet saved.
                _entity = await _service.GetSevisI20InitialReportByIdAsync(id);
                // A report counts as editable only while it has no stored file. With a null
                // entity, AllowUpdate becomes false.
                AllowUpdate = _entity?.StorageIdentifier == null;
                // The data is rebuilt from the freshly loaded entity's Id, so _entity must be
                // assigned first.
                await HandleGenerateData();
                StateHasChanged();
            }
        }

        /// <summary>
        /// Leaves for the report list route. Nothing is saved, so edits not yet submitted are lost.
        /// </summary>
        public void HandleClosePage()
        {
            // replace false keeps this page in the browser history, so Back returns here.
            _navigationManager.NavigateTo("/reportingtools/sevis", forceLoad: false, replace: false);
        }
        /// <summary>
        /// Creates the report when id is 0 and updates it otherwise. After success, the page
        /// reloads from the server.
        /// </summary>
        private async Task HandleSubmitProcess()
        {
            // The loader covers only the create or update request.
            IsLoaderVisible = true;
            HttpResponseMessage responseMessage;
           
            // An id of 0 means the report has never been saved, so it is posted as new; any other
            // id updates that report using the route id.
            if (id == 0)
            {
                responseMessage = await _service.PostSevisI20InitialReportAsync(_entity);
            }
            else
            {
                responseMessage = await _service.PutSevisI20InitialReportAsync(id, _entity);
            }
                
            // The loader is hidden before the body is read, so a slow body read shows no loader.
            IsLoaderVisible = false;
            StateHasChanged();
            
            // The body is read before the status code is checked, because both the success and
            // failure paths show the server's message.
            var notificationResult = await responseMessage.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();
            // The status code alone picks the branch; the message only changes what is shown.
            if (responseMessage.IsSuccessStatusCode)
            {
                // The server message is used as a localization key. When no resource matches,
                // IStringLocalizer returns the key text itself, so a plain message still shows.
                notifier.ShowSuccess(_loc[notificationResult?.Message ?? "REPORT_SAVED"]);
                // Only a create needs the id handling and the URL change; an update just reloads.
                if (id == 0)
                {
                    // id and _entity.Id are both set before RefreshData, because RefreshData reads
                    // id and data generation reads _entity.Id.
                    id = notificationResult.Id;
                    _entity.Id = id;
                    await RefreshData();
                    // Navigation moves the URL to the new report's route without a full reload.
                    // The component already holds the loaded data by this point.
                    _navigationManager.NavigateTo($"/reportingtools/sevis/{notificationResult.Id}", forceLoad: false, replace: false);
                }
                else
                {
                    await RefreshData();
                }
            }
            else
            {
                // On failure nothing is reloaded, so the form keeps the values the user entered.
                notifier.ShowError(_loc[notificationResult?.Message ?? "REPORT_NOT_SAVED"]);
            }
           
            StateHasChanged();
        }
        /// <summary>
        /// Asks the server to build the student rows for this report and splits them by IsValid
        /// into the two grids.
        /// </summary>
        public async Task HandleGenerateData()
        {
            IsLoaderVisible = true;
            // The explicit render shows the loader before the await, since the handler would
            // otherwise render only after it completes.
            StateHasChanged();
            // Uses _entity.Id, so it must run after the entity has been loaded or its Id has been
            // set.
            var responseMessage = await _service.GenerateSevisI20InitialDataAsync(_entity.Id);
            // Hidden as soon as the request returns, before the body is read.
            IsLoaderVisible = false;
            StateHasChanged();
            var result = await responseMessage.Content.ReadFromJsonOrDefaultAsync<GenerateSevisI20InitialDataCommandResponse>();
            // The body is read before this check, so both branches can show the server message and
            // fall back to a fixed key when it is null.
            if (responseMessage.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc[result?.Message ?? "DATA_GENERATED"]);
                // The counts are taken from the split lists so that the summary matches the grid
                // contents. Each row lands in exactly one list.
                dataValid = result.Data.Where(x => x.IsValid).ToList();
                dataValidCount = dataValid.Count;
                // For example, 200 rows with 190 valid leave 10 here, so dataInvalidCount becomes
                // 10.
                dataInvalid = result.Data.Where(x => !x.IsValid).ToList();
                dataInvalidCount = dataInvalid.Count;
                StateHasChanged();
            }
            else
            {
                // On failure the previous rows and counts stay as they were, because only the
                // success branch assigns them.
                notifier.ShowError(_loc[result?.Message ?? "FAILED_TO_GENERATE_DATA"]);
            }
        }
        /// <summary>
        /// Asks the server to write the XML file from the current data. The instructions shown say
        /// only valid students are exported.
        /// </summary>
        public async Task HandleGenerateFileXML()
        {
            IsLoaderVisible = true;
            StateHasChanged();
            // Sends the route id, whereas delete and download send _entity.Id.
            var responseMessage = await _service.GenerateSevisI20InitialXMLFileAsync(id);
            IsLoaderVisible = false;
            StateHasChanged();
            var result = await responseMessage.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();
            if (responseMessage.IsSuccessStatusCode)
            {
                // The server message is tried first as a localization key, with a fixed key as the
                // fallback.
                notifier.ShowSuccess(_loc[result?.Message ?? "FILE_GENERATED"]);
                // The reload picks up the new StorageIdentifier and file name, which locks the
                // form and shows the download link.
                await RefreshData();
            }
            else
            {
                // No reload on failure, so the buttons and the lock state stay as they were.
                notifier.ShowError(_loc[result?.Message ?? "FAILED_TO_GENERATE_FILE"]);
            }
        }
        /// <summary>
        /// Deletes the stored XML file only after the user confirms. Cancelling makes no request.
        /// </summary>
        public async Task HandleDeleteFile()
        {
            // The handler waits for the user's answer before doing anything else, and it never
            // shows the loader.
            var result = await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"]);

            if (result)
            {
                // Deletes the file for the loaded report's Id.
                var response = await _service.DeleteSevisI20InitialReportXMLFileAsync(_entity.Id);
                var notificationResult = await response.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();
                if (response.IsSuccessStatusCode)
                {
                    // Fixed message keys are used here instead of the server message.
                    notifier.ShowSuccess(_loc["FILE_DELETED"]);
                    // After the file is deleted, the reload clears StorageIdentifier, which
                    // unlocks the form and re-enables Refresh and Generate XML.
                    await RefreshData();
                }
                else
                {
                    // No reload on failure, so the download link and the trash icon stay visible.
                    notifier.ShowError(_loc["FAILED_TO_DELETE_FILE"]);
                }

            }
        }

        /// <summary>
        /// Fetches the stored file as base64 in a JSON body and hands it to the browser to save.
        /// </summary>
        public async Task HandleDownloadFile()
        {
            IsLoaderVisible = true;
            StateHasChanged();
            // Requests the stored file for the loaded report's Id.
            var responseMessage = await _service.DownloadSevisI20InitialXMLFileAsync(_entity.Id);
            IsLoaderVisible = false;
            StateHasChanged();
            var result = await responseMessage.Content.ReadFromJsonOrDefaultAsync<GenericDownloadFileResponseModel>();
            if (responseMessage.IsSuccessStatusCode)
            {
                // Success is announced before the browser save starts.
                notifier.ShowSuccess(_loc[result?.Message ?? "FILE_DOWNLOADED"]);
                // The JS function receives the file name, the base64 content and the MIME type in
                // that order; the content is passed without being decoded here.
                await JsRuntime.InvokeVoidAsync("saveFileBase64", _entity.OriginalFileName, result.OutputDocument, "application/xml");
            }
            else
            {
                // Fixed key only, unlike the success branch, which tries the server message first.
                notifier.ShowError(_loc["FAILED_TO_DOWNLOAD_FILE"]);
            }
        }

        /// <summary>
        /// Handlers raised from this component re-render automatically, so the explicit call only
        /// forces it sooner.
        /// </summary>
        public void HandleChangeExplanationVisibility()
        {
            // Flips the flag read by the panel's inline display style.
            IsExplanationVisible = !IsExplanationVisible;
            StateHasChanged();
        }
    }
}
