/*
 * Builds, without Razor markup, a page that gathers report criteria, posts them to the
 * "AcademicsAPI" HTTP client's Students/IPEDSData endpoint and shows the returned student rows in
 * a grid whose columns depend on the chosen collection and report type. Most form widgets write
 * into plain page fields, and HandlePreviewButtonClick copies those fields into IPEDSHeaderModel
 * just before posting, so the request reflects the form only at the moment Continue is clicked.
 * The collection and report type are the exception: they bind straight to IPEDSHeaderModel, and
 * BuildRenderTree reads them back to pick which detail section to draw. A fixed-width text export
 * is built from CipGridData and can be copied or saved through JavaScript interop.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Ipeds
{
    /// <summary>
    /// The page is routed at /reportingtools/ipeds and is rendered inside ReportLayout rather than
    /// the default layout.
    /// </summary>
    [Layout(typeof(WelreVio.Sis.WebApp.SPA.Pages.ReportTools.ReportLayout))]
    [Route("/reportingtools/ipeds")]

    public class IPEDSReporting : ComponentBase
    {
        /// <summary>
        /// Supplied by an ancestor component. It reports request failures from
        /// HandlePreviewButtonClick and the copy confirmation from CopyToClipboard.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        [Inject] private IStatusesService _statusService { get; set; }


        [Inject] private System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private IUserProfileService userProfileService { get; set; }
        [Inject] private IInstitutionsService institutionService { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Serves both as the TelerikForm model and as the JSON body of the IPEDSData request.
        /// BuildRenderTree also reads its CollectionTYpe and ReportType to decide which detail grid
        /// to show.
        /// </summary>
        public IPEDSHeader IPEDSHeaderModel { get; set; } = new IPEDSHeader();


        /// <summary>
        /// Request payload for the data call. PostAsJsonAsync serializes it with the
        /// System.Net.Http.Json web defaults, so the property names, spelled as they stand, become
        /// camel-cased JSON member names.
        /// </summary>
        public record IPEDSHeader
        {
            public int InstitutionId { get; set; }
            public int YearId { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            /// <summary>
            /// Copied from _selectedStatuses without change, so it is null when the user never
            /// touched the status picker.
            /// </summary>
            public List<int> StudentStatuses { get; set; } 
            /// <summary>
            /// Holds a code from _CollectionType such as "FALL" or "WINTER". It is written only
            /// through UpdateReportSelection, which also resets ReportType.
            /// </summary>
            public string CollectionTYpe { get; set; }
            public string ReportType { get; set; }

        }
        /// <summary>
        /// Groups award figures for one award level into gender, race and age breakdowns. The three
        /// collections start empty, so code can add to them without a null check.
        /// </summary>
        class AwardLevelItem
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public ICollection<AwardLevelDetailItem> GenderDetails { get; set; } = new List<AwardLevelDetailItem>();
            public ICollection<AwardLevelDetailItem> RaceDetails { get; set; } = new List<AwardLevelDetailItem>();
            public ICollection<AwardLevelDetailItem> AgeDetails { get; set; } = new List<AwardLevelDetailItem>();
        }
        class AwardLevelDetailItem
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public int Students { get; set; }
            public int Awards { get; set; }
        }
        /// <summary>
        /// One row of the fixed-format export. Awards is not initialized here, so it must be
        /// assigned before HandleExportClick walks it, or that loop throws.
        /// </summary>
        class CipCodeSummaryItem
        {
            public int Id { get; set; }
            public string UnitId { get; set; }
            public string MajorNum { get; set; }
            public string CIPCode { get; set; }
            public string AwardLevel { get; set; }
            public ICollection<AwardCompletionModel> Awards { get; set; }
            public string DistanceEdFlag { get; set; }

        }
        /// <summary>
        /// Per-race counts for one summary row. The *Value fields count awards, the *StudentsValue
        /// fields count students, and the Total fields are the sums of the men and women figures.
        /// </summary>
        class AwardCompletionModel
        {
            public int IPEDAwardSummaryItemId { get; set; }
            public string RaceCode { get; set; }
            public string RaceName { get; set; }
            public int MenValue { get; set; }
            public int MenStudentsValue { get; set; }
            public int WomenValue { get; set; }
            public int WomenStudentsValue { get; set; }
            public int TotalValue { get; set; }
            public int TotalStudentsValue { get; set; }
        }


        /// <summary>
        /// Shape of each element in the JSON array returned by Students/IPEDSData. Grid columns in
        /// RenderDetailSection bind by property name as a string, so renaming a property here
        /// silently empties the matching column.
        /// </summary>
        class IPEDSDetailDataModel
        {
            public int StudentId { get; set; }
            public string FullName { get; set; }
            public string StudentIdentifier { get; set; }
            public string UnitId { get; set; }
            public string CipCode { get; set; }
            public string MajorNum { get; set; }
            public string AwardLevel { get; set; }
            public string SexName { get; set; }
            public string RaceName { get; set; }
            public string AgeRange { get; set; }
            public string AwardName { get; set; }
            public string CampusName { get; set; }
            public string ProgramName { get; set; }
            public bool DistanceEdProgram { get; set; }
            public DateTime CompletionDate { get; set; }
            public DateTime StartDate { get; set; }
            public string ExamName { get; set; }
            public int ExamTotalScore { get; set; }
            public string FAAwardYear { get; set; }
            public string FAAwardName { get; set; }
            public decimal FAAwardAmount { get; set; }
            public string PellAwarded { get; set; }
            public string CompletionTime { get; set; }
            public string FirstTimeStudents { get; set; }


        }

        /// <summary>
        /// Holds the code of the chosen entry in years. It feeds UpdateReportDates through the
        /// combo box's OnChange, and SaveToFile puts it into the download file name.
        /// </summary>
        string selectedYear { get; set; }
        List<SelectOptionModel> years { get; set; } = new List<SelectOptionModel>();
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        /// <summary>
        /// Lower bound for both date pickers, so dates before 1 January 1990 cannot be picked.
        /// </summary>
        public DateTime Min = new DateTime(1990, 1, 1, 8, 15, 0);
        /// <summary>
        /// Upper bound is 31 December of the later of the current year and 2025. Opened in 2024 it
        /// is 2025-12-31; opened in 2027 it is 2027-12-31. It is computed once, when the component
        /// instance is created.
        /// </summary>
        public DateTime Max = new DateTime(Math.Max(DateTime.Now.Year, 2025), 12, 31, 19, 30, 45);
        private List<StatusModel> _statusList = new List<StatusModel>();
        private List<SelectOptionModel> DistanceEdOptions = new List<SelectOptionModel>();
        /// <summary>
        /// Filled by OnInitializedAsync. Until that finishes, the institution combo box renders
        /// with an empty list.
        /// </summary>
        private List<InstitutionModel> institutions { get; set; } = new List<InstitutionModel>();

        private List<SelectOptionModel> _CollectionType { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Replaced with a new list by UpdateReportSelection each time the collection type changes,
        /// so it is empty until a collection is chosen.
        /// </summary>
        private List<SelectOptionModel> _ReportType { get; set; } = new List<SelectOptionModel>();

        private string selectedReportType { get; set; } = "";

        /// <summary>
        /// Source for the export text and for the expand and collapse handlers.
        /// HandlePreviewButtonClick replaces it with a fresh list on every successful request.
        /// </summary>
        private List<CipCodeSummaryItem> CipGridData { get; set; } = new List<CipCodeSummaryItem>();
        private List<AwardLevelItem> AwardLevelGridData { get; set; } = new List<AwardLevelItem>();

        /// <summary>
        /// Bound to the grid in every detail section. It is replaced wholesale by the deserialized
        /// response and keeps its previous rows when a request fails.
        /// </summary>
        private List<IPEDSDetailDataModel> DetailGridData { get; set; } = new List<IPEDSDetailDataModel>();

        /// <summary>
        /// Maps race codes to display labels. GetRandomValues makes one AwardCompletionModel per
        /// entry, so this dictionary decides how many award cells each export row gets.
        /// </summary>
        private Dictionary<string, string> partAColumns { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Mixed into the Random seed in GetRandomValues and incremented after each use, so the
        /// first call seeds with 7 and the next with 8.
        /// </summary>
        private int counter { get; set; } = 7;
        private int selectedInstitutionId { get; set; }
        /// <summary>
        /// HandleExpandClick and HandleCollapseClick dereference this without a null check, so it
        /// must be captured before either of them runs.
        /// </summary>
        private TelerikGrid<CipCodeSummaryItem> CipGrid { get; set; }
        private TelerikGrid<CipCodeSummaryItem> CompletersGrid { get; set; }
        /// <summary>
        /// Set on each preview. Every detail section requires it to be true and showExportData to
        /// be false.
        /// </summary>
        private bool showReport { get; set; }
        /// <summary>
        /// When true, the export card is drawn and all detail sections are suppressed.
        /// HandleExportClick sets it, and each preview clears it.
        /// </summary>
        private bool showExportData { get; set; }
        private bool showSelection { get; set; }
        private string exportString { get; set; }
        private bool loaderVisible { get; set; } // Controls the display of the loader
        private string loaderText { get; set; } // The text displayed as loader
        /// <summary>
        /// Stays null until the multiselect raises ValueChanged, so the Value passed to the picker
        /// and the posted StudentStatuses can both be null.
        /// </summary>
        public List<int> _selectedStatuses { get; set; }

        /// <summary>
        /// These references are rebound after each successful request. The null-conditional calls
        /// skip any grid that has not been rendered.
        /// </summary>
        TelerikGrid<AwardLevelDetailItem> gridRefGender { get; set; }
        TelerikGrid<AwardLevelDetailItem> gridRefRace { get; set; }

        TelerikGrid<AwardLevelDetailItem> gridRefAge { get; set; }

        TelerikGrid<AwardCompletionModel> gridRefAward { get; set; }


        /// <summary>
        /// Sequence numbers are fixed per call site, which lets Blazor's diff match frames between
        /// renders. Each conditional detail section therefore uses its own number from 8 to 13.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header => header.AddContent(0, (string)_loc["IPEDS_REPORTING"])));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)BuildSelectionForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();

            // The export card sits inside the outer div opened at the top, because that div is
            // closed only after all the sections.
            if (showExportData)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "pt-2");
                builder.OpenComponent<TelerikCard>(6);
                builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildExportCard);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // WINTER reports get this generic layout unless the report type is ADM, SFA or OM,
            // which have their own sections below. For example, WINTER with GR200 lands here,
            // while WINTER with SFA draws only the SFA section.
            if (IPEDSHeaderModel.CollectionTYpe == "WINTER" && IPEDSHeaderModel.ReportType != "ADM" && IPEDSHeaderModel.ReportType != "SFA" && IPEDSHeaderModel.ReportType != "OM" && showReport && !showExportData)
            {
                // Sequence 8, with the loader and 25-row paging. Only CompletionDate gets a date
                // delegate, so it is shown through ToShortDateString.
                RenderDetailSection(builder, 8, true, true,
                    ("FullName", "NAME", null),
                    ("StudentIdentifier", "STUDENT_NUMBER", null),
                    ("CampusName", "CAMPUS", null),
                    ("ProgramName", "PROGRAM", null),
                    ("CipCode", "CIP_CODE", null),
                    ("SexName", "GENDER", null),
                    ("RaceName", "RACE", null),
                    ("AgeRange", "AGE_RANGE", null),
                    ("CompletionDate", "COMPLETION_DATE_123", detail => detail.CompletionDate),
                    ("UnitId", "UNIT_ID", null),
                    ("AwardLevel", "AWARD_LEVEL", null),
                    ("AwardName", "AWARD", null));
            }

            // These conditions are checked independently. A FALL collection with report type ADM
            // would draw both this section and the FALL section further down.
            if (IPEDSHeaderModel.ReportType == "ADM" && showReport && !showExportData)
            {
                RenderDetailSection(builder, 9, true, true,
                    ("FullName", "NAME", null),
                    ("StudentIdentifier", "STUDENT_NUMBER", null),
                    ("CampusName", "CAMPUS", null),
                    ("ProgramName", "PROGRAM", null),
                    ("CipCode", "CIP_CODE", null),
                    ("SexName", "GENDER", null),
                    ("RaceName", "RACE", null),
                    ("AgeRange", "AGE_RANGE", null),
                    ("StartDate", "START_DATE", detail => detail.StartDate),
                    ("ExamName", "EXAM_NAME", null),
                    ("ExamTotalScore", "EXAM_TOTAL_SCORE", null),
                    ("UnitId", "UNIT_ID", null),
                    ("AwardLevel", "AWARD_LEVEL", null),
                    ("AwardName", "AWARD", null));
            }

            // Financial-aid layout. FAAwardAmount has no template, so the grid formats the decimal
            // itself.
            if (IPEDSHeaderModel.ReportType == "SFA" && showReport && !showExportData)
            {
                RenderDetailSection(builder, 10, true, true,
                    ("FullName", "NAME", null),
                    ("StudentIdentifier", "STUDENT_NUMBER", null),
                    ("CampusName", "CAMPUS", null),
                    ("ProgramName", "PROGRAM", null),
                    ("CipCode", "CIP_CODE", null),
                    ("SexName", "GENDER", null),
                    ("RaceName", "RACE", null),
                    ("AgeRange", "AGE_RANGE", null),
                    ("StartDate", "START_DATE", detail => detail.StartDate),
                    ("FirstTimeStudents", "FIRST_TIME_STUDENTS", null),
                    ("FAAwardYear", "FINANCIAL_AID_AWARD_YEAR", null),
                    ("FAAwardName", "FINANCIAL_AID_AWARD_NAME", null),
                    ("FAAwardAmount", "FINANCIAL_AID_AWARD_AMOUNT", null),
                    ("UnitId", "UNIT_ID", null),
                    ("AwardLevel", "AWARD_LEVEL", null),
                    ("AwardName", "AWARD", null));
            }

            // CompletionDate is listed here with a null delegate, so it is shown with the grid's
            // own formatting rather than ToShortDateString. StartDate, by contrast, gets a
            // template.
            if (IPEDSHeaderModel.ReportType == "OM" && showReport && !showExportData)
            {
                RenderDetailSection(builder, 11, true, true,
                    ("FullName", "NAME", null),
                    ("StudentIdentifier", "STUDENT_NUMBER", null),
                    ("CampusName", "CAMPUS", null),
                    ("ProgramName", "PROGRAM", null),
                    ("CipCode", "CIP_CODE", null),
                    ("StartDate", "START_DATE", detail => detail.StartDate),
                    ("CompletionDate", "COMPLETION_DATE", null),
                    ("FirstTimeStudents", "FIRST_TIME_STUDENTS", null),
                    ("PellAwarded", "PELL_AWARDED", null),
                    ("CompletionTime", "COMPLETION_TIME", null),
                    ("UnitId", "UNIT_ID", null),
                    ("AwardLevel", "AWARD_LEVEL", null),
                    ("AwardName", "AWARD", null));
            }

            if (IPEDSHeaderModel.CollectionTYpe == "SPRING" && showReport && !showExportData)
            {
                // Passes false for both flags: no loader overlay is drawn, and the grid is neither
                // paged nor reorderable, so every row shows on one page.
                RenderDetailSection(builder, 12, false, false,
                    ("FullName", "NAME", null),
                    ("StudentIdentifier", "STUDENT_NUMBER", null),
                    ("CampusName", "CAMPUS", null),
                    ("ProgramName", "PROGRAM", null),
                    ("CipCode", "CIP_CODE", null),
                    ("SexName", "GENDER", null),
                    ("RaceName", "RACE", null),
                    ("AgeRange", "AGE_RANGE", null),
                    ("CompletionDate", "COMPLETION_DATE", detail => detail.CompletionDate),
                    ("UnitId", "UNIT_ID", null),
                    ("AwardLevel", "AWARD_LEVEL", null),
                    ("AwardName", "AWARD", null));
            }

            if (IPEDSHeaderModel.CollectionTYpe == "FALL" && showReport && !showExportData)
            {
                RenderDetailSection(builder, 13, true, true,
                    ("FullName", "NAME", null),
                    ("StudentIdentifier", "STUDENT_NUMBER", null),
                    ("CampusName", "CAMPUS", null),
                    ("ProgramName", "PROGRAM", null),
                    ("CipCode", "CIP_CODE", null),
                    ("SexName", "GENDER", null),
                    ("RaceName", "RACE", null),
                    ("AgeRange", "AGE_RANGE", null),
                    ("CompletionDate", "COMPLETION_DATE", detail => detail.CompletionDate),
                    ("UnitId", "UNIT_ID", null),
                    ("AwardLevel", "AWARD_LEVEL", null),
                    ("AwardName", "AWARD", null));
            }

            // Closes the div opened at the start of this method, after the card, the export card
            // and any detail sections.
            builder.CloseElement();
            // Gives the export text area a monospaced font, so the fixed-width columns built by
            // HandleExportClick line up.
            builder.AddMarkupContent(14, "<style>\n    .fixed-font-report {\n        font-family: Courier;\n        font-size: 12pt;\n    }\n</style>");
        }

        /// <summary>
        /// Wraps the form items in a TelerikForm over IPEDSHeaderModel with a
        /// DataAnnotationsValidator. The shown IPEDSHeader carries no validation attributes. The
        /// Continue button is ButtonType.Button with its own OnClick, so it runs
        /// HandlePreviewButtonClick directly instead of submitting the form.
        /// </summary>
        private void BuildSelectionForm(RenderTreeBuilder form)
        {
            form.OpenComponent<TelerikForm>(0);
            form.AddComponentParameter(1, "Columns", 1);
            form.AddComponentParameter(2, "ColumnSpacing", "20px");
            form.AddComponentParameter(3, "Model", IPEDSHeaderModel);
            form.AddAttribute(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            form.AddAttribute(5, "FormItems", (RenderFragment)BuildFormItems);
            form.AddAttribute(6, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(0);
                buttons.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePreviewButtonClick));
                buttons.AddComponentParameter(2, "ButtonType", ButtonType.Button);
                buttons.AddComponentParameter(3, "ThemeColor", "primary");
                buttons.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Continue")));
                buttons.CloseComponent();
            }));
            form.CloseComponent();
        }

        /// <summary>
        /// Draws the institution picker, a three-column group (year, start date, end date), the
        /// status multiselect and a two-column group (collection type, report type). Each item uses
        /// Template so the label and widget are rendered by hand.
        /// </summary>
        private void BuildFormItems(RenderTreeBuilder items)
        {
            items.OpenComponent<FormItem>(0);
            items.AddAttribute(1, "Template", (RenderFragment)(item =>
            {
                RenderLabel(item, 0, "selectedInst", "INSTITUTION", true);
                item.OpenComponent<TelerikComboBox<InstitutionModel, int>>(1);
                item.AddComponentParameter(2, "Id", "selectedInst");
                item.AddComponentParameter(3, "Data", institutions);
                item.AddComponentParameter(4, "TextField", "Name");
                item.AddComponentParameter(5, "ValueField", "Id");
                item.AddComponentParameter(6, "Value", selectedInstitutionId);
                // Only the local field is updated. selectedInstitutionId is copied into
                // IPEDSHeaderModel.InstitutionId before posting.
                item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => selectedInstitutionId = value));
                // ValueExpression points at the page field, so Telerik ties validation and change
                // tracking to selectedInstitutionId rather than to a model property.
                item.AddComponentParameter(8, "ValueExpression", (Expression<Func<int>>)(() => selectedInstitutionId));
                item.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<FormGroup>(2);
            items.AddComponentParameter(3, "Columns", 3);
            items.AddComponentParameter(4, "ColumnSpacing", "20px");
            items.AddAttribute(5, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(0);
                group.AddAttribute(1, "Template", (RenderFragment)(item =>
                {
                    RenderLabel(item, 0, "selectedYear", "REPORT_YEAR", false);
                    item.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(1);
                    item.AddComponentParameter(2, "Id", "selectedYear");
                    item.AddComponentParameter(3, "Data", years);
                    item.AddComponentParameter(4, "TextField", "Name");
                    // OnChange passes the chosen code to UpdateReportDates, which overwrites both
                    // date pickers. Choosing "2023-24" sets the range to 07/01/2023 through
                    // 06/30/2024.
                    item.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<object>(this, UpdateReportDates));
                    item.AddComponentParameter(6, "ValueField", "Code");
                    item.AddComponentParameter(7, "Value", selectedYear);
                    item.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedYear = value));
                    item.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => selectedYear));
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(2);
                group.AddAttribute(3, "Template", (RenderFragment)(item =>
                {
                    RenderLabel(item, 0, "selectedYear", "REPORT_STARTDATE", true);
                    // The getter and setter lambdas close over the page field, so the shared
                    // RenderDatePicker helper can serve both the start and the end date.
                    RenderDatePicker(item, 1, "startDate", startDate, value => startDate = value, () => startDate);
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(4);
                group.AddAttribute(5, "Template", (RenderFragment)(item =>
                {
                    RenderLabel(item, 0, "selectedYear", "REPORT_ENDDATE", true);
                    RenderDatePicker(item, 1, "endDate", endDate, value => endDate = value, () => endDate);
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<FormItem>(6);
            items.AddAttribute(7, "Template", (RenderFragment)(item =>
            {
                RenderLabel(item, 0, "selectedYear", "REPORT_STATUS", true);
                item.OpenComponent<TelerikMultiSelect<StatusModel, int>>(1);
                item.AddComponentParameter(2, "Id", "status");
                item.AddComponentParameter(3, "TextField", "Name");
                item.AddComponentParameter(4, "ValueField", "Id");
                item.AddComponentParameter(5, "Data", _statusList);
                item.AddComponentParameter(6, "AutoClose", false);
                // May be null on first render because _selectedStatuses has no initializer.
                item.AddComponentParameter(7, "Value", _selectedStatuses);
                item.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => _selectedStatuses = value));
                item.AddComponentParameter(9, "ValueExpression", (Expression<Func<List<int>>>)(() => _selectedStatuses));
                item.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<FormGroup>(8);
            items.AddComponentParameter(9, "Columns", 2);
            items.AddComponentParameter(10, "ColumnSpacing", "20px");
            items.AddAttribute(11, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(0);
                group.AddAttribute(1, "Template", (RenderFragment)(item =>
                {
                    RenderLabel(item, 0, "selectedCollection", "REPORT_PERIOD_TYPE", true);
                    item.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(1);
                    item.AddComponentParameter(2, "Id", "selectedCollectionType");
                    item.AddComponentParameter(3, "Data", _CollectionType);
                    item.AddComponentParameter(4, "Value", IPEDSHeaderModel.CollectionTYpe);
                    // ValueChanged calls UpdateReportSelection instead of assigning directly, so
                    // changing the collection also rebuilds _ReportType and resets ReportType to
                    // its first entry.
                    item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UpdateReportSelection(value)));
                    item.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => IPEDSHeaderModel.CollectionTYpe));
                    item.AddComponentParameter(7, "TextField", "Name");
                    item.AddComponentParameter(8, "ValueField", "Code");
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(2);
                group.AddAttribute(3, "Template", (RenderFragment)(item =>
                {
                    RenderLabel(item, 0, "selectedReport", "REPORT_REPORT_TYPE", true);
                    item.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(1);
                    item.AddComponentParameter(2, "Id", "selectedReportType");
                    item.AddComponentParameter(3, "Data", _ReportType);
                    // OnChange sends the report code to UpdateDates. Only "FALL" and "ADM" move
                    // the dates; any other code leaves them untouched.
                    item.AddComponentParameter(4, "OnChange", EventCallback.Factory.Create<object>(this, UpdateDates));
                    item.AddComponentParameter(5, "TextField", "Name");
                    item.AddComponentParameter(6, "ValueField", "Code");
                    item.AddComponentParameter(7, "Value", IPEDSHeaderModel.ReportType);
                    item.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => IPEDSHeaderModel.ReportType = value));
                    item.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => IPEDSHeaderModel.ReportType));
                    item.CloseComponent();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives the helper its own sequence-number space, so its internal numbers 0 to
        /// 3 cannot clash with the caller's numbers. The red asterisk is added only when required
        /// is true.
        /// </summary>
        private void RenderLabel(RenderTreeBuilder builder, int sequence, string forId, string textKey, bool required)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", forId);
            builder.AddContent(2, (string)_loc[textKey]);
            if (required)
            {
                builder.AddMarkupContent(3, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Also wrapped in a region for the same reason as RenderLabel. It shows dates as
        /// MM-dd-yyyy and limits selection to the Min and Max fields. EventCallback.Factory ties
        /// setValue to this component, so the page re-renders after each change.
        /// </summary>
        private void RenderDatePicker(RenderTreeBuilder builder, int sequence, string id, DateTime value, Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikDatePicker<DateTime>>(0);
            builder.AddComponentParameter(1, "Id", id);
            builder.AddComponentParameter(2, "Format", "MM-dd-yyyy");
            builder.AddComponentParameter(3, "Min", Min);
            builder.AddComponentParameter(4, "Max", Max);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, setValue));
            builder.AddComponentParameter(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The copy and download buttons discard the tasks from CopyToClipboard and SaveToFile. The
        /// click callback therefore completes at once, and an exception from those calls surfaces
        /// on the discarded task rather than through the event.
        /// </summary>
        private void BuildExportCard(RenderTreeBuilder card)
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header => header.AddMarkupContent(0, "<div><span>IPEDS Export Data - Fixed format  </span></div>")));
            card.CloseComponent();

            card.OpenComponent<CardSubTitle>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)(subtitle =>
            {
                subtitle.OpenElement(0, "div");
                subtitle.AddAttribute(1, "class", "pt-3 pl-3");
                subtitle.OpenComponent<TelerikButton>(2);
                subtitle.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = CopyToClipboard("A"); }));
                subtitle.AddComponentParameter(4, "Title", "Copy to clipboard");
                subtitle.AddAttribute(5, "ChildContent", (RenderFragment)(copyIcon => copyIcon.AddMarkupContent(0, "<i class=\"far fa-copy\"></i>")));
                subtitle.CloseComponent();
                subtitle.AddMarkupContent(6, " &nbsp;");
                subtitle.OpenComponent<TelerikButton>(7);
                subtitle.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = SaveToFile("A"); }));
                subtitle.AddComponentParameter(9, "Title", "Download the file");
                subtitle.AddAttribute(10, "ChildContent", (RenderFragment)(saveIcon => saveIcon.AddMarkupContent(0, "<i class=\"far fa-file-download\"></i>")));
                subtitle.CloseComponent();
                subtitle.AddMarkupContent(11, " &nbsp;");
                subtitle.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(body =>
            {
                // The text area is editable, and edits flow back into exportString. Copy and save
                // therefore use the edited text, not the text HandleExportClick produced.
                body.OpenComponent<TelerikTextArea>(0);
                body.AddComponentParameter(1, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
                body.AddComponentParameter(2, "Enabled", true);
                body.AddComponentParameter(3, "Class", "fixed-font-report");
                body.AddComponentParameter(4, "Value", exportString);
                body.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => exportString = value));
                body.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => exportString));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }

        /// <summary>
        /// Draws one tab holding a grid over DetailGridData. Each tuple supplies the bound property
        /// name, a localization key for the title, and an optional date selector. When the selector
        /// is present, the cell renders that date with ToShortDateString in the current culture
        /// instead of the grid's default formatting.
        /// </summary>
        private void RenderDetailSection(RenderTreeBuilder builder, int sequence, bool withLoader, bool paged,
            params (string Field, string TitleKey, Func<IPEDSDetailDataModel, DateTime> DateValue)[] columns)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-2");
            // The loader's Visible is bound to loaderVisible, which HandlePreviewButtonClick turns
            // on for the length of the request.
            if (withLoader)
            {
                builder.OpenComponent<TelerikLoaderContainer>(2);
                builder.AddComponentParameter(3, "Size", "md");
                builder.AddComponentParameter(4, "Visible", loaderVisible);
                builder.AddComponentParameter(5, "ThemeColor", "primary");
                builder.AddComponentParameter(6, "OverlayThemeColor", "dark");
                builder.AddComponentParameter(7, "LoaderPosition", LoaderPosition.Start);
                builder.AddComponentParameter(8, "Text", loaderText);
                builder.AddComponentParameter(9, "LoaderType", LoaderType.InfiniteSpinner);
                builder.CloseComponent();
            }
            builder.OpenComponent<TelerikTabStrip>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<TabStripTab>(0);
                tabs.AddComponentParameter(1, "Title", (string)_loc["IPEDS_SOURCE_DETAIL_DATA"]);
                tabs.AddAttribute(2, "ChildContent", (RenderFragment)(tab =>
                {
                    tab.OpenElement(0, "div");
                    tab.AddAttribute(1, "class", "p-4");
                    tab.OpenComponent<TelerikGrid<IPEDSDetailDataModel>>(2);
                    // The paged flag controls three settings together: Pageable here, plus
                    // PageSize 25 and Reorderable below.
                    if (paged)
                    {
                        tab.AddComponentParameter(3, "Pageable", true);
                    }
                    tab.AddComponentParameter(4, "Sortable", true);
                    tab.AddComponentParameter(5, "Resizable", true);
                    if (paged)
                    {
                        tab.AddComponentParameter(6, "PageSize", 25);
                        tab.AddComponentParameter(7, "Reorderable", true);
                    }
                    tab.AddComponentParameter(8, "SelectionMode", GridSelectionMode.Single);
                    tab.AddComponentParameter(9, "Data", DetailGridData);
                    tab.AddAttribute(10, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                    {
                        toolbar.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
                        toolbar.OpenComponent<GridCommandButton>(1);
                        toolbar.AddComponentParameter(2, "Command", "ExcelExport");
                        toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(excelIcon => excelIcon.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                        toolbar.CloseComponent();
                        toolbar.OpenComponent<GridSearchBox>(4);
                        toolbar.AddComponentParameter(5, "DebounceDelay", 200);
                        toolbar.CloseComponent();
                    }));
                    tab.AddAttribute(11, "GridExport", (RenderFragment)(export =>
                    {
                        export.OpenComponent<GridExcelExport>(0);
                        // AllPages makes the Excel export include every row of DetailGridData, not
                        // only the page on screen.
                        export.AddComponentParameter(1, "FileName", "studentfirst-ipedsdetaildata-export");
                        export.AddComponentParameter(2, "AllPages", true);
                        export.CloseComponent();
                    }));
                    tab.AddAttribute(12, "GridColumns", (RenderFragment)(gridColumns =>
                    {
                        // Using the same sequence numbers inside the loop is allowed; Blazor
                        // treats repeated frames from a loop as siblings.
                        foreach (var column in columns)
                        {
                            gridColumns.OpenComponent<GridColumn>(0);
                            gridColumns.AddComponentParameter(1, "Field", column.Field);
                            gridColumns.AddComponentParameter(2, "Title", (string)_loc[column.TitleKey]);
                            if (column.DateValue != null)
                            {
                                // The foreach variable is a fresh variable on every pass, so each
                                // template calls the date selector of its own column. The context
                                // is cast with as, so a row of another type would give the
                                // selector null.
                                gridColumns.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    IPEDSDetailDataModel detail = context as IPEDSDetailDataModel;
                                    cell.OpenElement(0, "span");
                                    cell.AddContent(1, column.DateValue(detail).ToShortDateString());
                                    cell.CloseElement();
                                }));
                            }
                            gridColumns.CloseComponent();
                        }
                    }));
                    tab.CloseComponent();
                    tab.CloseElement();
                }));
                tabs.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs before OnInitializedAsync and fills only the fixed option lists, so the form has
        /// choices on its first render. Years are listed newest first, and exactly two collection
        /// types are offered: FALL and WINTER.
        /// </summary>
        protected override void OnInitialized()
        {
            showSelection = true;
            years.Add(new SelectOptionModel { Code = "2024-25", Name = "2024-25" });
            years.Add(new SelectOptionModel { Code = "2023-24", Name = "2023-24" });
            years.Add(new SelectOptionModel { Code = "2022-23", Name = "2022-23" });
            years.Add(new SelectOptionModel { Code = "2021-22", Name = "2021-22" });
            years.Add(new SelectOptionModel { Code = "2020-21", Name = "2020-21" });

            _CollectionType.Add(new SelectOptionModel { Code = "FALL", Name = "Fall" });
            _CollectionType.Add(new SelectOptionModel { Code = "WINTER", Name = "Winter" });


            // Nine race codes, CRACE01 to CRACE09, so each export row built from GetRandomValues
            // carries nine pairs of counts.
            partAColumns = new Dictionary<string, string>();
            partAColumns.Add("CRACE01", "Nonresident aliens");
            partAColumns.Add("CRACE02", "Hispanic/Latino");
            partAColumns.Add("CRACE03", "American Indian or Alaska Native");
            partAColumns.Add("CRACE04", "Asian");
            partAColumns.Add("CRACE05", "Black or African American");
            partAColumns.Add("CRACE06", "Native Hawaiian or or Other Pacific Islander");
            partAColumns.Add("CRACE07", "White");
            partAColumns.Add("CRACE08", "Two or more races");
            partAColumns.Add("CRACE09", "Race and ethnicity unknown");

            // Three distance-education answers, coded A, S and N.
            DistanceEdOptions.Add(new SelectOptionModel { Code = "A", Name = "All programs in this CIP code in this award level can be completed entirely via distance education." });
            DistanceEdOptions.Add(new SelectOptionModel { Code = "S", Name = "Some programs in this CIP code in this award level can be completed entirely via distance education." });
            DistanceEdOptions.Add(new SelectOptionModel { Code = "N", Name = "None of the programs in this CIP code in this award level can be completed entirely via distance education." });
        }

        /// <summary>
        /// Maps a year code to a July 1 to June 30 window. The invariant culture reads the strings
        /// as month-day-year whatever the browser's culture is. A null or unknown value matches no
        /// case and leaves both dates as they were.
        /// </summary>
        void UpdateReportDates(object value)
        {
            switch (value as string)
            {
                case "2020-21":
                    startDate = DateTime.Parse("07-01-2020", CultureInfo.InvariantCulture);
                    endDate = DateTime.Parse("06-30-2021", CultureInfo.InvariantCulture);
                    break;
                case "2021-22":
                    startDate = DateTime.Parse("07-01-2021", CultureInfo.InvariantCulture);
                    endDate = DateTime.Parse("06-30-2022", CultureInfo.InvariantCulture);
                    break;
                case "2022-23":
                    startDate = DateTime.Parse("07-01-2022", CultureInfo.InvariantCulture);
                    endDate = DateTime.Parse("06-30-2023", CultureInfo.InvariantCulture);
                    break;
                case "2023-24":
                    startDate = DateTime.Parse("07-01-2023", CultureInfo.InvariantCulture);
                    endDate = DateTime.Parse("06-30-2024", CultureInfo.InvariantCulture);
                    break;
                case "2024-25":
                    startDate = DateTime.Parse("07-01-2024", CultureInfo.InvariantCulture);
                    endDate = DateTime.Parse("06-30-2025", CultureInfo.InvariantCulture);
                    break;
            }

        }

        /// <summary>
        /// For "FALL" or "ADM", sets the range to 1 August through 31 October of the current local
        /// year; opened in 2024, that gives 08/01/2024 to 10/31/2024. It is also called from
        /// UpdateReportSelection with the first report code.
        /// </summary>
        void UpdateDates(object value)
        {

            switch (value as string)
            {
                case "FALL":
                case "ADM":
                    startDate = new DateTime(DateTime.Now.Year, 08, 01);
                    endDate = new DateTime(DateTime.Now.Year, 10, 31);
                    break;
            }
        }


        /// <summary>
        /// Stores the collection type, then builds a new report-type list so the combo box receives
        /// a new Data reference. An unknown collection yields an empty list and a null ReportType.
        /// </summary>
        private void UpdateReportSelection(string collectionType)
        {
            IPEDSHeaderModel.CollectionTYpe = collectionType;
            _ReportType = new List<SelectOptionModel>();
            switch (collectionType)
            {
                case "FALL":
                    _ReportType.Add(new SelectOptionModel { Code = "COMP", Name = "Completions" });
                    _ReportType.Add(new SelectOptionModel { Code = "MONTH12", Name = "12-Month Enrollment" });
                    break;
                case "SPRING":
                    _ReportType.Add(new SelectOptionModel { Code = "FALL", Name = "Fall Enrollment" });
                    _ReportType.Add(new SelectOptionModel { Code = "FIN", Name = "Finance" });
                    break;
                case "WINTER":

                    _ReportType.Add(new SelectOptionModel { Code = "GR200", Name = "200% Graduation Rates" });
                    _ReportType.Add(new SelectOptionModel { Code = "GRAD", Name = "Graduation Rates" });
                    _ReportType.Add(new SelectOptionModel { Code = "SFA", Name = "Student Financial Aid" });
                    _ReportType.Add(new SelectOptionModel { Code = "OM", Name = "Outcome Measures" });
                    break;
            }

            // The first entry becomes the default. Choosing FALL selects COMP, and choosing WINTER
            // selects GR200.
            selectedReportType = _ReportType.FirstOrDefault()?.Code;
            IPEDSHeaderModel.ReportType = _ReportType.FirstOrDefault()?.Code;
            // Only the SPRING list starts with the code "FALL". Choosing SPRING therefore also
            // moves the dates to 1 August through 31 October.
            if (_ReportType.FirstOrDefault()?.Code == "FALL")
            {
                UpdateDates(_ReportType.FirstOrDefault().Code);
            }
            // Called explicitly because the change arrives through a child's ValueChanged, and the
            // rebuilt list must appear in the report-type combo box.
            StateHasChanged();
        }
        /// <summary>
        /// Loads the saved institution preference, with "0" as its default, then the institution
        /// list and the statuses. A preference that GetIntValue cannot turn into a number falls
        /// back to 0. Statuses are sorted by Name for the multiselect.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var institutionPreference = await userProfileService.GetPreferenceAsync("Institution", "0");
            institutions = await institutionService.GetListAsync();


            selectedInstitutionId = institutionPreference.GetIntValue() ?? 0;
            List<StatusModel> statusModel = await _statusService.GetListAsync();
            _statusList = statusModel.OrderBy(o => o.Name).ToList();

        }
        /// <summary>
        /// Blazor renders at the first await inside this handler, so the loader and the flags set
        /// above the request are visible while the post is in flight. loaderVisible is cleared in
        /// the finally block and shows up in the render that follows completion.
        /// </summary>
        private async Task HandlePreviewButtonClick()
        {
            loaderText = _loc["LOADING_IPEDS_SURVEY"];
            loaderVisible = true;
            showSelection = false;

            showReport = true;
            showExportData = false;
            // Copies the form fields into the request model. Changes made to the form after this
            // point do not affect the current request.
            IPEDSHeaderModel.StartDate = startDate;
            IPEDSHeaderModel.EndDate = endDate;
            IPEDSHeaderModel.StudentStatuses = _selectedStatuses;
            IPEDSHeaderModel.InstitutionId = selectedInstitutionId;
            List<CipCodeSummaryItem> DetailGridDataDetails;

            try
            {
                var response = await _httpClientFactory.CreateClient("AcademicsAPI").PostAsJsonAsync<IPEDSHeader>("Students/IPEDSData", IPEDSHeaderModel);
                // A non-success status throws here. The catch block then shows the message, and
                // DetailGridData keeps its previous rows.
                response.EnsureSuccessStatusCode();

                DetailGridData = await response.Content.ReadFromJsonAsync<List<IPEDSDetailDataModel>>();



                // The summary lists are reset to empty lists on every successful request, so the
                // summary grids and the export start from no rows.
                DetailGridDataDetails = new List<CipCodeSummaryItem>();

                AwardLevelGridData = new List<AwardLevelItem>();

                CipGridData = DetailGridDataDetails;
                // Rebind makes the referenced grids read their data again. The null-conditional
                // calls skip any grid that has not been rendered.
                gridRefGender?.Rebind();
                gridRefRace?.Rebind();
                gridRefAge?.Rebind();
                gridRefAward?.Rebind();
                StateHasChanged();
            }
            catch (Exception ex)
            {
                notifier.ShowError(ex.Message);
            }
            finally
            {
                loaderVisible = false;
            }

        }

        /// <summary>
        /// Reads the grid state, marks every row of CipGridData as expanded, and writes the state
        /// back. It copies into a new list so the grid state does not share CipGridData.
        /// </summary>
        private async Task HandleExpandClick()
        {
            var state = CipGrid.GetState();
            state.ExpandedItems = new List<CipCodeSummaryItem>(CipGridData);
            await CipGrid.SetStateAsync(state);
        }

        /// <summary>
        /// Same round trip as HandleExpandClick, but with an empty list, which collapses every row.
        /// </summary>
        private async Task HandleCollapseClick()
        {
            var state = CipGrid.GetState();
            state.ExpandedItems = new List<CipCodeSummaryItem>();
            await CipGrid.SetStateAsync(state);
        }


        /// <summary>
        /// Produces one AwardCompletionModel per partAColumns entry with random counts. The seed is
        /// second times millisecond times counter; at second 12, millisecond 500 and counter 7, the
        /// seed is 42000 and counter becomes 8. When either clock part is 0, the seed is 0.
        /// </summary>
        private List<AwardCompletionModel> GetRandomValues()
        {
            List<AwardCompletionModel> values = new List<AwardCompletionModel>();
            Random random = new Random(DateTime.Now.Second * DateTime.Now.Millisecond * counter++);

            foreach (var item in partAColumns)
            {

                AwardCompletionModel awardCompletionModel = new AwardCompletionModel();
                awardCompletionModel.RaceCode = item.Key;
                awardCompletionModel.RaceName = item.Value;
                // Random.Next excludes its upper bound, so award counts fall between 1 and 399.
                awardCompletionModel.MenValue = random.Next(1, 400);
                awardCompletionModel.WomenValue = random.Next(1, 400);

                // Student counts sit just below the award count: for men, within 15 of it, and for
                // women, within 20. With MenValue 100, the result is 85 to 99. With MenValue 10,
                // the window is 1 to 9. With MenValue 1, Next(1, 1) returns 1.
                awardCompletionModel.MenStudentsValue = random.Next(awardCompletionModel.MenValue < 15 ? 1 : awardCompletionModel.MenValue - 15, awardCompletionModel.MenValue);
                awardCompletionModel.WomenStudentsValue = random.Next(awardCompletionModel.WomenValue < 20 ? 1 : awardCompletionModel.WomenValue - 20, awardCompletionModel.WomenValue);

                awardCompletionModel.TotalValue = awardCompletionModel.MenValue + awardCompletionModel.WomenValue;
                awardCompletionModel.TotalStudentsValue = awardCompletionModel.MenStudentsValue + awardCompletionModel.WomenStudentsValue;

                values.Add(awardCompletionModel);
            }
            return values;
        }

        /// <summary>
        /// Builds one line per CipGridData row: UnitId, the literal COMA1, CIPCode and AwardLevel,
        /// followed by each award's men and women counts as six-digit zero-padded numbers. For
        /// example, men 42 and women 7 give "000042000007", and nine races add 108 digits. A count
        /// above 999999 prints more than six digits and shifts every later column.
        /// </summary>
        private void HandleExportClick()
        {
            exportString = "";

            foreach (CipCodeSummaryItem row in CipGridData)
            {
                exportString += row.UnitId + "COMA1" + row.CIPCode + row.AwardLevel;

                foreach (AwardCompletionModel Cell in row.Awards)
                {
                    exportString += Cell.MenValue.ToString("000000") + Cell.WomenValue.ToString("000000");
                }
                exportString += "\n";
            }

            // Showing the export card also hides every detail section, because each of them
            // requires showExportData to be false.
            showExportData = true;
        }

        /// <summary>
        /// Passes the current exportString to a JavaScript function named clipboardCopy.copyText.
        /// The success notice runs only after that call returns, so a JavaScript error skips it.
        /// </summary>
        private async Task CopyToClipboard(string reportPart)
        {
            await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", exportString);

            notifier.ShowSuccess("Text Copied to Clipboard");
        }
        /// <summary>
        /// The file name includes the year code; for "2023-24" it is "IPEDSData2023-24.txt", and
        /// with no year chosen it is "IPEDSData.txt". The text is handed to a JavaScript function
        /// named saveFile.
        /// </summary>
        private async Task SaveToFile(string reportPart)
        {

            string fileName = "IPEDSData" + selectedYear + ".txt";
            await _jsRuntime.InvokeVoidAsync("saveFile", fileName, exportString);
        }

    }
}
