/*
 * Shows one revenue recognition batch, chosen by the route's BatchId, as a Telerik grid of its
 * detail earnings, and lets the user post or cancel that batch. OnInitializedAsync and the Refresh
 * button call ShowSummaryItem, which fetches the batch summary with its details from the
 * StudentAccountsAPI client and stores them in selectedBatch and _detailData. The render methods
 * read that shared state on every render. The showPostBatch and showCancelBatch flags switch
 * BuildRenderTree between the grid card and a confirmation form. Each form's submit handler sends
 * a PUT with a new status code and then reloads the batch or returns to the list.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.RevenueRecognition;

[Route("/studentaccounts/revenuerecognition/{BatchId:int}")]
public partial class RevenueRecognitionBatchDetail: ComponentBase
{
    /// <summary>
    /// Used by both submit handlers to report success, failure or a missing batch, so an ancestor
    /// must cascade it before either form is submitted.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }

    [Inject]
    private NavigationManager? _navigationManager { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings>? _loc { get; set; }

    [Inject]
    private IHttpClientFactory? _httpClientFactory { get; set; }

    /// <summary>
    /// Cascaded from an ancestor; when true, RenderGridToolBar leaves out the Post and Cancel
    /// buttons, so neither confirmation form can be reached from this page.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Parameter]
    public int BatchId { get; set; }

    /// <summary>
    /// Holds a copy of selectedBatch.Details made in ShowSummaryItem, and the grid's Data parameter
    /// is bound to it.
    /// </summary>
    private List<RevenueRecognitionDetailModel> _detailData { get; set; } = new();

    /// <summary>
    /// Stays null until ShowSummaryItem finishes its first load; RenderBatchHeader draws nothing
    /// and the Post and Cancel buttons stay disabled while it is null.
    /// </summary>
    private RevenueRecognitionSummaryModel? selectedBatch { get; set; } = null;

    /// <summary>
    /// Filled in OnInitializedAsync with two localized choices, codes "T" and "D".
    /// </summary>
    private List<SelectOptionModel> dateOptions { get; set; } = new List<SelectOptionModel>();

    /// <summary>
    /// Serves as the grid's starting page size and as the threshold ShowSummaryItem uses to decide
    /// whether paging is turned on.
    /// </summary>
    private int pageSize { get; set; } = 15;
    private bool pageable { get; set; }

    /// <summary>
    /// Recomputed on each load from the batch status: in-cell editing only for status "O",
    /// otherwise none.
    /// </summary>
    private GridEditMode gridEditMode { get; set; } = GridEditMode.Incell;

    private bool showCancelBatch { get; set; } = false;

    private bool showPostBatch { get; set; } = false;

    /// <summary>
    /// Starts as a placeholder instance and is replaced by the component reference captured in
    /// RenderBatchGrid, so Rebind in ShowSummaryItem reaches the grid that is actually rendered.
    /// </summary>
    private TelerikGrid<RevenueRecognitionDetailModel> gridRef { get; set; } = new();

    /// <summary>
    /// Page sizes offered by the grid pager; in Telerik's pager the null entry is the option that
    /// shows all rows on one page.
    /// </summary>
    private List<int?> _gridPageSizes
        => new() { 15, 30, 50, 100, null };

    // Rendering -------------------------------------------------------------------------------
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The page has one outer div with three conditional cards. The flag handlers keep at most
        // one of showPostBatch and showCancelBatch true, so one card is shown at a time. Each
        // branch uses its own sequence numbers, 2 to 9, 10 to 17 and 18 to 25, so the diff treats
        // the cards as different content when the view switches.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        if (!showPostBatch && !showCancelBatch)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "py-4");
            builder.OpenComponent<TelerikCard>(4);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(6);
                card.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderBatchHeader);
                card.CloseComponent();
                card.OpenComponent<CardBody>(8);
                card.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderBatchGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The confirmation cards reuse ActionHeader, which reads selectedBatch.Id, so they are
        // reached only after a batch has loaded.
        if (showPostBatch)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "py-4");
            builder.OpenComponent<TelerikCard>(12);
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(14);
                card.AddComponentParameter(15, "ChildContent", ActionHeader(FontIcon.Check, "POST_BATCH"));
                card.CloseComponent();
                card.OpenComponent<CardBody>(16);
                card.AddComponentParameter(17, "ChildContent", (RenderFragment)RenderPostBatchForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (showCancelBatch)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "py-4");
            builder.OpenComponent<TelerikCard>(20);
            builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(22);
                card.AddComponentParameter(23, "ChildContent", ActionHeader(FontIcon.Cancel, "CANCEL_BATCH"));
                card.CloseComponent();
                card.OpenComponent<CardBody>(24);
                card.AddComponentParameter(25, "ChildContent", (RenderFragment)RenderCancelBatchForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderBatchHeader(RenderTreeBuilder builder)
    {
        // Returns early so nothing renders in the header before ShowSummaryItem has set the batch.
        if (selectedBatch == null)
        {
            return;
        }

        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "h5");
        builder.AddContent(2, _loc!["REVENUE_RECOGNITION_BATCH_NUMBER"].Value);
        builder.AddContent(3, " ");
        // The "00000000" format zero-pads the id to eight digits, so id 42 shows as "00000042".
        builder.AddContent(4, selectedBatch.Id.ToString("00000000"));
        builder.CloseElement();
        builder.AddMarkupContent(5, "<span class=\"h5\"> &nbsp;  </span>");
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "h5");
        builder.AddContent(8, _loc!["STATUS"].Value);
        builder.AddContent(9, " ");
        builder.AddContent(10, selectedBatch.StatusName);
        builder.CloseElement();
    }

    private void RenderBatchGrid(RenderTreeBuilder builder)
    {
        // Sorting, grouping, column resizing and the filter menu are all on. Paging follows the
        // pageable flag, and a single row can be selected.
        builder.OpenComponent<TelerikGrid<RevenueRecognitionDetailModel>>(0);
        builder.AddComponentParameter(1, "Sortable", true);
        builder.AddComponentParameter(2, "Groupable", true);
        builder.AddComponentParameter(3, "Resizable", true);
        builder.AddComponentParameter(4, "Pageable", pageable);
        builder.AddComponentParameter(5, "PageSize", pageSize);
        builder.AddComponentParameter(6, "Data", _detailData);
        builder.AddComponentParameter(7, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(8, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(9, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(10);
            settings.AddComponentParameter(11, "InputType", PagerInputType.Input);
            settings.AddComponentParameter(12, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        builder.AddComponentParameter(13, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(14);
            export.AddComponentParameter(15, "FileName", "studentfirst-revenuerecognition-export");
            // AllPages makes the Excel export include every row of _detailData, not only the page
            // shown.
            export.AddComponentParameter(16, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddComponentParameter(17, "GridAggregates", (RenderFragment)(aggregates =>
        {
            // The Sum aggregate on Earnings supplies the context.Sum values that the group footer
            // and grid footer of the Amount column display.
            aggregates.OpenComponent<GridAggregate>(18);
            aggregates.AddComponentParameter(19, "Field", nameof(RevenueRecognitionDetailModel.Earnings));
            aggregates.AddComponentParameter(20, "Aggregate", GridAggregateType.Sum);
            aggregates.CloseComponent();
        }));
        builder.AddComponentParameter(21, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
        builder.AddComponentParameter(22, "NoDataTemplate", (RenderFragment)(noData =>
        {
            noData.OpenElement(23, "span");
            noData.AddContent(24, _loc!["NO_DEFERRED_REVENUE_ITEMS_FOUND_TO_EARN"].Value);
            noData.CloseElement();
        }));
        builder.AddComponentParameter(25, "GridColumns", (RenderFragment)RenderGridColumns);
        // Captures the live grid into gridRef after each render, so later Rebind calls reach this
        // instance.
        builder.AddComponentReferenceCapture(26, grid => gridRef = (TelerikGrid<RevenueRecognitionDetailModel>)grid);
        builder.CloseComponent();
    }

    private void RenderGridToolBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikButton>(0);
        // The Back button is always shown, even in read-only mode, and goes to the batch list
        // route.
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
        builder.AddComponentParameter(2, "Icon", FontIcon.ArrowLeft);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, _loc!["BACK_TO_LIST"].Value)));
        builder.CloseComponent();

        if (!isReadonly)
        {
            builder.AddMarkupContent(5, "<span>&nbsp;  </span>");

            builder.OpenComponent<TelerikButton>(6);
            builder.AddComponentParameter(7, "Icon", FontIcon.Check);
            // Post is enabled only when a batch has loaded and its status code is "O".
            builder.AddComponentParameter(8, "Enabled", selectedBatch != null && selectedBatch.StatusCode == "O");
            builder.AddComponentParameter(9, "Title", _loc!["COMPLETE_AND_POST_THIS_BATCH"].Value);
            builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, _loc!["POST_BATCH"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(13);
            builder.AddComponentParameter(14, "Icon", FontIcon.Cancel);
            // Cancel is enabled for status codes "O" or "N", a wider set than Post accepts.
            builder.AddComponentParameter(15, "Enabled", selectedBatch != null && (selectedBatch.StatusCode == "O" || selectedBatch.StatusCode == "N"));
            builder.AddComponentParameter(16, "Title", _loc!["CANCEL_THIS_BATCH"].Value);
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, _loc!["CANCEL_BATCH"].Value)));
            builder.CloseComponent();

            builder.AddMarkupContent(20, "<span>&nbsp;  </span>");
        }

        // The k-toolbar-spacer span pushes the export, search and refresh controls to the right
        // end of the toolbar.
        builder.AddMarkupContent(21, "<span class=\"k-toolbar-spacer\"></span>");

        builder.OpenComponent<GridCommandButton>(22);
        builder.AddComponentParameter(23, "Command", "ExcelExport");
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(25, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(26);
        // The 200 ms debounce delays the grid search until typing pauses, so the search does not
        // rerun on every keystroke.
        builder.AddComponentParameter(27, "DebounceDelay", 200);
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(28);
        builder.AddComponentParameter(29, "Title", _loc!["REFRESH"].Value);
        // Refresh reloads the batch from the API, not only the grid view, by way of
        // HandleRefreshClick and ShowSummaryItem.
        builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(32, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Editable", false);
        builder.AddComponentParameter(2, "Field", "FullName");
        builder.AddComponentParameter(3, "Title", _loc!["STUDENT_NAME"].Value);
        builder.AddComponentParameter(4, "Template", (RenderFragment<object>)(context => cell =>
        {
            // Telerik passes the row as object, so the cell casts it back to the detail model. The
            // button passes that row's StudentId to HandleDetailItemClick, which opens the
            // student's earnings page.
            var item = context as RevenueRecognitionDetailModel;
            cell.OpenElement(5, "span");
            cell.OpenElement(6, "button");
            cell.AddAttribute(7, "style", "cursor: pointer; white-space: nowrap;");
            cell.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemClick(item!.StudentId)));
            cell.AddAttribute(9, "class", "btn btn-link");
            cell.AddContent(10, item!.FullName);
            cell.CloseElement();
            cell.CloseElement();
        }));
        builder.CloseComponent();

        // Each helper call reserves sequence numbers base to base plus 4. The bases step by 10, so
        // the ranges never overlap. For example, 20 uses 20 to 24 and 70 uses 70 to 74, and the
        // Amount column then starts at 80.
        AddReadOnlyColumn(builder, 20, "StudentIdentifier", "STUDENT_NUMBER", FilterMenuType.Menu);
        AddReadOnlyColumn(builder, 30, "StatusName", "STUDENT_STATUS", FilterMenuType.CheckBoxList);
        AddReadOnlyColumn(builder, 40, "ProgramName", "PROGRAM", FilterMenuType.CheckBoxList);
        AddReadOnlyColumn(builder, 50, "CampusName", "CAMPUS", FilterMenuType.CheckBoxList);
        AddReadOnlyColumn(builder, 60, "TransactionType", "TYPE", FilterMenuType.CheckBoxList);
        // Passing null leaves the column on the grid's default filter menu type.
        AddReadOnlyColumn(builder, 70, "TermName", "TERMNAME", null);

        builder.OpenComponent<GridColumn>(80);
        builder.AddComponentParameter(81, "TextAlign", ColumnTextAlign.Right);
        builder.AddComponentParameter(82, "Width", "150px");
        builder.AddComponentParameter(83, "Editable", true);
        builder.AddComponentParameter(84, "Field", "Earnings");
        builder.AddComponentParameter(85, "Title", _loc!["AMOUNT"].Value);
        builder.AddComponentParameter(86, "Template", (RenderFragment<object>)(context => cell =>
        {
            var e = context as RevenueRecognitionDetailModel;
            cell.OpenElement(87, "span");
            // The "C" format renders the amount as currency using the current culture's symbol and
            // decimals.
            cell.AddContent(88, e!.Earnings.ToString("C"));
            cell.CloseElement();
        }));
        builder.AddComponentParameter(89, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => footer =>
        {
            footer.OpenElement(90, "span");
            footer.AddAttribute(91, "style", "float: right;");
            // GetValueOrDefault shows zero currency when the aggregate has no sum for the group,
            // for example an empty group.
            footer.AddContent(92, context.Sum.GetValueOrDefault().ToString("C"));
            footer.CloseElement();
        }));
        builder.AddComponentParameter(93, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => footer =>
        {
            footer.OpenElement(94, "span");
            footer.AddAttribute(95, "style", "float: right;");
            footer.AddContent(96, context.Sum.GetValueOrDefault().ToString("C"));
            footer.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds a non-editable column whose title is looked up in the localizer by titleKey.
    /// FilterMenuType is set only when a value is given, so the sequence slot base plus 4 is used
    /// only in that case.
    /// </summary>
    private void AddReadOnlyColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, FilterMenuType? filterMenuType)
    {
        builder.OpenComponent<GridColumn>(sequence);
        builder.AddComponentParameter(sequence + 1, "Editable", false);
        builder.AddComponentParameter(sequence + 2, "Field", field);
        builder.AddComponentParameter(sequence + 3, "Title", _loc![titleKey].Value);
        if (filterMenuType.HasValue)
        {
            builder.AddComponentParameter(sequence + 4, "FilterMenuType", filterMenuType);
        }
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the confirmation card header from an icon, a localized title and the batch id. The id
    /// is padded to six digits here, so id 42 shows as "000042". It dereferences selectedBatch, so
    /// it must only render after a batch has loaded.
    /// </summary>
    private RenderFragment ActionHeader(FontIcon icon, string titleKey) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "h5");
        builder.OpenComponent<TelerikFontIcon>(2);
        builder.AddComponentParameter(3, "Icon", (FontIcon?)icon);
        builder.CloseComponent();
        builder.AddContent(4, "  ");
        builder.AddContent(5, _loc![titleKey].Value);
        builder.CloseElement();
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "h5");
        builder.AddContent(8, "\u00A0 ");
        builder.AddContent(9, selectedBatch!.Id.ToString("000000"));
        builder.CloseElement();
    };

    private void RenderPostBatchForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        // The form edits selectedBatch directly. DataAnnotationsValidator checks that model's
        // annotations before OnValidSubmit calls HandlePostSelectedBatch.
        builder.AddComponentParameter(1, "Model", selectedBatch);
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePostSelectedBatch));
        builder.AddComponentParameter(3, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(4);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(5);
            validation.CloseComponent();
        }));
        builder.AddComponentParameter(6, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(7);
            items.AddComponentParameter(8, "Columns", 2);
            items.AddComponentParameter(9, "ColumnSpacing", "20px");
            items.AddComponentParameter(10, "LabelText", _loc!["POSTING_ENTRIES"].Value);
            items.AddComponentParameter(11, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(12);
                group.AddComponentParameter(13, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(14, "div");
                    item.AddContent(15, _loc!["THE_SELECTED_REVENUE_BATCH_WILL_BE_MARKED_AS_POSTED"].Value);
                    item.CloseElement();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.AddComponentParameter(16, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(17);
            buttons.AddComponentParameter(18, "isReadonly", false);
            // Cancelling the form clears both flags through HandleCancelActionClick, which brings
            // back the batch grid without calling the API.
            buttons.AddComponentParameter(19, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderCancelBatchForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        builder.AddComponentParameter(1, "Model", selectedBatch);
        // This form has no validator component, so submitting it goes straight to
        // HandleCancelSelectedBatch.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCancelSelectedBatch));
        builder.AddComponentParameter(3, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormItem>(4);
            items.AddComponentParameter(5, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(6, "span");
                item.AddContent(7, _loc!["THE_BATCH_AND_ALL_DETAIL_EARNINGS_TRANSACTIONS_WILL_BE_CANCELED"].Value);
                item.CloseElement();
            }));
            items.CloseComponent();
        }));
        builder.AddComponentParameter(8, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(9);
            // The error theme color and the custom save text mark the primary button as the step
            // that cancels the batch.
            buttons.AddComponentParameter(10, "PrimaryButtonThemeColor", "error");
            buttons.AddComponentParameter(11, "SaveButtonText", "Continue - Cancel Batch");
            buttons.AddComponentParameter(12, "isReadonly", false);
            buttons.AddComponentParameter(13, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();
    }

    // Life cycle events -----------------------------------------------------------------------
    protected async override Task OnInitializedAsync()
    {
        // The option names come from the localizer, so they follow the current UI culture.
        dateOptions = new List<SelectOptionModel>
        {
            new SelectOptionModel() { Code = "T", Name = _loc!["TRANSACTION_PERIOD_START_DATE"] },
            new SelectOptionModel() { Code = "D", Name = _loc!["DATE_ENTERED_HERE"] }
        };
        // The first load runs during initialization. Until it finishes, the grid renders with the
        // empty _detailData and the header renders nothing.
        await ShowSummaryItem(BatchId);
    }

    // Events ----------------------------------------------------------------------------------

    private async Task ShowSummaryItem(int id)
    {
        // Both flags are cleared first, so any reload, including one after a post or cancel,
        // returns the page to the grid view.
        showCancelBatch = false;
        showPostBatch = false;

        var client = _httpClientFactory!.CreateClient("StudentAccountsAPI");
        // GetFromJsonAsync throws HttpRequestException on a non-success status, so a missing batch
        // or a server error ends this method before any state changes.
        var result = await client.GetFromJsonAsync<RevenueRecognitionSummaryModel>($"RevenueRecognitionProcess/Summaries/{id}");
        selectedBatch = result!;

        // Copies the details into a new list, so _detailData no longer shares its list object with
        // selectedBatch.
        _detailData = new List<RevenueRecognitionDetailModel>(selectedBatch.Details);
        // Paging turns on only when there are more rows than one page holds. With pageSize 15, 15
        // rows give no pager and 16 rows give one.
        pageable = _detailData.Count > pageSize;

        gridEditMode = selectedBatch.StatusCode == "O" ? GridEditMode.Incell : GridEditMode.None;

        // Rebind makes the grid read its Data again, so the newly loaded rows appear even though
        // the grid instance is reused.
        gridRef?.Rebind();
    }

    private async Task HandleRefreshClick()
    {
        await ShowSummaryItem(BatchId);
    }

    private void HandleDetailItemClick(int id)
    {
        // The path has no leading slash, so NavigationManager resolves it against the app's base
        // URI.
        _navigationManager!.NavigateTo($"students/{id}/earnings");
    }

    private async Task HandleCancelSelectedBatch()
    {
        if (selectedBatch == null)
        {
            notifier!.ShowWarning($"Batch Id not found");
            return;
        }

        // Sends a new summary with only the id, status "X" and the current time as DateCompleted,
        // not the edited selectedBatch.
        var saveItem = new RevenueRecognitionSummaryModel
        {
            Id = selectedBatch.Id,
            StatusCode = "X",
            DateCompleted = DateTimeOffset.Now
        };
        var client = _httpClientFactory!.CreateClient("StudentAccountsAPI");
        // Both the route and the body carry the same batch id.
        var response = await client.PutAsJsonAsync($"RevenueRecognitionProcess/Summaries/{selectedBatch.Id}", saveItem);

        if (response.IsSuccessStatusCode)
        {
            notifier!.ShowSuccess(_loc!["BATCH_CANCELED"]);
            // After a successful cancel, the batch is reloaded and then the user is sent to the
            // list, so the reload's result is not shown on this page.
            await ShowSummaryItem(saveItem.Id);
            showCancelBatch = false;
            _navigationManager!.NavigateTo("/studentaccounts/revenuerecognition");
        }
        else
        {
            // On failure the response body text is shown in the error notification, and the cancel
            // form stays open so the user can retry or go back.
            var errorResult = await response.Content.ReadAsStringAsync();
            notifier!.ShowError(_loc!["CANCEL_BATCH_FAILED"], errorResult);
        }
    }

    private void HandleGoBackClick()
    {
        _navigationManager!.NavigateTo("/studentaccounts/revenuerecognition");
    }

    private void HandlePrintReportClick()
    {
        // Does nothing until a batch has loaded, because the report route needs the batch id.
        if (selectedBatch == null)
        {
            return;
        }
        _navigationManager!.NavigateTo($"/studentaccounts/revenuerecognition/{selectedBatch.Id}/report");
    }

    /// <summary>
    /// Opening the post form clears the cancel flag first, so only one confirmation card renders at
    /// a time.
    /// </summary>
    private void HandlePostBatchClick()
    {
        if (selectedBatch == null)
        {
            return;
        }
        showCancelBatch = false;
        showPostBatch = true;
    }

    /// <summary>
    /// Opening the cancel form clears the post flag first. The toolbar enables this button only
    /// when a batch has loaded.
    /// </summary>
    private void HandleCancelBatchClick()
    {
        showPostBatch = false;
        showCancelBatch = true;
    }

    /// <summary>
    /// Clearing both flags makes BuildRenderTree draw the grid card again.
    /// </summary>
    private void HandleCancelActionClick()
    {
        showPostBatch = false;
        showCancelBatch = false;
    }

    private async Task HandlePostSelectedBatch()
    {
        if (selectedBatch == null)
        {
            notifier!.ShowWarning($"Batch Id not found");
            return;
        }

        // Posting sends status "C" with the current time in a new summary. The local selectedBatch
        // is only updated by the reload that follows success.
        var saveItem = new RevenueRecognitionSummaryModel
        {
            Id = selectedBatch.Id,
            StatusCode = "C",
            DateCompleted = DateTimeOffset.Now
        };

        // Keeps the status sent, and the failure branch writes it back onto saveItem.
        var saveStatus = saveItem.StatusCode;
        var client = _httpClientFactory!.CreateClient("StudentAccountsAPI");
        var response = await client.PutAsJsonAsync($"RevenueRecognitionProcess/Summaries/{selectedBatch.Id}", saveItem);

        if (response.IsSuccessStatusCode)
        {
            notifier!.ShowSuccess(_loc!["BATCH_POSTED"]);
            // On success the batch is reloaded, which also clears both flags, so the grid shows
            // the posted status and Post is disabled for the next render.
            await ShowSummaryItem(saveItem.Id);
            showPostBatch = false;
        }
        else
        {
            saveItem.StatusCode = saveStatus;
            // On failure the response body text is shown in the error notification, and the post
            // form stays open.
            var errorResult = await response.Content.ReadAsStringAsync();
            notifier!.ShowError(_loc!["BATCH_POST_FAILED"], errorResult);
        }
    }

}
