/*
 * Shows one student's T2202 tax record as editable Telerik forms and sends the edits back to the
 * parent component. The record holds its demographic and tax-calculation data as JSON strings.
 * RefreshData turns them into three bound models: demographics, totals, and the sessions sorted by
 * start year-month. It also reads the cut-off date from the tax process's own JSON.
 * BuildRenderTree lays out forms over those models, a transaction table limited to the cut-off
 * date, one form per session and an Update button. HandleUpdateTaxStudent writes the models back
 * into the record as JSON and passes them to the parent through three callbacks, in a fixed order.
 */
using WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T2202;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.Transaction;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentForm
{
    /// <summary>
    /// The component builds its render tree by hand, so the sequence number on each builder call
    /// must stay a constant tied to its place in the code. Blazor's diffing matches frames between
    /// renders by these numbers, so changing or reordering them can lose input state or rebuild
    /// components.
    /// </summary>
    public class T2202TaxStudentForm : ComponentBase
    {

        /// <summary>
        /// Id of the tax process whose information JSON supplies the cut-off date; RefreshData
        /// looks it up through _service on each load.
        /// </summary>
        [Parameter] public int TaxStudentProcessId { get; set; }
        /// <summary>
        /// Record being edited; an Id of 0 means there is nothing to load yet.
        /// HandleUpdateTaxStudent overwrites both JSON strings on this same instance, so the
        /// parent's object changes before any callback runs.
        /// </summary>
        [Parameter] public TaxStudentModel _entity { get; set; } = new TaxStudentModel();
        /// <summary>
        /// Called first on Update with the new demographic JSON; the next callback gets the
        /// tax-calculation JSON, and EventCallbackUpdateTaxStudent runs last with no argument.
        /// </summary>
        [Parameter] public EventCallback<string> EventCallbackSetStudentDemographic { get; set; }
        [Parameter] public EventCallback<string> EventCallbackSetStudentTaxCalculation { get; set; }
        [Parameter] public EventCallback EventCallbackUpdateTaxStudent { get; set; }
        /// <summary>
        /// Cascaded from an ancestor and used only to report a failed load in RefreshData.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IDocumentationRequestsService<DocumentationRequestModel> _documentRequestsService { get; set; }
        /// <summary>
        /// Supplies the tax process record whose TaxProcessInformationJson holds the cut-off date.
        /// </summary>
        [Inject] private ITaxStudentService _service { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Replaced by a new instance on every successful RefreshData; the forms bind to whichever
        /// instance is current at render time.
        /// </summary>
        public T2202StudentDemographicJsonModel _studentDemographic { get; set; } = new T2202StudentDemographicJsonModel();
        public T2202StudentTaxCalculationJsonModel _studentTaxCalculation { get; set; } = new T2202StudentTaxCalculationJsonModel();
        /// <summary>
        /// Sorted copy of the calculation's sessions; the per-session forms edit these objects, and
        /// HandleUpdateTaxStudent puts this list back into _studentTaxCalculation.
        /// </summary>
        public List<T2202StudentSessionModel> _studentSessions { get; set; } = new List<T2202StudentSessionModel>();

        /// <summary>
        /// Stays at default(DateTime) until RefreshData reads it from the process, and is passed to
        /// the transaction table on each render.
        /// </summary>
        public DateTime CuttOffDate { get; set; }

        /// <summary>
        /// Renders, top to bottom: the demographic form, the totals form, the transaction table,
        /// one form per session, the Update button with its warning text, and a style block.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Student demographic information
            builder.OpenComponent<TelerikForm>(0);
            // Each FormItem's Field string must match a property name on this model exactly,
            // because the form binds fields by name.
            builder.AddComponentParameter(1, "Model", _studentDemographic);
            builder.AddComponentParameter(2, "Columns", 1);
            builder.AddComponentParameter(3, "ColumnSpacing", "20px");
            // Validation uses the data-annotation attributes on the bound model, and the summary
            // lists any errors above the fields.
            builder.AddAttribute(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(5);
                validation.CloseComponent();
                validation.AddMarkupContent(6, "\n            ");
                validation.OpenComponent<TelerikValidationSummary>(7);
                validation.CloseComponent();
            }));
            builder.AddAttribute(8, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(9);
                items.CloseComponent();
                items.AddMarkupContent(10, "\n\n            ");
                items.OpenComponent<FormGroup>(11);
                // Labels are looked up by resource key; a key with no entry shows the key itself.
                items.AddComponentParameter(12, "LabelText", (string)_loc["STUDENTS_DEMOGRAPHIC_INFORMATION"]);
                items.AddComponentParameter(13, "Columns", 2);
                items.AddComponentParameter(14, "ColumnSpacing", "20px");
                items.AddAttribute(15, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(16);
                    group.AddComponentParameter(17, "Field", "GivenName");
                    group.AddComponentParameter(18, "LabelText", (string)_loc["FIRST_NAME"]);
                    group.CloseComponent();
                    group.AddMarkupContent(19, "\n                ");
                    group.OpenComponent<FormItem>(20);
                    group.AddComponentParameter(21, "Field", "FamilyName");
                    group.AddComponentParameter(22, "LabelText", (string)_loc["LAST_NAME"]);
                    group.CloseComponent();
                    group.AddMarkupContent(23, "\n\n                ");
                    group.OpenComponent<FormItem>(24);
                    group.AddComponentParameter(25, "Field", "SocialInsuranceNumber");
                    group.AddComponentParameter(26, "LabelText", (string)_loc["SOCIAL_INSURANCE_NUMBER"]);
                    group.CloseComponent();
                    group.AddMarkupContent(27, "\n                ");
                    group.OpenComponent<FormItem>(28);
                    group.AddComponentParameter(29, "Field", "StudentNumber");
                    group.AddComponentParameter(30, "LabelText", (string)_loc["STUDENT_IDENTIFIER_NUMBER"]);
                    group.CloseComponent();
                    group.AddMarkupContent(31, "\n\n                ");
                    group.OpenComponent<FormItem>(32);
                    group.AddComponentParameter(33, "Field", "AddressLine1Text");
                    group.AddComponentParameter(34, "LabelText", (string)_loc["ADDRESS_LINE"]);
                    group.CloseComponent();
                    group.AddMarkupContent(35, "\n                ");
                    group.OpenComponent<FormItem>(36);
                    group.AddComponentParameter(37, "Field", "AddressLine2Text");
                    group.AddComponentParameter(38, "LabelText", (string)_loc["ADDRESS_LINE2"]);
                    group.CloseComponent();
                    group.AddMarkupContent(39, "\n\n                ");
                    group.OpenComponent<FormItem>(40);
                    group.AddComponentParameter(41, "Field", "CityName");
                    group.AddComponentParameter(42, "LabelText", (string)_loc["CITY_NAME"]);
                    group.CloseComponent();
                    group.AddMarkupContent(43, "\n                ");
                    group.OpenComponent<FormItem>(44);
                    group.AddComponentParameter(45, "Field", "PostalZipCode");
                    group.AddComponentParameter(46, "LabelText", (string)_loc["POSTAL_ZIP_CODE"]);
                    group.CloseComponent();
                    group.AddMarkupContent(47, "\n\n                ");
                    group.OpenComponent<FormItem>(48);
                    group.AddComponentParameter(49, "Field", "StateName");
                    group.AddComponentParameter(50, "LabelText", (string)_loc["STATE_NAME"]);
                    group.CloseComponent();
                    group.AddMarkupContent(51, "\n                ");
                    group.OpenComponent<FormItem>(52);
                    group.AddComponentParameter(53, "Field", "ProvinceStateCode");
                    group.AddComponentParameter(54, "LabelText", (string)_loc["PROVINCE_STATE_CODE"]);
                    group.CloseComponent();
                    group.AddMarkupContent(55, "\n\n                ");
                    group.OpenComponent<FormItem>(56);
                    group.AddComponentParameter(57, "Field", "CountryName");
                    group.AddComponentParameter(58, "LabelText", (string)_loc["COUNTRY_NAME"]);
                    group.CloseComponent();
                    group.AddMarkupContent(59, "\n                ");
                    group.OpenComponent<FormItem>(60);
                    group.AddComponentParameter(61, "Field", "CountryCode");
                    group.AddComponentParameter(62, "LabelText", (string)_loc["COUNTRY_CODE"]);
                    group.CloseComponent();
                    group.AddMarkupContent(63, "\n\n                ");
                    group.OpenComponent<FormItem>(64);
                    group.AddComponentParameter(65, "Field", "ProgramName");
                    group.AddComponentParameter(66, "LabelText", (string)_loc["PROGRAM_NAME"]);
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            // An empty FormButtons fragment stops the form from rendering its own buttons; changes
            // are saved only through the shared Update button further down.
            builder.AddAttribute(67, "FormButtons", (RenderFragment)(buttons => { }));
            builder.CloseComponent();
            builder.AddMarkupContent(68, "\n\n    ");

            // Student tax totals
            builder.OpenComponent<TelerikForm>(69);
            builder.AddComponentParameter(70, "Model", _studentTaxCalculation);
            builder.AddComponentParameter(71, "Columns", 1);
            builder.AddComponentParameter(72, "ColumnSpacing", "20px");
            builder.AddAttribute(73, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(74);
                validation.CloseComponent();
                validation.AddMarkupContent(75, "\n            ");
                validation.OpenComponent<TelerikValidationSummary>(76);
                validation.CloseComponent();
            }));
            builder.AddAttribute(77, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(78);
                items.AddComponentParameter(79, "LabelText", (string)_loc["STUDENTS_TAX_DATA_TOTALS"]);
                items.AddComponentParameter(80, "Columns", 4);
                items.AddComponentParameter(81, "ColumnSpacing", "20px");
                items.AddAttribute(82, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(83);
                    group.AddComponentParameter(84, "Field", "TotalFullTimeStudentMonthCount");
                    group.AddComponentParameter(85, "LabelText", (string)_loc["TOTAL_FULL_MONTHS"]);
                    group.CloseComponent();
                    group.AddMarkupContent(86, "\n                ");
                    group.OpenComponent<FormItem>(87);
                    group.AddComponentParameter(88, "Field", "TotalPartTimeStudentMonthCount");
                    group.AddComponentParameter(89, "LabelText", (string)_loc["TOTAL_PART_TIME_MONTHS"]);
                    group.CloseComponent();
                    group.AddMarkupContent(90, "\n\n                ");
                    group.OpenComponent<FormItem>(91);
                    group.AddComponentParameter(92, "Field", "TotalEligibleTuitionFeeAmount");
                    group.AddComponentParameter(93, "LabelText", (string)_loc["TOTAL_ELIGIBLE_TUITION_FEES"]);
                    group.CloseComponent();
                    group.AddMarkupContent(94, "\n                ");
                    group.OpenComponent<FormItem>(95);
                    // Outstanding balance is display-only here, while the other three totals can
                    // be edited.
                    group.AddComponentParameter(96, "Enabled", false);
                    group.AddComponentParameter(97, "Field", "OutstandingBalanceAmount");
                    group.AddComponentParameter(98, "LabelText", (string)_loc["OUTSTANDING_BALANCE"]);
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(99, "FormButtons", (RenderFragment)(buttons => { }));
            builder.CloseComponent();
            builder.AddMarkupContent(100, "\n\n    ");

            // Student transactions up to the cut-off date
            builder.OpenComponent<TransactionTableItem>(101);
            // Before RefreshData has run, the table receives default(DateTime) as its cut-off
            // date.
            builder.AddComponentParameter(102, "StudentId", _entity.StudentId);
            builder.AddComponentParameter(103, "CutoffDate", CuttOffDate);
            builder.CloseComponent();

            // One form per study session
            for (int i = 0; i < _studentSessions.Count(); i++)
            {
                // The fragments below run later, when the tree is rendered, not during this loop.
                // Capturing i directly would let them all see its final value. For example, with
                // three sessions every label would read "Session 4" instead of 1, 2 and 3.
                int index = i;
                T2202StudentSessionModel session = _studentSessions[index];

                // Each pass through the loop reuses sequence numbers 104 to 157 with no key, so
                // the diff matches session forms by position. Reordering or removing sessions
                // therefore updates the existing forms in place.
                builder.OpenComponent<TelerikForm>(104);
                builder.AddComponentParameter(105, "Model", session);
                builder.AddComponentParameter(106, "Columns", 1);
                builder.AddComponentParameter(107, "ColumnSpacing", "20px");
                builder.AddAttribute(108, "FormValidation", (RenderFragment)(validation =>
                {
                    validation.OpenComponent<DataAnnotationsValidator>(109);
                    validation.CloseComponent();
                    validation.AddMarkupContent(110, "\n                ");
                    validation.OpenComponent<TelerikValidationSummary>(111);
                    validation.CloseComponent();
                }));
                builder.AddAttribute(112, "FormItems", (RenderFragment)(items =>
                {
                    items.OpenComponent<FormGroup>(113);
                    // The label text is built first and then looked up as a resource key; when no
                    // such key exists, the text is shown as is. For the second session this gives
                    // "Session 2 : " followed by its term name and its start and end year-month.
                    items.AddComponentParameter(114, "LabelText", (string)_loc[$"Session {index + 1} : {session.TermName} {session.StartYearMonth} - {session.EndYearMonth}"]);
                    items.AddComponentParameter(115, "Columns", 5);
                    items.AddComponentParameter(116, "ColumnSpacing", "20px");
                    items.AddAttribute(117, "ChildContent", (RenderFragment)(group =>
                    {
                        // Within a session, only full-time months, part-time months and the
                        // eligible tuition fee can be edited; hours, enrollment level,
                        // creditation, tuition and remaining balance are shown disabled.
                        group.OpenComponent<FormItem>(118);
                        group.AddComponentParameter(119, "Field", "FullTimeStudentMonthCount");
                        group.AddComponentParameter(120, "LabelText", (string)_loc["FULL_TIME_MONTHS"]);
                        group.CloseComponent();
                        group.AddMarkupContent(121, "\n                    ");
                        group.OpenComponent<FormItem>(122);
                        group.AddComponentParameter(123, "Field", "PartTimeStudentMonthCount");
                        group.AddComponentParameter(124, "LabelText", (string)_loc["PART_TIME_MONTHS"]);
                        group.CloseComponent();
                        group.AddMarkupContent(125, "\n\n                    ");
                        group.OpenComponent<FormItem>(126);
                        group.AddComponentParameter(127, "Enabled", false);
                        group.AddComponentParameter(128, "Field", "ClassHourPerWeek");
                        group.AddComponentParameter(129, "LabelText", (string)_loc["CLASS_HOURS_PER_WEEK"]);
                        group.CloseComponent();
                        group.AddMarkupContent(130, "\n\n                    ");
                        group.OpenComponent<FormItem>(131);
                        group.AddComponentParameter(132, "Enabled", false);
                        group.AddComponentParameter(133, "Field", "EnrollmentLevel");
                        group.AddComponentParameter(134, "LabelText", (string)_loc["ENROLLMENT_LEVEL"]);
                        group.CloseComponent();
                        group.AddMarkupContent(135, "\n\n                    ");
                        group.OpenComponent<FormItem>(136);
                        group.AddComponentParameter(137, "Hint", (string)_loc["F_FULL_TIME_H_PART_TIME_N_A_NONE"]);
                        group.AddComponentParameter(138, "Enabled", false);
                        group.AddComponentParameter(139, "Field", "RealTermCreditation");
                        group.AddComponentParameter(140, "LabelText", (string)_loc["REAL_TERM_CREDITATION"]);
                        group.CloseComponent();
                        group.AddMarkupContent(141, "\n\n\n                    ");
                        group.OpenComponent<FormItem>(142);
                        group.AddComponentParameter(143, "Enabled", false);
                        group.AddComponentParameter(144, "Field", "TuitionFeeAmount");
                        group.AddComponentParameter(145, "LabelText", (string)_loc["TUITION_FEES"]);
                        group.CloseComponent();
                        group.AddMarkupContent(146, "\n\n                    ");
                        group.OpenComponent<FormItem>(147);
                        // The group has 5 columns, so the two ColSpan 2 items use four columns
                        // between them on their rows.
                        group.AddComponentParameter(148, "ColSpan", 2);
                        group.AddComponentParameter(149, "Enabled", false);
                        group.AddComponentParameter(150, "Field", "RemainderOutstandingBalance");
                        group.AddComponentParameter(151, "LabelText", (string)_loc["REMINDER_OF_OUTSTANDING_BALANCE"]);
                        group.CloseComponent();
                        group.AddMarkupContent(152, "\n\n\n                    ");
                        group.OpenComponent<FormItem>(153);
                        group.AddComponentParameter(154, "ColSpan", 2);
                        group.AddComponentParameter(155, "Field", "EligibleTuitionFeeAmount");
                        group.AddComponentParameter(156, "LabelText", (string)_loc["ELIGIBLE_TUITION_FEES"]);
                        group.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                builder.AddAttribute(157, "FormButtons", (RenderFragment)(buttons => { }));
                builder.CloseComponent();
            }

            builder.OpenComponent<TelerikButton>(158);
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after HandleUpdateTaxStudent completes.
            builder.AddComponentParameter(159, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateTaxStudent));
            builder.AddAttribute(160, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(161, "Update");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(162, "<br>\n    ");
            builder.OpenElement(163, "text");
            // A localized notice that regenerating the data replaces the edited values, followed
            // by a period.
            builder.AddContent(164, (string)_loc["THE_UPDATED_VALUE_S_WILL_BE_THE_ONES_SHOWN_IN_THE_TAX_FORM_IF_YOU_DECIDE_TO_REGENERATE_THE_DATA_YOUR_MODIFICATIONS_WILL_BE_OVERRITEN"]);
            builder.AddContent(165, ".");
            builder.CloseElement();
            builder.AddMarkupContent(166, "\n\n\n");
            // Adds a hover grow effect to chevron-down icons on the page.
            builder.AddMarkupContent(167, "<style>\n    .fas.fa-chevron-down:hover {\n        transform: scale(1.2);\n        transition: transform 0.3s ease;\n    }\n</style>");
        }

        /// <summary>
        /// Runs on every parameter update, including each re-render of the parent that passes
        /// _entity again, not only the first. Each run reloads all models from the record's JSON,
        /// so edits not yet sent with Update are replaced.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // A record with Id 0 leaves the default empty models and an empty session list in
            // place.
            if (_entity.Id != 0)
            {
                await RefreshData();
            }
        }

        /// <summary>
        /// Loads the models from _entity and the cut-off date from the process. Any exception in
        /// these steps shows a single error notice and stops the rest.
        /// </summary>
        public async Task RefreshData()
        {
            try
            {
                // A null JSON string or invalid JSON throws here and goes to the catch. JSON that
                // is just null gives a null model, and the next property access throws, which is
                // also caught.
                _studentDemographic = JsonSerializer.Deserialize<T2202StudentDemographicJsonModel>(_entity.StudentDemographicJson);
                _studentTaxCalculation = JsonSerializer.Deserialize<T2202StudentTaxCalculationJsonModel>(_entity.StudentTaxCalculationJson);

                // Sorts by StartYearMonth with a stable sort, so sessions with equal keys keep
                // their stored order. The stored JSON takes on this order only once Update writes
                // it back.
                _studentSessions = _studentTaxCalculation.StudentSessions.OrderBy(x => x.StartYearMonth).ToList();

                // The process is fetched by TaxStudentProcessId, not by anything on _entity, so
                // the two parameters must refer to the same process.
                var process = await _service.GetProcessesByIdAsync(TaxStudentProcessId);
                var processInformationJson = JsonSerializer.Deserialize<T2202ProcessInformationJsonModel>(process.TaxProcessInformationJson);

                // Drives the CutoffDate passed to TransactionTableItem on the next render.
                CuttOffDate = processInformationJson.CuttOffDate;
            }
            catch
            {
                // Fields set before the failure keep their new values and later ones keep their
                // old values. For example, if the process lookup fails, the forms show the new
                // demographics and sessions, but the transaction table still uses the previous
                // cut-off date.
                notifier.ShowError(_loc["AN_ERROR_OCCURED_WHILE_LOADING_THE_DATA"]);
            }

            // Called after the await and even after a failed load, so the page re-renders with
            // whatever state the load reached.
            StateHasChanged();
        }


        /// <summary>
        /// Saves the edited models into _entity and notifies the parent. The JSON strings are
        /// written before any callback runs, so the parent sees them both on the entity and as
        /// arguments.
        /// </summary>
        public async Task HandleUpdateTaxStudent()
        {
            //Bind data for all sessions
            _studentTaxCalculation.StudentSessions = _studentSessions;


            // Serialized with default JsonSerializer options, matching the default options
            // RefreshData uses to read them back.
            _entity.StudentTaxCalculationJson = JsonSerializer.Serialize(_studentTaxCalculation);
            _entity.StudentDemographicJson = JsonSerializer.Serialize(_studentDemographic);


            //Send data back to Parent component
            await EventCallbackSetStudentDemographic.InvokeAsync(_entity.StudentDemographicJson);
            await EventCallbackSetStudentTaxCalculation.InvokeAsync(_entity.StudentTaxCalculationJson);
            await EventCallbackUpdateTaxStudent.InvokeAsync();
        }
    }
}
