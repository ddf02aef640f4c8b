/*
 * Blazor page that lets a user choose report filters and preview a projected cash flow by fund as
 * a grid, with its whole UI built in code by overriding BuildRenderTree. OnInitialized fills the
 * fixed disbursement status options, and OnInitializedAsync then loads the institution, aid year,
 * status and fund lists that feed the multi-selects. Every form field reads and writes the one
 * shared projectedCashFlowSelection object. The preview button sends that object to the financial
 * aid report service and stores the returned rows in projectedCashFlowDetails. Setting showReport
 * then adds a tab holding the details grid over those rows.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.SPA.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.FinancialAidReports;

[Layout(typeof(ReportLayout))]
[Route("/reportingtools/projectedcashflowbyfund")]
public class ProjectedCashFlowbyFund : ComponentBase
{
    /// <summary>
    /// Raw HTML for a red asterisk icon; it is added with AddMarkupContent, so it renders as markup
    /// rather than escaped text.
    /// </summary>
    private const string RequiredMarker = "<i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>";
    /// <summary>
    /// Month-day-year display format shared by every date picker on the form.
    /// </summary>
    private const string DateFormat = "MM-dd-yyyy";

    /// <summary>
    /// Pairs of a FinancialAidStudentDetails property name and a localization key; the grid emits
    /// one column per entry in this order, so Field must match a property name exactly for binding
    /// and sorting to work. ScheduledDate is not listed because it needs a custom cell template.
    /// </summary>
    private static readonly (string Field, string Title)[] DetailColumns =
    {
        ("InstitutionCode", "INSTITUTION_CODE"),
        ("InstitutionName", "INSTITUTION_NAME"),
        ("PersonLastName", "LAST_NAME"),
        ("PersonFirstName", "FIRST_NAME"),
        ("StudentIdentifier", "STUDENT_IDENTIFIER"),
        ("StudentId", "STUDENTID"),
        ("StatusCode", "STATUS_CODE"),
        ("StatusName", "STATUS_NAME"),
        ("FundCode", "FUND_CODE"),
        ("GrossAmount", "GROSS_AMOUNT"),
        ("NetAmount", "NET_AMOUNT")
    };

    [Inject] private IFinancialAidReportsService _financialAidReportsService { get; set; }

    [Inject] private IFundsService _fundService { get; set; }

    [Inject] private IStatusesService _statusService { get; set; }

    [Inject] private IAidYearsService aidYearService { get; set; }

    [Inject] private IUserProfileService userProfileService { get; set; }

    [Inject] private IInstitutionsService institutionService { get; set; }

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    int selectedInstitutionId { get; set; }
    /// <summary>
    /// Bounds for the two student start date pickers; Max of DateTime.MaxValue leaves them with no
    /// practical upper limit.
    /// </summary>
    public DateTime Min = new DateTime(1990, 1, 1, 8, 15, 0);
    public DateTime Max = DateTime.MaxValue;

    /// <summary>
    /// Evaluated once when the component is constructed, so the disbursement date pickers refuse
    /// dates earlier than one day before the page was created.
    /// </summary>
    public DateTime DisbDateMin = DateTime.Now.AddDays(-1);
    public DateTime DisbDateMax = DateTime.MaxValue;
    
    /// <summary>
    /// Created eagerly so the form has a model on its first render, before any data loads; the form
    /// and the preview request share this one instance.
    /// </summary>
    FinancialAidCashFlowSelections projectedCashFlowSelection { get; set; } = new();
    List<FinancialAidStudentDetails> projectedCashFlowDetails { get; set; } = new();
    List<InstitutionModel> institutions { get; set; } = new();
    List<AidYearListModel> years { get; set; } = new();
    List<StatusModel> _statusList = new();
    List<FundListModel> funds { get; set; } = new();
    /// <summary>
    /// Stays null until OnInitialized runs; Blazor calls OnInitialized before the first render, so
    /// BuildFormItems always sees it filled.
    /// </summary>
    List<SelectOptionModel> _disbursementStatusList { get; set; }

    /// <summary>
    /// Ids 1 to 4 are the values stored in DisbursementStatusIds when the user picks options; only
    /// the display names are localized.
    /// </summary>
    protected override void OnInitialized()
    {
        _disbursementStatusList = new List<SelectOptionModel>()
        {
            new SelectOptionModel()
            {
                Id = 1,
                Name = _loc["SCHEDULED"]
            },
            new SelectOptionModel()
            {
                Id = 2,
                Name = _loc["READY_TO_PAY"]
            },
            new SelectOptionModel()
            {
                Id = 3,
                Name = _loc["PAID"]
            }
            , new SelectOptionModel()
            {
                Id = 4,
                Name =  _loc["CANCELED"]
            }
        };
    }

    /// <summary>
    /// The awaits run one after another, and Blazor may render once while they are still pending,
    /// so the multi-selects can briefly show empty lists before a second render after completion.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var institutionPreference = await userProfileService.GetPreferenceAsync("Institution", "0");
        institutions = await institutionService.GetListAsync();
        // GetIntValue yields a nullable int; a missing or non-numeric preference falls back to 0,
        // which is also the default passed to GetPreferenceAsync.
        selectedInstitutionId = institutionPreference.GetIntValue() ?? 0;
        years = await aidYearService.GetListAsync();
        var statusList = await _statusService.GetListAsync();
        // Sorted by Name so the status multi-select lists options alphabetically.
        _statusList = statusList.OrderBy(o => o.Name).ToList();
        funds = await _fundService.GetListAsync(true, 0);
    }

    /// <summary>
    /// Invoked through an EventCallback bound to this component, so Blazor re-renders after the
    /// first await and again when the handler finishes. Setting showReport to false first removes
    /// the old grid while the new rows load, and the list is replaced wholesale rather than
    /// mutated.
    /// </summary>
    private async Task HandlePreviewButtonClick()
    {
        showReport = false;
        loaderText = _loc["LOADING_IPEDS_SURVEY"];
        loaderVisible = true;
        projectedCashFlowDetails = await _financialAidReportsService.GetProjectedCashFlowbyFundDetails(projectedCashFlowSelection);
        showReport = true;
        loaderVisible = false;
    }

    private bool loaderVisible { get; set; }
    private string loaderText { get; set; }

    private bool showReport { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals, as Blazor's diff expects; each RenderFragment lambda
    /// starts its own numbering from 0. The card holding the selection form is always rendered,
    /// while the loader and results tab exist only while showReport is true.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        // The lambda is cast to RenderFragment so the ChildContent attribute receives a render
        // delegate instead of being treated as a plain value.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header => header.AddContent(0, _loc["PROJECTED_CASH_FLOW_BY_FUND"].Value)));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)BuildSelectionForm);
            card.CloseComponent();
        }));
        builder.CloseComponent();

        if (showReport)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "pt-2");
            builder.OpenComponent<TelerikLoaderContainer>(6);
            builder.AddComponentParameter(7, "Size", "md");
            builder.AddComponentParameter(8, "Visible", loaderVisible);
            builder.AddComponentParameter(9, "ThemeColor", "primary");
            builder.AddComponentParameter(10, "OverlayThemeColor", "dark");
            builder.AddComponentParameter(11, "LoaderPosition", LoaderPosition.Start);
            builder.AddComponentParameter(12, "Text", loaderText);
            builder.AddComponentParameter(13, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();
            builder.OpenComponent<TelerikTabStrip>(14);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<TabStripTab>(0);
                tabs.AddComponentParameter(1, "Title", _loc["PROJECTED_CASH_FLOW_BY_FUND_DETAILS"].Value);
                tabs.AddAttribute(2, "ChildContent", (RenderFragment)BuildDetailsGrid);
                tabs.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The DataAnnotationsValidator checks the validation attributes on the selection model, and
    /// TelerikValidationSummary lists any failures. The items are laid out in two columns.
    /// </summary>
    private void BuildSelectionForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        builder.AddComponentParameter(1, "Model", projectedCashFlowSelection);
        builder.AddComponentParameter(2, "Columns", 2);
        builder.AddComponentParameter(3, "ColumnSpacing", "20px");
        builder.AddAttribute(4, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(0);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(1);
            validation.CloseComponent();
        }));
        builder.AddAttribute(5, "FormItems", (RenderFragment)BuildFormItems);
        builder.AddAttribute(6, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<TelerikButton>(0);
            buttons.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePreviewButtonClick));
            // A plain button rather than a submit button, so a click calls
            // HandlePreviewButtonClick directly instead of going through the form's submit
            // handling.
            buttons.AddComponentParameter(2, "ButtonType", ButtonType.Button);
            buttons.AddComponentParameter(3, "ThemeColor", "primary");
            buttons.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["PREVIEW_REPORT"].Value)));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each item gets its own region sequence, so the helpers can number their contents from 0.
    /// Every input receives the current value, a setter lambda that writes back into the selection,
    /// and an expression naming that same property for the form's validation.
    /// </summary>
    private void BuildFormItems(RenderTreeBuilder builder)
    {
        AddFormItem(builder, 0, item =>
        {
            AddLabel(item, 0, "selectedInst", "INSTITUTION", true);
            AddMultiSelect(item, 1, "selectedInst", institutions, projectedCashFlowSelection.InstitutionIds,
                value => projectedCashFlowSelection.InstitutionIds = value, () => projectedCashFlowSelection.InstitutionIds);
        });
        AddFormItem(builder, 1, item =>
        {
            AddLabel(item, 0, "selectedYear", "AWARD_YEAR", false);
            // The award year label is added without its inner marker, and the asterisk is placed
            // after the label element instead.
            item.AddMarkupContent(1, RequiredMarker);
            AddMultiSelect(item, 2, "selectedYear", years, projectedCashFlowSelection.AidYears,
                value => projectedCashFlowSelection.AidYears = value, () => projectedCashFlowSelection.AidYears);
        });
        AddFormItem(builder, 2, item =>
        {
            AddLabel(item, 0, "selectedYear", "STUDENT_STATUS", true);
            AddMultiSelect(item, 1, "status", _statusList, projectedCashFlowSelection.StudentStatuses,
                value => projectedCashFlowSelection.StudentStatuses = value, () => projectedCashFlowSelection.StudentStatuses);
        });
        AddFormItem(builder, 3, item =>
        {
            AddLabel(item, 0, "selectedYear", "STUDENT_STARTDATE_LOW", true);
            AddDatePicker(item, 1, "startDate", Min, Max, projectedCashFlowSelection.StudentStartEDateLow,
                value => projectedCashFlowSelection.StudentStartEDateLow = value, () => projectedCashFlowSelection.StudentStartEDateLow);
        });
        AddFormItem(builder, 4, item =>
        {
            AddLabel(item, 0, "selectedYear", "STUDENT_STARTDATE_HIGH", true);
            AddDatePicker(item, 1, "endDate", Min, Max, projectedCashFlowSelection.StudentStartDateHigh,
                value => projectedCashFlowSelection.StudentStartDateHigh = value, () => projectedCashFlowSelection.StudentStartDateHigh);
        });
        AddFormItem(builder, 5, item =>
        {
            AddLabel(item, 0, "selectedInst", "FUNDS", true);
            AddMultiSelect(item, 1, "selectedInst", funds, projectedCashFlowSelection.Funds,
                value => projectedCashFlowSelection.Funds = value, () => projectedCashFlowSelection.Funds);
        });
        AddFormItem(builder, 6, item =>
        {
            AddLabel(item, 0, "selectedInst", "DISBURSEMENT_STATUS", true);
            AddMultiSelect(item, 1, "selectedInst", _disbursementStatusList, projectedCashFlowSelection.DisbursementStatusIds,
                value => projectedCashFlowSelection.DisbursementStatusIds = value, () => projectedCashFlowSelection.DisbursementStatusIds);
        });
        AddFormItem(builder, 7, item =>
        {
            AddLabel(item, 0, "selectedYear", "DISBURSEMENT_DATE_LOW", true);
            AddDatePicker(item, 1, "startDate", DisbDateMin, DisbDateMax, projectedCashFlowSelection.DisbursementScheduleDateLow,
                value => projectedCashFlowSelection.DisbursementScheduleDateLow = value, () => projectedCashFlowSelection.DisbursementScheduleDateLow);
        });
        AddFormItem(builder, 8, item =>
        {
            AddLabel(item, 0, "selectedYear", "DISBURSEMENT_DATE_HIGH", true);
            AddDatePicker(item, 1, "endDate", DisbDateMin, DisbDateMax, projectedCashFlowSelection.DisbursementScheduleDateHigh,
                value => projectedCashFlowSelection.DisbursementScheduleDateHigh = value, () => projectedCashFlowSelection.DisbursementScheduleDateHigh);
        });
    }

    /// <summary>
    /// OpenRegion starts a fresh sequence scope, so the sequence numbers inside the template never
    /// clash with those of sibling items.
    /// </summary>
    private void AddFormItem(RenderTreeBuilder builder, int sequence, RenderFragment template)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Template", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// markerInside true appends RequiredMarker inside the label element; false produces a bare
    /// label.
    /// </summary>
    private void AddLabel(RenderTreeBuilder builder, int sequence, string forId, string textKey, bool markerInside)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", forId);
        builder.AddContent(2, _loc[textKey].Value);
        if (markerInside)
        {
            builder.AddMarkupContent(3, RequiredMarker);
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// TItem is bound by the strings "Name" and "Id", so any list passed here must expose a Name
    /// property for display and an int Id property for the value.
    /// </summary>
    private void AddMultiSelect<TItem>(RenderTreeBuilder builder, int sequence, string id, List<TItem> data, List<int> value,
        Action<List<int>> setValue, Expression<Func<List<int>>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikMultiSelect<TItem, int>>(0);
        builder.AddComponentParameter(1, "Id", id);
        builder.AddComponentParameter(2, "Data", data);
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        // AutoClose false keeps the dropdown open after each pick so several options can be chosen
        // in one go.
        builder.AddComponentParameter(5, "AutoClose", false);
        builder.AddComponentParameter(6, "Value", value);
        // The EventCallback targets this component, so Blazor re-renders the page after setValue
        // writes the new list into the selection.
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(8, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Binds a non-nullable DateTime, so a field always holds a date; min and max restrict which
    /// days the picker offers.
    /// </summary>
    private void AddDatePicker(RenderTreeBuilder builder, int sequence, string id, DateTime min, DateTime max, DateTime value,
        Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikDatePicker<DateTime>>(0);
        builder.AddComponentParameter(1, "Id", id);
        builder.AddComponentParameter(2, "Format", DateFormat);
        builder.AddComponentParameter(3, "Min", min);
        builder.AddComponentParameter(4, "Max", max);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(7, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shows projectedCashFlowDetails 25 rows per page, with single-row selection and sortable,
    /// resizable, reorderable columns.
    /// </summary>
    private void BuildDetailsGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikGrid<FinancialAidStudentDetails>>(2);
        builder.AddComponentParameter(3, "Pageable", true);
        builder.AddComponentParameter(4, "Sortable", true);
        builder.AddComponentParameter(5, "Resizable", true);
        builder.AddComponentParameter(6, "PageSize", 25);
        builder.AddComponentParameter(7, "Reorderable", true);
        builder.AddComponentParameter(8, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(9, "Data", projectedCashFlowDetails);
        builder.AddComponentParameter(10, "GridToolBarTemplate", (RenderFragment)(toolbar =>
        {
            // The toolbar spacer pushes the export button and search box that follow to the far
            // end of the toolbar.
            toolbar.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
            toolbar.OpenComponent<GridCommandButton>(1);
            toolbar.AddComponentParameter(2, "Command", "ExcelExport");
            toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(icon => icon.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridSearchBox>(4);
            // The search box waits 200 ms after the last keystroke before it filters rows.
            toolbar.AddComponentParameter(5, "DebounceDelay", 200);
            toolbar.CloseComponent();
        }));
        builder.AddComponentParameter(11, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddComponentParameter(1, "FileName", "studentfirst-projectedcashflowbyfund-export");
            // AllPages true exports every row in the data, not only the page currently shown.
            export.AddComponentParameter(2, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddComponentParameter(12, "GridColumns", (RenderFragment)(columns =>
        {
            // Each pass reuses sequence numbers 0 to 2, which the diff accepts for content
            // repeated in a loop; the titles come from the localizer at render time.
            foreach (var column in DetailColumns)
            {
                columns.OpenComponent<GridColumn>(0);
                columns.AddComponentParameter(1, "Field", column.Field);
                columns.AddComponentParameter(2, "Title", _loc[column.Title].Value);
                columns.CloseComponent();
            }
            // Numbered after the loop's range, so this column's frames keep their own sequence
            // numbers.
            columns.OpenComponent<GridColumn>(3);
            columns.AddComponentParameter(4, "Field", "ScheduledDate");
            columns.AddComponentParameter(5, "Title", _loc["SCHEDULED_DATE"].Value);
            // The template context arrives as object and is cast to the row type. Field is still
            // set so sorting and export use the raw ScheduledDate value while the cell shows the
            // text below.
            columns.AddAttribute(6, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as FinancialAidStudentDetails;
                cell.OpenElement(0, "span");
                // ToShortDateString follows the current culture, so this cell may format dates
                // differently from the MM-dd-yyyy pickers.
                cell.AddContent(1, item.ScheduledDate.ToShortDateString());
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
