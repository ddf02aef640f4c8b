/*
 * A Blazor report page that collects filter choices, fetches financial aid disbursement detail
 * rows and shows them in an exportable grid. On start it loads the user's institution preference
 * and the institution, aid year, status and fund lists that feed the pickers. Every picker writes
 * into one shared `financialAidCashFlowSelection` object, which the Preview button sends whole to
 * the report service. The returned rows are stored and `showReport` is set, so the tab strip and
 * grid appear on the next render. All markup is built by hand in `BuildRenderTree`, with helper
 * methods that produce form items, editors and grid columns.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.FinancialAidReports
{
    /// <summary>
    /// The page answers this route and renders inside `ReportLayout`.
    /// </summary>
    [Route("/reportingtools/scheduledfundsoverdue")]
    [Layout(typeof(ReportLayout))]
    public class ScheduledFundsOverdue : ComponentBase
    {
        /// <summary>
        /// The DI container sets these `[Inject]` properties before the lifecycle methods run, so
        /// they can be used from `OnInitialized` onward.
        /// </summary>
        [Inject] private IFinancialAidReportsService _financialAidReportsService { get; set; }
        [Inject] private IFundsService _fundService { get; set; }
        [Inject] private IStatusesService _statusService { get; set; }
        [Inject] private IAidYearsService aidYearService { get; set; }
        [Inject] IUserProfileService userProfileService { get; set; }
        [Inject] IInstitutionsService institutionService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        /// <summary>
        /// This is raw HTML, added with `AddMarkupContent`, so it renders as an icon rather than as
        /// escaped text.
        /// </summary>
        private const string RequiredMark = "<i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>";
        /// <summary>
        /// This is the one display format for every date picker on the form, with the month first,
        /// then the day, then the four-digit year.
        /// </summary>
        private const string DateFormat = "MM-dd-yyyy";

        // Date Filters
        public DateTime Min = new DateTime(1990, 1, 1, 8, 15, 0);
        /// <summary>
        /// These are the bounds for the student start date pickers; a `Max` of `DateTime.MaxValue`
        /// leaves them with no practical upper limit.
        /// </summary>
        public DateTime Max = DateTime.MaxValue;
        public DateTime DisbDateMin = new DateTime(1990, 1, 1, 8, 15, 0);
        /// <summary>
        /// This is computed once, when the component instance is created, as one day before that
        /// moment, so disbursement dates from today onward can't be picked. A page left open past
        /// midnight keeps the older bound.
        /// </summary>
        public DateTime DisbDateMax = DateTime.Now.AddDays(-1);

        /// <summary>
        /// This is the single model behind the form. It is the `TelerikForm` `Model`, the target of
        /// every editor's setter, and the argument sent to the report service.
        /// </summary>
        private FinancialAidCashFlowSelections financialAidCashFlowSelection { get; set; } = new();
        /// <summary>
        /// This is the grid's data source; each preview replaces the whole list.
        /// </summary>
        private List<FinancialAidStudentDetails> financialAidStudentDetails { get; set; } = new();
        private List<InstitutionModel> institutions { get; set; } = new();
        private List<AidYearListModel> years { get; set; } = new();
        private int selectedInstitutionId { get; set; }
        private List<StatusModel> _statusList = new();
        /// <summary>
        /// This list has no initializer and stays null until `OnInitialized` fills it. Its fixed
        /// Ids 1–4 are the values that end up in `DisbursementStatusIds`.
        /// </summary>
        private List<SelectOptionModel> _disbursementStatusList { get; set; }
        private List<FundListModel> funds { get; set; } = new();

        // Loader
        private bool loaderVisible { get; set; }
        private string? loaderText { get; set; }

        /// <summary>
        /// This flag gates the whole report area (loader, tab strip and grid). It stays false until
        /// the first preview completes.
        /// </summary>
        private bool showReport { get; set; } = false;

        /// <summary>
        /// The synchronous `OnInitialized` runs before `OnInitializedAsync`, so the disbursement
        /// list exists before any render. Its names are localized once here and don't follow a
        /// later culture change.
        /// </summary>
        protected override void OnInitialized()
        {
            _disbursementStatusList = new List<SelectOptionModel> {
            new SelectOptionModel() { Name = _loc["SCHEDULED"], Id = 1},
            new SelectOptionModel() { Name = _loc["READY_TO_PAY"], Id = 2},
            new SelectOptionModel() { Name = _loc["PAID"], Id = 3},
            new SelectOptionModel() { Name = _loc["CANCELED"], Id = 4},
        };
        }

        /// <summary>
        /// The lookups load one after another. Blazor may render after the first awaited call that
        /// doesn't complete at once, so the pickers can briefly show empty lists until their data
        /// arrives.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The preference is read under the key "Institution" with "0" as the fallback.
            UserPreferenceItem institutionPreference = await userProfileService.GetPreferenceAsync("Institution", "0");

            institutions = await institutionService.GetListAsync();

            // A missing or non-integer preference gives null, which becomes 0 here.
            selectedInstitutionId = institutionPreference.GetIntValue() ?? 0;

            years = await aidYearService.GetListAsync();

            var statuses = await _statusService.GetListAsync();
            // Statuses are sorted by name so the multi-select lists them alphabetically.
            _statusList = statuses.OrderBy(o => o.Name).ToList();

            funds = await _fundService.GetListAsync(true,0);
        }

        /// <summary>
        /// This runs on the Preview button click and moves the page from the selection form to the
        /// results view.
        /// </summary>
        private async Task HandlePreviewButtonClick()
        {
            // Clearing the flag first drops the previous grid from the page while the new request
            // is in flight.
            showReport = false;

            loaderText = _loc["LOADING_IPEDS_SURVEY"];
            loaderVisible = true;
            // The selection goes to the service exactly as the pickers left it. If this call
            // throws, the lines below never run, so `showReport` stays false and `loaderVisible`
            // stays true.
            financialAidStudentDetails = await _financialAidReportsService.GetProjectedCashFlowbyFundDetails(financialAidCashFlowSelection);
            showReport = true;
            loaderVisible = false;
        }

        /// <summary>
        /// Sequence numbers are literal constants per call site, which Blazor's diffing relies on.
        /// The conditional block uses its own numbers, 4 to 15, so they never clash with the card's
        /// 0 to 3.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            // Each `RenderFragment` lambda gets its own builder, so sequence numbering restarts at
            // 0 inside it.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header => header.AddContent(0, _loc["SCHEDULED_FUNDS_OVERDUE"].Value)));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                // The method group converts directly to a `RenderFragment`, so the form is rebuilt
                // on every render of the card body.
                card.AddAttribute(3, "ChildContent", (RenderFragment)BuildSelectionForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();

            // Before the first successful preview, only the selection card is rendered.
            if (showReport)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "pt-2");

                builder.OpenComponent<TelerikLoaderContainer>(6);
                builder.AddAttribute(7, "Size", "md");
                builder.AddAttribute(8, "Visible", loaderVisible);
                builder.AddAttribute(9, "ThemeColor", "primary");
                builder.AddAttribute(10, "OverlayThemeColor", "dark");
                builder.AddAttribute(11, "LoaderPosition", LoaderPosition.Start);
                builder.AddAttribute(12, "Text", loaderText);
                builder.AddAttribute(13, "LoaderType", LoaderType.InfiniteSpinner);
                builder.CloseComponent();

                // The tab strip holds a single tab that hosts the details grid.
                builder.OpenComponent<TelerikTabStrip>(14);
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(tabs =>
                {
                    tabs.OpenComponent<TabStripTab>(0);
                    tabs.AddAttribute(1, "Title", _loc["SCHEDULED_FUNDS_OVERDUE_DETAILS"].Value);
                    tabs.AddAttribute(2, "ChildContent", (RenderFragment)BuildDetailsGrid);
                    tabs.CloseComponent();
                }));
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void BuildSelectionForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            // `TelerikForm` edits this model, and `DataAnnotationsValidator` checks it against the
            // data annotation attributes declared on its type; the summary lists any failures.
            builder.AddAttribute(1, "Model", financialAidCashFlowSelection);
            builder.AddAttribute(2, "Columns", 2);
            builder.AddAttribute(3, "ColumnSpacing", "20px");
            builder.AddAttribute(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            // Each `AddFormItem` call gets a distinct outer sequence from 0 to 8. The region
            // opened inside it lets every item reuse the same inner numbers.
            builder.AddAttribute(5, "FormItems", (RenderFragment)(items =>
            {
                // The label's `for` value and the editor's Id are passed separately, so a label is
                // tied to its editor only when the two strings match, as "selectedInst" does here.
                AddFormItem(items, 0, "selectedInst", "INSTITUTION", true,
                    MultiSelect("selectedInst", institutions, financialAidCashFlowSelection.InstitutionIds,
                        value => financialAidCashFlowSelection.InstitutionIds = value,
                        () => financialAidCashFlowSelection.InstitutionIds));

                // Passing false still shows the required mark; it is placed after the closing
                // label tag instead of inside it.
                AddFormItem(items, 1, "selectedYear", "AWARD_YEAR", false,
                    MultiSelect("selectedYear", years, financialAidCashFlowSelection.AidYears,
                        value => financialAidCashFlowSelection.AidYears = value,
                        () => financialAidCashFlowSelection.AidYears));

                AddFormItem(items, 2, "selectedYear", "STUDENT_STATUS", true,
                    MultiSelect("status", _statusList, financialAidCashFlowSelection.StudentStatuses,
                        value => financialAidCashFlowSelection.StudentStatuses = value,
                        () => financialAidCashFlowSelection.StudentStatuses));

                // The date pickers bind a non-nullable `DateTime`, so each field always holds a
                // value, starting from the model's default.
                AddFormItem(items, 3, "selectedYear", "STUDENT_STARTDATE_LOW", true,
                    DatePicker("startDate", Min, Max, financialAidCashFlowSelection.StudentStartEDateLow,
                        value => financialAidCashFlowSelection.StudentStartEDateLow = value,
                        () => financialAidCashFlowSelection.StudentStartEDateLow));

                AddFormItem(items, 4, "selectedYear", "STUDENT_STARTDATE_HIGH", true,
                    DatePicker("endDate", Min, Max, financialAidCashFlowSelection.StudentStartDateHigh,
                        value => financialAidCashFlowSelection.StudentStartDateHigh = value,
                        () => financialAidCashFlowSelection.StudentStartDateHigh));

                AddFormItem(items, 5, "selectedInst", "FUNDS", true,
                    MultiSelect("selectedInst", funds, financialAidCashFlowSelection.Funds,
                        value => financialAidCashFlowSelection.Funds = value,
                        () => financialAidCashFlowSelection.Funds));

                AddFormItem(items, 6, "selectedInst", "DISBURSEMENT_STATUS", true,
                    MultiSelect("selectedInst", _disbursementStatusList, financialAidCashFlowSelection.DisbursementStatusIds,
                        value => financialAidCashFlowSelection.DisbursementStatusIds = value,
                        () => financialAidCashFlowSelection.DisbursementStatusIds));

                // The disbursement date pickers use the bounds that end one day before page
                // creation, unlike the student start date pickers.
                AddFormItem(items, 7, "selectedYear", "DISBURSEMENT_DATE_LOW", true,
                    DatePicker("startDate", DisbDateMin, DisbDateMax, financialAidCashFlowSelection.DisbursementScheduleDateLow,
                        value => financialAidCashFlowSelection.DisbursementScheduleDateLow = value,
                        () => financialAidCashFlowSelection.DisbursementScheduleDateLow));

                AddFormItem(items, 8, "selectedYear", "DISBURSEMENT_DATE_HIGH", true,
                    DatePicker("endDate", DisbDateMin, DisbDateMax, financialAidCashFlowSelection.DisbursementScheduleDateHigh,
                        value => financialAidCashFlowSelection.DisbursementScheduleDateHigh = value,
                        () => financialAidCashFlowSelection.DisbursementScheduleDateHigh));
            }));
            builder.AddAttribute(6, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(0);
                buttons.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePreviewButtonClick));
                // A plain `Button` type means the click calls `HandlePreviewButtonClick` directly
                // instead of going through a form submit.
                buttons.AddAttribute(2, "ButtonType", ButtonType.Button);
                buttons.AddAttribute(3, "ThemeColor", "primary");
                buttons.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["PREVIEW_REPORT"].Value)));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// This wraps one labelled editor in a `FormItem`. The required mark is always rendered,
        /// and `markInsideLabel` only chooses its position: true yields "label text plus icon"
        /// inside the label element, false yields the label followed by the icon.
        /// </summary>
        private void AddFormItem(RenderTreeBuilder builder, int sequence, string labelFor, string labelKey, bool markInsideLabel, RenderFragment editor)
        {
            // The region gives this call its own sequence space, so the inner numbers 0 to 5 can
            // repeat across all nine items without confusing the diff.
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "label");
                template.AddAttribute(1, "for", labelFor);
                template.AddContent(2, _loc[labelKey].Value);
                if (markInsideLabel)
                {
                    template.AddMarkupContent(3, RequiredMark);
                }
                template.CloseElement();
                if (!markInsideLabel)
                {
                    template.AddMarkupContent(4, RequiredMark);
                }
                // The editor fragment is rendered after the label and mark, inside the same
                // template.
                template.AddContent(5, editor);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// This returns a fragment, not markup, so the current `value` is captured each time the
        /// form is rebuilt. Every `TItem` passed here must expose `Name` and `Id` properties,
        /// because the component reads those fields by name.
        /// </summary>
        private RenderFragment MultiSelect<TItem>(string id, List<TItem> data, List<int> value, Action<List<int>> setValue, Expression<Func<List<int>>> valueExpression) => builder =>
        {
            builder.OpenComponent<TelerikMultiSelect<TItem, int>>(0);
            builder.AddAttribute(1, "Id", id);
            builder.AddAttribute(2, "Data", data);
            builder.AddAttribute(3, "TextField", "Name");
            builder.AddAttribute(4, "ValueField", "Id");
            // Keeping the popup open lets the user tick several entries without reopening it.
            builder.AddAttribute(5, "AutoClose", false);
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, setValue));
            // Supplying `Value`, `ValueChanged` and `ValueExpression` together reproduces two-way
            // binding. The expression lets validation locate the bound model field.
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// This mirrors `MultiSelect` for a single date: the min and max limit what can be picked,
        /// and `setValue` writes the choice back into the selection model.
        /// </summary>
        private RenderFragment DatePicker(string id, DateTime min, DateTime max, DateTime value, Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression) => builder =>
        {
            builder.OpenComponent<TelerikDatePicker<DateTime>>(0);
            builder.AddAttribute(1, "Id", id);
            builder.AddAttribute(2, "Format", DateFormat);
            builder.AddAttribute(3, "Min", min);
            builder.AddAttribute(4, "Max", max);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, setValue));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// The grid reads `financialAidStudentDetails` as it stands at render time, so it shows
        /// whatever the last completed preview returned.
        /// </summary>
        private void BuildDetailsGrid(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikGrid<FinancialAidStudentDetails>>(2);
            builder.AddAttribute(3, "Pageable", true);
            builder.AddAttribute(4, "Sortable", true);
            builder.AddAttribute(5, "Resizable", true);
            builder.AddAttribute(6, "PageSize", 25);
            builder.AddAttribute(7, "Reorderable", true);
            builder.AddAttribute(8, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(9, "Data", financialAidStudentDetails);
            builder.AddAttribute(10, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                // The spacer pushes the export button and search box to the far end of the
                // toolbar.
                toolbar.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
                toolbar.OpenComponent<GridCommandButton>(1);
                toolbar.AddAttribute(2, "Command", "ExcelExport");
                toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(icon => icon.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridSearchBox>(4);
                // Search filtering waits 200 ms after the last keystroke before applying.
                toolbar.AddAttribute(5, "DebounceDelay", 200);
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(11, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(0);
                export.AddAttribute(1, "FileName", "studentfirst-scheduledfundsoverdue-export");
                // With `AllPages` set to true, the export contains every row, not just the 25 on
                // the current page.
                export.AddAttribute(2, "AllPages", true);
                export.CloseComponent();
            }));
            // Columns bind by property name strings. A name that doesn't match a
            // `FinancialAidStudentDetails` property isn't caught at compile time.
            builder.AddAttribute(12, "GridColumns", (RenderFragment)(columns =>
            {
                AddColumn(columns, 0, "InstitutionCode", "INSTITUTION_CODE");
                AddColumn(columns, 1, "InstitutionName", "INSTITUTION_NAME");
                AddColumn(columns, 2, "PersonLastName", "LAST_NAME");
                AddColumn(columns, 3, "PersonFirstName", "FIRST_NAME");
                AddColumn(columns, 4, "StudentIdentifier", "STUDENT_IDENTIFIER");
                AddColumn(columns, 5, "StudentId", "STUDENTID");
                AddColumn(columns, 6, "StatusCode", "STATUS_CODE");
                AddColumn(columns, 7, "StatusName", "STATUS_NAME");
                AddColumn(columns, 8, "FundCode", "FUND_CODE");
                AddColumn(columns, 9, "GrossAmount", "GROSSAMOUNT");
                AddColumn(columns, 10, "NetAmount", "NETAMOUNT");

                columns.OpenComponent<GridColumn>(11);
                columns.AddAttribute(12, "Field", "ScheduledDate");
                columns.AddAttribute(13, "Title", _loc["SCHEDULED_DATE"].Value);
                // A custom template is used so the date shows as a short date in the current
                // culture, with no time part.
                columns.AddAttribute(14, "Template", (RenderFragment<object>)(context => cell =>
                {
                    // The grid hands the row over as `object`, so it is cast back to the row type
                    // before reading `ScheduledDate`.
                    var details = context as FinancialAidStudentDetails;
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, details.ScheduledDate.ToShortDateString());
                    cell.CloseElement();
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Like `AddFormItem`, this wraps each column in a region keyed by `sequence`, so the inner
        /// numbers 0 to 2 can repeat for every column.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "Title", _loc[titleKey].Value);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
