/*
 * Shows a card that switches between a criteria form and a batch preview grid, driven by the
 * showPreview flag. On first load it fetches school codes and users to fill the form's combo
 * boxes. Submitting the form sets showPreview and posts the bound selection model to the batch
 * endpoint; an OK response replaces batchSummary, which the grid displays. While a post is
 * pending, cts is non-null, and the grid toolbar shows a loader and a cancel button instead of the
 * batch buttons. The render tree is built by hand in helper methods, and each helper is given its
 * own range of sequence numbers.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.InstitutionalReports.Sevis;
/// <summary>
/// The two route segments must parse as integers because of the :int constraints; they bind to
/// BatchId and ItemId below.
/// </summary>
[Route("/instreports/sevis/batches/{batchId:int}/{itemId:int}")]
public class SevisReportingItemDetail : ComponentBase
{
    [Parameter]
    public int BatchId { get; set; }
    [Parameter]
    public int ItemId { get; set; }
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [Inject]
    private IUsersService _userService { get; set; }
	[Inject]
	private IHttpClientFactory _httpClientFactory { get; set; }
	[Inject]
	private IJSRuntime _jsRuntime { get; set; }
	[Inject]
	private IUserProfileService userProfileService { get; set; }
    [Inject]
    private IInstitutionsService institutionService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }


    /// <summary>
    /// Both lists stay null until OnInitializedAsync finishes, so the first render can hand the
    /// combo boxes null Data.
    /// </summary>
    private List<SelectOptionModel> schoolCodes { get; set; }
    private List<UserListModel> userList { get; set; }
    /// <summary>
    /// Picks which body BuildRenderTree draws: false shows the selection form, true shows the batch
    /// preview grid.
    /// </summary>
    private bool showPreview { get; set; }
    /// <summary>
    /// Serves as the form's binding target and is also sent as the JSON body of every batch
    /// request.
    /// </summary>
    private SevisSelectionModel model { get; set; } = new SevisSelectionModel();
    /// <summary>
    /// Starts out as an empty model so the grid has a non-null Data list before any response
    /// arrives; only an OK response replaces it.
    /// </summary>
    private SevisBatchModel batchSummary { get; set; } = new SevisBatchModel();
    /// <summary>
    /// Kept in sync through PageSizeChanged, so a re-render passes the user's chosen size back to
    /// the grid instead of resetting it to 15.
    /// </summary>
    private int pageSize { get; set; } = 15;
    /// <summary>
    /// Set only after an OK response, so it refers to the selection that produced the current
    /// batchSummary.
    /// </summary>
    private SevisSelectionModel _lastSearchRequest { get; set; }
    /// <summary>
    /// The null entry shows up as the pager's "all rows" choice in the Telerik grid. Because the
    /// property is expression-bodied, each read builds a new list.
    /// </summary>
    private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };

    /// <summary>
    /// Blazor renders once at the first await, so the form can appear before either list is loaded.
    /// GetFromJsonAsync throws on a non-success status, and this method does not catch that.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        schoolCodes = await _httpClientFactory.CreateClient("CommunicationsAPI").GetFromJsonAsync<List<SelectOptionModel>>("Campuses/SevisSchoolCodes");
        userList = await _userService.GetListAsync();
    }

    /// <summary>
    /// Non-null only while a batch request is pending. BuildGridToolBar reads it to choose between
    /// the loader and the normal buttons.
    /// </summary>
    private CancellationTokenSource cts = null;
    private async Task RefreshList()
    {
        // Cancels any request still pending, so that only the most recent call can write
        // batchSummary.
        if (cts != null)
        {
            cts.Cancel();
        }
        cts = new CancellationTokenSource();

        try
        {
            // The token applies only to this POST. The body read that follows is not given the
            // token and cannot be cancelled.
            var response = await _httpClientFactory.CreateClient("CommunicationsAPI").PostAsJsonAsync("SevisReports/Batches", model, cts.Token);
            // Any status other than 200 leaves batchSummary and _lastSearchRequest as they were,
            // and shows no message.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                _lastSearchRequest = model;
                batchSummary = await response.Content.ReadFromJsonAsync<SevisBatchModel>();
            }
        }
        catch (OperationCanceledException)
        {
            // Returns without clearing cts. The canceller has already replaced it (a newer
            // RefreshList) or nulled it (HandleCancelProcessClick). Clearing it here would hide
            // the loader of the newer request.
            return;
        }
        // Once cts is null, the next render switches the toolbar from the loader back to the batch
        // buttons.
        cts = null;
    }
    /// <summary>
    /// showPreview is set before the await, so the render that happens during the request shows the
    /// preview with the loader. Until the response arrives, the grid still holds the previous
    /// batchSummary rows.
    /// </summary>
    private async Task HandlePreviewButtonClick()
    {
        showPreview = true;
        await RefreshList();
    }
    private void HandlePostBatchClick()
    {

    }
    /// <summary>
    /// Only returns to the form. batchSummary is kept, so the next preview shows the old rows until
    /// the new response replaces them.
    /// </summary>
    private void HandleCancelBatchClick()
    {
        showPreview = false;
    }
    private void HandleGoBackClick()
    {
        showPreview = false;
    }
    /// <summary>
    /// cts is non-null here because this button is rendered only in the toolbar branch where cts !=
    /// null. Cancelling makes the pending RefreshList return through its catch block.
    /// </summary>
    private void HandleCancelProcessClick()
    {
        cts.Cancel();
        cts = null;
        showPreview = false;
    }

    /// <summary>
    /// Draws a card whose header holds localized titles. The body chooses between the preview and
    /// the form on each render according to showPreview.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h5");
                header.AddContent(2, _loc["STUDENT_AND_EXCHANGE_VISITOR_INFORMATION_SYSTEM_SEVIS_REPORTING"].Value);
                header.CloseElement();
                header.AddMarkupContent(3, "\n            ");
                header.OpenComponent<CardTitle>(4);
                header.AddAttribute(5, "ChildContent", (RenderFragment)(title =>
                {
                    title.OpenElement(0, "span");
                    title.AddContent(1, _loc["SEVIS_REPORTS_AND_PROCESSING"].Value);
                    title.CloseElement();
                }));
                header.CloseComponent();
            }));
            card.CloseComponent();
            card.AddMarkupContent(2, "\n        ");
            card.OpenComponent<CardBody>(3);
            card.AddAttribute(4, "ChildContent", (RenderFragment)(body =>
            {
                // The return keeps the form from also being drawn beneath the preview.
                if (showPreview)
                {
                    BuildBatchPreview(body);
                    return;
                }
                BuildSelectionForm(body);
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(4, "\n\n\n\n");
        // The style block is emitted after the card on every render, whichever body is showing.
        builder.AddMarkupContent(5, "<style>\n    .fixed-font-report {\n        font-family: Courier;\n        font-size: 12pt;\n    }\n</style>");
    }

    /// <summary>
    /// Draws a title with the batch transaction number, then the grid inside a box sized to the
    /// viewport minus fixed rem offsets.
    /// </summary>
    private void BuildBatchPreview(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenElement(0, "span");
            title.AddContent(1, _loc["BATCH_TRANSACTION_NUMBER"].Value);
            title.AddContent(2, " ");
            title.AddContent(3, batchSummary.TransactionNumber);
            title.CloseElement();
        }));
        builder.CloseComponent();
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
        builder.OpenComponent<TelerikGrid<SevisBatchDetailModel>>(4);
        // Bound straight to the in-memory list, so paging, sorting, filtering and search run over
        // batchSummary.Data in the browser.
        builder.AddAttribute(5, "Data", batchSummary.Data);
        builder.AddAttribute(6, "Pageable", true);
        builder.AddAttribute(7, "Sortable", true);
        builder.AddAttribute(8, "Height", "100%");
        builder.AddAttribute(9, "Width", "100%");
        builder.AddAttribute(10, "Resizable", true);
        builder.AddAttribute(11, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(12, "Reorderable", true);
        builder.AddAttribute(13, "ShowColumnMenu", true);
        builder.AddAttribute(14, "PageSize", pageSize);
        // Writes the new size back into pageSize, which is passed in again on the next render.
        builder.AddAttribute(15, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
        builder.AddAttribute(16, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridPagerSettings>(0);
            settings.AddAttribute(1, "InputType", PagerInputType.Input);
            settings.AddAttribute(2, "PageSizes", _gridPageSizes);
            settings.CloseComponent();
        }));
        builder.AddAttribute(17, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddAttribute(1, "FileName", "sevisreport-export");
            // With AllPages set, the Excel export covers every row in Data, not just the current
            // page.
            export.AddAttribute(2, "AllPages", true);
            export.CloseComponent();
        }));
        // Both method groups are converted to RenderFragment, so the grid calls them each time it
        // renders its toolbar and columns.
        builder.AddAttribute(18, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
        builder.AddAttribute(19, "GridColumns", (RenderFragment)BuildGridColumns);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildGridToolBar(RenderTreeBuilder builder)
    {
        // While a request is pending, only the executing label, the loader and a cancel button are
        // drawn. The early return skips the batch buttons.
        if (cts != null)
        {
            builder.OpenElement(0, "span");
            builder.AddContent(1, _loc["EXECUTING"].Value);
            builder.AddContent(2, " \u00A0");
            builder.CloseElement();
            builder.AddMarkupContent(3, "\n                                ");
            builder.OpenComponent<TelerikLoader>(4);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n                                ");
            builder.OpenComponent<TelerikButton>(6);
            builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelProcessClick));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                content.AddContent(1, _loc["CANCEL"].Value);
            }));
            builder.CloseComponent();
            return;
        }

        // Numbering starts at 10 so that this branch's sequences never overlap the 0–8 used by the
        // pending branch in the same frame.
        builder.OpenComponent<TelerikButton>(10);
        builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
        builder.AddAttribute(12, "Icon", FontIcon.ArrowLeft);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(0, _loc["BACK_TO_SELECTION"].Value);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n                                ");
        builder.AddMarkupContent(15, "<span>&nbsp;  </span>\n                                ");
        builder.OpenComponent<TelerikButton>(16);
        builder.AddAttribute(17, "Icon", FontIcon.Check);
        builder.AddAttribute(18, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
        builder.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(0, _loc["POST_BATCH"].Value);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(21, "\n                                ");
        builder.OpenComponent<TelerikButton>(22);
        builder.AddAttribute(23, "Icon", FontIcon.Cancel);
        builder.AddAttribute(24, "Title", _loc["CANCEL_THIS_BATCH"].Value);
        builder.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
        builder.AddAttribute(26, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(0, _loc["CANCEL_BATCH"].Value);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(27, "\n                                <span class=\"k-toolbar-spacer\"></span>\n                                ");
        // The ExcelExport command uses the GridExcelExport settings given to the grid in
        // BuildBatchPreview.
        builder.OpenComponent<GridCommandButton>(28);
        builder.AddAttribute(29, "Command", "ExcelExport");
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "i");
            content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(2, "style", "color: green;");
            content.AddAttribute(3, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(31, "\n                                ");
        // The search box waits 200 ms after the last keystroke before it filters the grid.
        builder.OpenComponent<GridSearchBox>(32);
        builder.AddAttribute(33, "DebounceDelay", 200);
        builder.CloseComponent();
        builder.AddMarkupContent(34, "\n                                ");
        builder.OpenComponent<GridCommandButton>(35);
        builder.AddAttribute(36, "Title", _loc["REFRESH"].Value);
        // Refresh posts the current model again without changing showPreview, so the toolbar
        // switches to the loader until the new response is handled.
        builder.AddAttribute(37, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshList));
        builder.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
        }));
        builder.CloseComponent();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "StudentName");
        builder.AddAttribute(2, "Title", _loc["STUDENT_NAME"].Value);
        // The template receives each row as object and casts it back to SevisBatchDetailModel to
        // read StudentName.
        builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as SevisBatchDetailModel;
            cell.OpenElement(0, "span");
            cell.OpenElement(1, "button");
            cell.AddAttribute(2, "style", "cursor: pointer; white-space: nowrap;");
            cell.AddAttribute(3, "class", "btn btn-link");
            cell.AddContent(4, item.StudentName);
            cell.CloseElement();
            cell.CloseElement();
        }));
        builder.CloseComponent();
        // Sequence arguments go up by 4 because AddGridColumn uses four numbers. For example, 4
        // covers 4–7 and 8 covers 8–11, so the calls never overlap.
        AddGridColumn(builder, 4, "StudentIdentifier", "STUDENT_NUMBER");
        AddGridColumn(builder, 8, "SevisId", "SEVIS_ID");
        AddGridColumn(builder, 12, "VisaCode", "VISA_CODE");
        AddGridColumn(builder, 16, "SchoolCode", "SCHOOL_CODE");
        // Each Field string must match a SevisBatchDetailModel property name exactly, so renaming
        // a property means updating these strings too.
        AddGridColumn(builder, 20, "Name", "ALERT_TYPE");
        AddGridColumn(builder, 24, "Code", "ALERT_CODE");
    }

    /// <summary>
    /// Uses sequence through sequence+3. For example, sequence 12 gives whitespace markup at 12,
    /// the column at 13, Field at 14 and Title at 15.
    /// </summary>
    private void AddGridColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey)
    {
        builder.AddMarkupContent(sequence, "\n                            ");
        builder.OpenComponent<GridColumn>(sequence + 1);
        builder.AddAttribute(sequence + 2, "Field", field);
        builder.AddAttribute(sequence + 3, "Title", _loc[titleKey].Value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The form uses sequences 100–104 so that its frames in the shared body builder never share
    /// numbers with the preview's 0–19 when showPreview flips.
    /// </summary>
    private void BuildSelectionForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(100);
        builder.AddAttribute(101, "Model", model);
        // OnValidSubmit fires only when form validation passes, so the Preview button reaches
        // HandlePreviewButtonClick only for a valid model.
        builder.AddAttribute(102, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePreviewButtonClick));
        builder.AddAttribute(103, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(0);
            items.AddAttribute(1, "Columns", 2);
            items.AddAttribute(2, "ColumnSpacing", "20px");
            items.AddAttribute(3, "LabelText", _loc["SELECTION_CRITERIA"].Value);
            items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
            {
                // Offsets go up by 3 because AddFormItem uses three sequence numbers per item: 0,
                // 3, 6 and so on, up to 18.
                AddFormItem(group, 0, "SEVIS_SCHOOL_CODE", editor =>
                {
                    editor.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(0);
                    editor.AddAttribute(1, "Data", schoolCodes);
                    editor.AddAttribute(2, "TextField", "Name");
                    editor.AddAttribute(3, "ValueField", "Code");
                    editor.AddAttribute(4, "Value", model.SelectedSchoolCode);
                    editor.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.SelectedSchoolCode = value));
                    // ValueExpression tells the form's EditContext which model property this
                    // editor binds, which validation needs to find the field.
                    editor.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => model.SelectedSchoolCode));
                    editor.CloseComponent();
                });
                AddFormItem(group, 3, "DSO_EMPLOYEE_ID", editor =>
                {
                    editor.OpenComponent<TelerikComboBox<UserListModel, int>>(0);
                    editor.AddAttribute(1, "Data", userList);
                    editor.AddAttribute(2, "TextField", "Name");
                    editor.AddAttribute(3, "ValueField", "Id");
                    editor.AddAttribute(4, "Value", model.SelectedDsoEmployeeId);
                    editor.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<int>(this, value => model.SelectedDsoEmployeeId = value));
                    editor.AddAttribute(6, "ValueExpression", (Expression<Func<int>>)(() => model.SelectedDsoEmployeeId));
                    editor.CloseComponent();
                });
                AddFormItem(group, 6, "TRIGGER_F_STUDENT_COMPLETE_AFTER", editor =>
                {
                    editor.OpenComponent<TelerikNumericTextBox<int>>(0);
                    // The Max of 60 matches the model's default FCompleteDays, so the box starts
                    // at its upper bound. The M-student box below works the same way with 30.
                    editor.AddAttribute(1, "Max", 60);
                    editor.AddAttribute(2, "Value", model.FCompleteDays);
                    editor.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<int>(this, value => model.FCompleteDays = value));
                    editor.AddAttribute(4, "ValueExpression", (Expression<Func<int>>)(() => model.FCompleteDays));
                    editor.CloseComponent();
                });
                AddFormItem(group, 9, "TRIGGER_M_STUDENT_COMPLETE_AFTER", editor =>
                {
                    editor.OpenComponent<TelerikNumericTextBox<int>>(0);
                    editor.AddAttribute(1, "Max", 30);
                    editor.AddAttribute(2, "Value", model.MCompleteDays);
                    editor.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<int>(this, value => model.MCompleteDays = value));
                    editor.AddAttribute(4, "ValueExpression", (Expression<Func<int>>)(() => model.MCompleteDays));
                    editor.CloseComponent();
                });
                AddFormItem(group, 12, "CURRENT_TERM_FOR_ACADEMIC_INFO_SELECTION", editor =>
                {
                    // This term picker binds through SelectedValue and SelectedValueChanged. No
                    // ValueExpression is passed, unlike the editors above.
                    editor.OpenComponent<TermRequiredComboBox>(0);
                    editor.AddAttribute(1, "SelectedValue", model.TermId);
                    editor.AddAttribute(2, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => model.TermId = value));
                    editor.CloseComponent();
                });
                AddFormItem(group, 15, "NEXT_TERM_FOR_ACADEMIC_INFO_SELECTION", editor =>
                {
                    editor.OpenComponent<TermRequiredComboBox>(0);
                    editor.AddAttribute(1, "SelectedValue", model.NextTermId);
                    editor.AddAttribute(2, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => model.NextTermId = value));
                    editor.CloseComponent();
                });
                AddFormItem(group, 18, "REPORT_AS_OF_DATE", editor =>
                {
                    editor.OpenComponent<TelerikDatePicker<DateTime>>(0);
                    editor.AddAttribute(1, "Value", model.AsOfDate);
                    editor.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => model.AsOfDate = value));
                    editor.AddAttribute(3, "ValueExpression", (Expression<Func<DateTime>>)(() => model.AsOfDate));
                    editor.CloseComponent();
                });
            }));
            items.CloseComponent();
        }));
        builder.AddAttribute(104, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<TelerikButton>(0);
            buttons.AddAttribute(1, "ButtonType", ButtonType.Submit);
            buttons.AddAttribute(2, "ThemeColor", "primary");
            buttons.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, "Preview");
            }));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps an editor in a FormItem template with a localized label above it. For example,
    /// sequence 6 gives markup at 6, the FormItem at 7 and the Template attribute at 8.
    /// </summary>
    private void AddFormItem(RenderTreeBuilder builder, int sequence, string labelKey, RenderFragment editor)
    {
        builder.AddMarkupContent(sequence, "\n                            ");
        builder.OpenComponent<FormItem>(sequence + 1);
        builder.AddAttribute(sequence + 2, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddContent(1, _loc[labelKey].Value);
            template.CloseElement();
            template.AddMarkupContent(2, "\n                                    ");
            template.AddContent(3, editor);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Property values are serialized as the request body. Unset fields go out as their defaults:
    /// null, 0 or default(DateTime). The two day counts start at 60 and 30.
    /// </summary>
    private class SevisSelectionModel
    {
        public string SelectedSchoolCode { get; set; }
        public int SelectedDsoEmployeeId { get; set; }
        public int FCompleteDays { get; set; } = 60;
        public int MCompleteDays { get; set; } = 30;
        public int TermId { get; set; }
        public int NextTermId { get; set; }
        public DateTime AsOfDate { get; set; }
    }
    /// <summary>
    /// Deserialized from an OK response. Data starts as an empty list so the grid is never handed
    /// null before the first response.
    /// </summary>
    private class SevisBatchModel
    {
        public string TransactionNumber { get; set; }
        public List<SevisBatchDetailModel> Data { get; set; } = new List<SevisBatchDetailModel>();
    }
    /// <summary>
    /// One grid row. The property names serve as the column Field strings, and properties without a
    /// column can still be matched by the search box only if the grid searches them.
    /// </summary>
    private class SevisBatchDetailModel
    {
        public int Id { get; set; }
        public int SevisStudentChangeId { get; set; }
        public string VisaCode { get; set; }
        public string SchoolCode { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string StudentName { get; set; }
        public int StudentId { get; set; }
        public int InternationalStudentId { get; set; }
        public string StudentIdentifier { get; set; }
        public string SevisId { get; set; }
    }
}
