/*
 * Shows one general ledger export batch, chosen by the integer id in the route, and lets the user
 * post or cancel it. OnInitializedAsync calls ShowSummaryItem, which fetches the batch summary and
 * then its account-level detail rows from the named StudentAccountsAPI client; student-level rows
 * are fetched only when their tab is opened. The render tree is built by hand: BuildRenderTree
 * picks a card from the showPostBatch and showCancelBatch flags, which the toolbar and form
 * handlers toggle. Posting and canceling each PUT a summary carrying only the id and a new status
 * code, then reload the batch or leave the page.
 */
using WelreVio.Sis.WebApp.Shared;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Extensions;

using System.Net.Http.Json;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.GeneralLedgerExport;

/// <summary>
/// The int constraint means a non-numeric segment does not match this route, so BatchId is always a
/// parsed integer when the component is reached this way.
/// </summary>
[Route("/studentaccounts/glexport/{BatchId:int}")]
public class GLExportBatchDetail : ComponentBase
{
	[CascadingParameter] public NotificationComponent notifier { get; set; }
	/// <summary>
	/// Cascaded from an ancestor; when true the summary toolbar omits the post and cancel buttons.
	/// </summary>
	[CascadingParameter] private bool isReadonly { get; set; }

	[Parameter] public int BatchId { get; set; }

	[Inject] private NavigationManager _navigationManager { get; set; }
	[Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
	[Inject] private IHttpClientFactory _httpClientFactory { get; set; }

	/// <summary>
	/// Null until the summary request completes; the toolbar enable checks and the handlers test
	/// for null before using it.
	/// </summary>
	private GeneralLedgerExportSummaryModel _selectedBatch { get; set; }

	/// <summary>
	/// Both lists start empty so the grids can bind and the tab handler's Any() checks work before
	/// any request has returned.
	/// </summary>
	private List<GeneralLedgerExportDetailModel> _detailData { get; set; } = new();
	private List<GeneralLedgerExportStudentDetailModel> _studentDetailData { get; set; } = new();
	private TelerikTabStrip _detailTabStripRef { get; set; }

	private bool showCancelBatch { get; set; }
	private bool showPostBatch { get; set; }
	/// <summary>
	/// Shared by both grids and set by whichever refresh ran last, so the pager shows only when the
	/// most recently loaded list has more than ten rows.
	/// </summary>
	private bool pageable { get; set; }
	/// <summary>
	/// Also shared: a page size picked in one grid's pager is written back here and applies to the
	/// other grid on the next render.
	/// </summary>
	private int pageSize { get; set; } = 10;
	/// <summary>
	/// Builds a new list on every read; it holds the numeric choices 10 to 100 plus a null entry,
	/// passed unchanged to the pager settings.
	/// </summary>
	private List<int?> _gridPageSizes
	{
		get
		{
			return new List<int?>() { 10, 15, 30, 50, 100, null };
		}
	}

	private GridEditMode gridEditMode { get; set; } = GridEditMode.Incell;
	/// <summary>
	/// Captured by the reference capture in RenderSummaryGrid, so it stays null until that grid has
	/// rendered once.
	/// </summary>
	private TelerikGrid<GeneralLedgerExportDetailModel> gridRef { get; set; }

	/// <summary>
	/// Exactly one card is shown as long as the flags are changed only through the click handlers,
	/// since each handler that sets one flag clears the other. With both flags false the detail
	/// card renders; otherwise the post or cancel confirmation replaces it.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "p-4");
		if (!showPostBatch && !showCancelBatch)
		{
			builder.OpenComponent<TelerikCard>(2);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderBatchDetailCard);
			builder.CloseComponent();
		}
		if (showPostBatch)
		{
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "py-4");
			builder.OpenComponent<TelerikCard>(6);
			builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderPostBatchCard);
			builder.CloseComponent();
			builder.CloseElement();
		}
		if (showCancelBatch)
		{
			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "py-4");
			builder.OpenComponent<TelerikCard>(10);
			builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderCancelBatchCard);
			builder.CloseComponent();
			builder.CloseElement();
		}
		builder.CloseElement();
	}

	/// <summary>
	/// The header pads the batch number to eight digits, so an id of 42 shows as 00000042; before
	/// the summary loads the null-conditional yields null and no number is drawn.
	/// </summary>
	private void RenderBatchDetailCard(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CardHeader>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
		{
			header.OpenElement(0, "div");
			header.AddAttribute(1, "style", "float: right;");
			header.OpenElement(2, "button");
			header.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
			header.AddAttribute(4, "class", "btn btn-link");
			header.AddAttribute(5, "title", _loc["CLOSE"].Value);
			header.AddMarkupContent(6, "<i class=\"fa fa-close\"></i>");
			header.CloseElement();
			header.CloseElement();
			header.OpenElement(7, "span");
			header.AddAttribute(8, "class", "h5");
			header.AddContent(9, _loc["G_L_BATCH_DETAILS"].Value);
			header.AddContent(10, " - ");
			header.AddContent(11, _selectedBatch?.GeneralLedgerExportResultSummaryId.ToString("00000000"));
			header.CloseElement();
		}));
		builder.CloseComponent();
		builder.OpenComponent<CardBody>(2);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
		{
			body.OpenComponent<TelerikTabStrip>(0);
			// Tab changes drive the lazy loading in HandleDetailTabStripTabIndexChanged; the
			// student tab's data is not fetched until it is selected.
			body.AddAttribute(1, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleDetailTabStripTabIndexChanged));
			body.AddAttribute(2, "ChildContent", (RenderFragment)(tabs =>
			{
				tabs.OpenComponent<TabStripTab>(0);
				tabs.AddAttribute(1, "Title", _loc["GL_POSTING_SUMMARY"].Value);
				tabs.AddAttribute(2, "ChildContent", (RenderFragment)RenderSummaryGrid);
				tabs.CloseComponent();
				tabs.OpenComponent<TabStripTab>(3);
				tabs.AddAttribute(4, "Title", _loc["GL_POSTING_DETAIL"].Value);
				tabs.AddAttribute(5, "ChildContent", (RenderFragment)RenderStudentDetailGrid);
				tabs.CloseComponent();
			}));
			body.AddComponentReferenceCapture(3, value => _detailTabStripRef = (TelerikTabStrip)value);
			body.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Account-level grid. Its footer totals rely on RenderAmountAggregates declaring Sum
	/// aggregates for the same DebitAmount and CreditAmount field names used by the amount columns.
	/// </summary>
	private void RenderSummaryGrid(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TelerikGrid<GeneralLedgerExportDetailModel>>(0);
		builder.AddAttribute(1, "Resizable", true);
		builder.AddAttribute(2, "Reorderable", true);
		builder.AddAttribute(3, "Sortable", true);
		builder.AddAttribute(4, "Pageable", pageable);
		builder.AddAttribute(5, "Data", _detailData);
		builder.AddAttribute(6, "SelectionMode", GridSelectionMode.Single);
		builder.AddAttribute(7, "Groupable", true);
		builder.AddAttribute(8, "FilterMode", GridFilterMode.FilterMenu);
		builder.AddAttribute(9, "PageSize", pageSize);
		// Writes the pager choice back to the shared pageSize field so it survives re-renders.
		builder.AddAttribute(10, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { pageSize = value; }));
		builder.AddAttribute(11, "GridSettings", (RenderFragment)RenderPagerSettings);
		builder.AddAttribute(12, "GridExport", (RenderFragment)RenderExcelExport);
		builder.AddAttribute(13, "GridAggregates", (RenderFragment)RenderAmountAggregates);
		builder.AddAttribute(14, "GridToolBarTemplate", (RenderFragment)RenderSummaryToolBar);
		builder.AddAttribute(15, "GridColumns", (RenderFragment)(columns =>
		{
			columns.OpenComponent<GridColumn>(0);
			columns.AddAttribute(1, "Field", "AccountNumber");
			columns.AddAttribute(2, "Title", _loc["ACCOUNT_NUMBER"].Value);
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(3);
			columns.AddAttribute(4, "Field", "AccountName");
			columns.AddAttribute(5, "Title", _loc["ACCOUNT_NAME"].Value);
			columns.CloseComponent();
			// The amount columns go through RenderAmountColumn, which wraps each in a region so
			// the helper's inner sequence numbers cannot collide with the ones used here.
			RenderAmountColumn<GeneralLedgerExportDetailModel>(columns, 6, "DebitAmount", "DEBIT_AMOUNT", e => e.DebitAmount.ToString("C"));
			RenderAmountColumn<GeneralLedgerExportDetailModel>(columns, 7, "CreditAmount", "CREDIT_AMOUNT", e => e.CreditAmount.ToString("C"));
		}));
		builder.AddComponentReferenceCapture(16, value => gridRef = (TelerikGrid<GeneralLedgerExportDetailModel>)value);
		builder.CloseComponent();
	}

	/// <summary>
	/// Besides the back button, the toolbar adds post and cancel buttons only when the page is not
	/// read-only, then appends the Excel export button and search box.
	/// </summary>
	private void RenderSummaryToolBar(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TelerikButton>(0);
		builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
		builder.AddAttribute(2, "Icon", FontIcon.ArrowLeft);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["BACK_TO_LIST"].Value)));
		builder.CloseComponent();
		if (!isReadonly)
		{
			builder.AddMarkupContent(4, "<span>&nbsp;  </span>");
			builder.OpenComponent<TelerikButton>(5);
			builder.AddAttribute(6, "Icon", FontIcon.Check);
			// Posting is enabled only for a loaded batch whose status code is O.
			builder.AddAttribute(7, "Enabled", _selectedBatch != null && _selectedBatch.StatusCode == "O");
			builder.AddAttribute(8, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
			builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
			builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["POST_BATCH"].Value)));
			builder.CloseComponent();
			builder.OpenComponent<TelerikButton>(11);
			builder.AddAttribute(12, "Icon", FontIcon.Cancel);
			// Canceling is enabled for a loaded batch whose status code is O or N, a wider set
			// than posting allows.
			builder.AddAttribute(13, "Enabled", _selectedBatch != null && (_selectedBatch.StatusCode == "O" || _selectedBatch.StatusCode == "N"));
			builder.AddAttribute(14, "Title", _loc["CANCEL_THIS_BATCH"].Value);
			builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
			builder.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL_BATCH"].Value)));
			builder.CloseComponent();
			builder.AddMarkupContent(17, "<span>&nbsp;  </span>");
		}
		// The region gives RenderExcelToolBarItems its own sequence numbering starting at zero,
		// since that helper is also used directly as the student grid's toolbar.
		builder.OpenRegion(18);
		RenderExcelToolBarItems(builder);
		builder.CloseRegion();
	}

	/// <summary>
	/// Student-level grid; it has the same paging, grouping, filtering, export and totals setup as
	/// the summary grid, with extra student, program, campus and transaction columns.
	/// </summary>
	private void RenderStudentDetailGrid(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TelerikGrid<GeneralLedgerExportStudentDetailModel>>(0);
		builder.AddAttribute(1, "Resizable", true);
		builder.AddAttribute(2, "Reorderable", true);
		builder.AddAttribute(3, "Sortable", true);
		builder.AddAttribute(4, "Pageable", pageable);
		builder.AddAttribute(5, "Data", _studentDetailData);
		builder.AddAttribute(6, "SelectionMode", GridSelectionMode.Single);
		builder.AddAttribute(7, "Groupable", true);
		builder.AddAttribute(8, "FilterMode", GridFilterMode.FilterMenu);
		builder.AddAttribute(9, "PageSize", pageSize);
		builder.AddAttribute(10, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { pageSize = value; }));
		builder.AddAttribute(11, "GridExport", (RenderFragment)RenderExcelExport);
		builder.AddAttribute(12, "GridSettings", (RenderFragment)RenderPagerSettings);
		builder.AddAttribute(13, "GridAggregates", (RenderFragment)RenderAmountAggregates);
		builder.AddAttribute(14, "GridToolBarTemplate", (RenderFragment)RenderExcelToolBarItems);
		builder.AddAttribute(15, "GridColumns", (RenderFragment)(columns =>
		{
			columns.OpenComponent<GridColumn>(0);
			columns.AddAttribute(1, "Field", "AccountNumber");
			columns.AddAttribute(2, "Title", _loc["ACCOUNT_NUMBER"].Value);
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(3);
			columns.AddAttribute(4, "Field", "AccountName");
			columns.AddAttribute(5, "Title", _loc["ACCOUNT_NAME"].Value);
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(6);
			columns.AddAttribute(7, "Field", "FullName");
			columns.AddAttribute(8, "Title", _loc["STUDENT_NAME"].Value);
			columns.AddAttribute(9, "Template", (RenderFragment<object>)(context => cell =>
			{
				var item = context as GeneralLedgerExportStudentDetailModel;
				cell.OpenElement(0, "span");
				cell.AddAttribute(1, "style", "white-space: nowrap;");
				cell.OpenElement(2, "button");
				cell.AddAttribute(3, "style", "cursor: pointer;");
				// Each row's button captures that row's StudentId and opens the student account
				// page through HandleDetailItemClick.
				cell.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemClick(item.StudentId)));
				cell.AddAttribute(5, "class", "btn btn-link");
				cell.AddContent(6, item.FullName);
				cell.CloseElement();
				cell.CloseElement();
			}));
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(10);
			columns.AddAttribute(11, "Field", "StudentIdentifier");
			columns.AddAttribute(12, "Title", _loc["STUDENT_NUMBER"].Value);
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(13);
			columns.AddAttribute(14, "Field", "ProgramName");
			columns.AddAttribute(15, "Title", _loc["PROGRAM"].Value);
			// A checkbox-list filter lets the user pick from the program names present in the data
			// rather than typing a value.
			columns.AddAttribute(16, "FilterMenuType", FilterMenuType.CheckBoxList);
			columns.AddAttribute(17, "Template", (RenderFragment<object>)(context => cell =>
			{
				var e = context as GeneralLedgerExportStudentDetailModel;
				cell.OpenElement(0, "span");
				cell.AddAttribute(1, "style", "white-space: nowrap;");
				cell.AddContent(2, e.ProgramName);
				cell.CloseElement();
			}));
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(18);
			columns.AddAttribute(19, "Field", "CampusName");
			columns.AddAttribute(20, "Title", _loc["CAMPUS"].Value);
			columns.AddAttribute(21, "FilterMenuType", FilterMenuType.CheckBoxList);
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(22);
			columns.AddAttribute(23, "Field", "TransactionTypeCode");
			columns.AddAttribute(24, "Title", _loc["TRANSACTION_CODE"].Value);
			columns.AddAttribute(25, "TextAlign", ColumnTextAlign.Right);
			columns.AddAttribute(26, "Template", (RenderFragment<object>)(context => cell =>
				RenderRightAligned(cell, (context as GeneralLedgerExportStudentDetailModel).TransactionTypeCode)));
			columns.CloseComponent();
			columns.OpenComponent<GridColumn>(27);
			columns.AddAttribute(28, "Field", "TransactionTypeName");
			columns.AddAttribute(29, "Title", _loc["TRANSACTION_NAME"].Value);
			columns.AddAttribute(30, "TextAlign", ColumnTextAlign.Right);
			columns.AddAttribute(31, "Template", (RenderFragment<object>)(context => cell =>
				RenderRightAligned(cell, (context as GeneralLedgerExportStudentDetailModel).TransactionTypeName)));
			columns.CloseComponent();
			RenderAmountColumn<GeneralLedgerExportStudentDetailModel>(columns, 32, "DebitAmount", "DEBIT_AMOUNT", e => e.DebitAmount.ToString("C"));
			RenderAmountColumn<GeneralLedgerExportStudentDetailModel>(columns, 33, "CreditAmount", "CREDIT_AMOUNT", e => e.CreditAmount.ToString("C"));
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// The input pager type lets the user type a page number; the size choices come from
	/// _gridPageSizes.
	/// </summary>
	private void RenderPagerSettings(RenderTreeBuilder builder)
	{
		builder.OpenComponent<GridPagerSettings>(0);
		builder.AddAttribute(1, "InputType", PagerInputType.Input);
		builder.AddAttribute(2, "PageSizes", _gridPageSizes);
		builder.CloseComponent();
	}

	private void RenderExcelExport(RenderTreeBuilder builder)
	{
		builder.OpenComponent<GridExcelExport>(0);
		builder.AddAttribute(1, "FileName", "studentfirst-gl-fileexport");
		// With AllPages set, the export includes every row of the bound data rather than only the
		// page on screen.
		builder.AddAttribute(2, "AllPages", true);
		builder.CloseComponent();
	}

	/// <summary>
	/// Declares the sums that the amount columns' group footer and footer templates read through
	/// context.Sum.
	/// </summary>
	private void RenderAmountAggregates(RenderTreeBuilder builder)
	{
		builder.OpenComponent<GridAggregate>(0);
		builder.AddAttribute(1, "Field", "DebitAmount");
		builder.AddAttribute(2, "Aggregate", GridAggregateType.Sum);
		builder.CloseComponent();
		builder.OpenComponent<GridAggregate>(3);
		builder.AddAttribute(4, "Field", "CreditAmount");
		builder.AddAttribute(5, "Aggregate", GridAggregateType.Sum);
		builder.CloseComponent();
	}

	/// <summary>
	/// The spacer pushes the export button and search box to the right edge of the toolbar; the
	/// search box waits 200 ms after the last keystroke before filtering.
	/// </summary>
	private void RenderExcelToolBarItems(RenderTreeBuilder builder)
	{
		builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
		builder.OpenComponent<GridCommandButton>(1);
		builder.AddAttribute(2, "Command", "ExcelExport");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
			content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
		builder.CloseComponent();
		builder.OpenComponent<GridSearchBox>(4);
		builder.AddAttribute(5, "DebounceDelay", 200);
		builder.CloseComponent();
	}

	/// <summary>
	/// The row template formats each value with the caller's delegate, which here uses the C
	/// currency format of the current culture. Both footers read the Sum aggregate and fall back to
	/// zero when it has no value, so an empty grid or group shows a zero currency amount.
	/// </summary>
	private void RenderAmountColumn<TItem>(RenderTreeBuilder builder, int sequence, string field, string titleKey, Func<TItem, string> formatAmount) where TItem : class
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<GridColumn>(0);
		builder.AddAttribute(1, "Field", field);
		builder.AddAttribute(2, "Title", _loc[titleKey].Value);
		builder.AddAttribute(3, "TextAlign", ColumnTextAlign.Right);
		builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
			RenderRightAligned(cell, formatAmount(context as TItem))));
		builder.AddAttribute(5, "GroupFooterTemplate", (RenderFragment<GridGroupTemplateContext>)(context => cell =>
			RenderRightAligned(cell, context.Sum.GetValueOrDefault().ToString("C"))));
		builder.AddAttribute(6, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => cell =>
			RenderRightAligned(cell, context.Sum.GetValueOrDefault().ToString("C"))));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Static because it uses nothing but its arguments; it floats the content right inside a span
	/// so amounts and codes line up.
	/// </summary>
	private static void RenderRightAligned(RenderTreeBuilder builder, object content)
	{
		builder.OpenElement(0, "span");
		builder.AddAttribute(1, "style", "float: right;");
		builder.AddContent(2, content);
		builder.CloseElement();
	}

	/// <summary>
	/// Confirmation card for posting. OnValidSubmit reaches HandlePostSelectedBatch only after the
	/// data-annotations validator accepts _selectedBatch as the form model; the form's cancel
	/// button returns to the detail card through HandleCancelActionClick.
	/// </summary>
	private void RenderPostBatchCard(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CardHeader>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(header => RenderActionHeader(header, FontIcon.Check, "POST_BATCH")));
		builder.CloseComponent();
		builder.OpenComponent<CardBody>(2);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
		{
			body.OpenComponent<TelerikForm>(0);
			body.AddAttribute(1, "Model", _selectedBatch);
			body.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePostSelectedBatch));
			body.AddAttribute(3, "FormValidation", (RenderFragment)(validation =>
			{
				validation.OpenComponent<DataAnnotationsValidator>(0);
				validation.CloseComponent();
				validation.OpenComponent<TelerikValidationSummary>(1);
				validation.CloseComponent();
			}));
			body.AddAttribute(4, "FormItems", (RenderFragment)(items =>
			{
				items.OpenComponent<FormGroup>(0);
				items.AddAttribute(1, "Columns", 2);
				items.AddAttribute(2, "ColumnSpacing", "20px");
				items.AddAttribute(3, "LabelText", _loc["POSTING_ENTRIES"].Value);
				items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
				{
					group.OpenComponent<FormItem>(0);
					group.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenElement(0, "div");
						item.AddContent(1, _loc["THE_SELECTED_GL_EXPORT_BATCH_WILL_BE_MARKED_AS_POSTED"].Value);
						item.CloseElement();
					}));
					group.CloseComponent();
				}));
				items.CloseComponent();
			}));
			body.AddAttribute(5, "FormButtons", (RenderFragment)(buttons =>
			{
				buttons.OpenComponent<FormButtonsComponent>(0);
				buttons.AddAttribute(1, "isReadonly", false);
				buttons.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
				buttons.CloseComponent();
			}));
			body.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Confirmation card for canceling. Unlike the post card it declares no validator, and its
	/// primary button uses the error theme color with its own label.
	/// </summary>
	private void RenderCancelBatchCard(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CardHeader>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(header => RenderActionHeader(header, FontIcon.Cancel, "CANCEL_BATCH")));
		builder.CloseComponent();
		builder.OpenComponent<CardBody>(2);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
		{
			body.OpenComponent<TelerikForm>(0);
			body.AddAttribute(1, "Model", _selectedBatch);
			body.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCancelSelectedBatch));
			body.AddAttribute(3, "FormItems", (RenderFragment)(items =>
			{
				items.OpenComponent<FormItem>(0);
				items.AddAttribute(1, "Template", (RenderFragment)(item =>
				{
					item.OpenElement(0, "span");
					item.AddContent(1, _loc["THE_BATCH_WILL_BE_CANCELED"].Value);
					item.CloseElement();
				}));
				items.CloseComponent();
			}));
			body.AddAttribute(4, "FormButtons", (RenderFragment)(buttons =>
			{
				buttons.OpenComponent<FormButtonsComponent>(0);
				buttons.AddAttribute(1, "PrimaryButtonThemeColor", "error");
				buttons.AddAttribute(2, "SaveButtonText", "Continue - Cancel Batch");
				buttons.AddAttribute(3, "isReadonly", false);
				buttons.AddAttribute(4, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
				buttons.CloseComponent();
			}));
			body.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Writes the icon and localized title, then the batch id padded to six digits, so 42 shows as
	/// 000042; it reads _selectedBatch.Id directly, so it depends on the summary having been
	/// loaded.
	/// </summary>
	private void RenderActionHeader(RenderTreeBuilder builder, FontIcon icon, string titleKey)
	{
		builder.OpenElement(0, "span");
		builder.AddAttribute(1, "class", "h5");
		builder.OpenComponent<TelerikFontIcon>(2);
		builder.AddAttribute(3, "Icon", icon);
		builder.CloseComponent();
		builder.AddContent(4, "  ");
		builder.AddContent(5, _loc[titleKey].Value);
		builder.CloseElement();
		builder.OpenElement(6, "span");
		builder.AddAttribute(7, "class", "h5");
		builder.AddContent(8, "\u00A0 ");
		builder.AddContent(9, _selectedBatch.Id.ToString("000000"));
		builder.CloseElement();
	}

	protected override async Task OnInitializedAsync()
	{
		await ShowSummaryItem(BatchId);
	}

	/// <summary>
	/// Clears both flags so the detail card shows again, then loads the summary before the details.
	/// This order matters because RefreshDetails builds its URL from _selectedBatch.Id.
	/// GetFromJsonAsync throws on a non-success status, and nothing here catches it.
	/// </summary>
	private async Task ShowSummaryItem(int id)
	{
		showCancelBatch = false;
		showPostBatch = false;

		_selectedBatch = await _httpClientFactory.CreateClient("StudentAccountsAPI")
			.GetFromJsonAsync<GeneralLedgerExportSummaryModel>($"GeneralLedgerExportProcess/Summaries/{id}");
		await RefreshDetails();
	}
	private async Task HandleRefreshClick()
	{
		await ShowSummaryItem(BatchId);
	}
	/// <summary>
	/// Sends a new model holding only the id and status code X rather than the loaded summary. On
	/// success it notifies, reloads, and then navigates to the list page; on failure it shows the
	/// response body text as the error detail.
	/// </summary>
	private async Task HandleCancelSelectedBatch()
	{
		if (_selectedBatch == null)
		{
			notifier.ShowWarning("Batch Id not found");
			return;
		}

		var updateItem = new GeneralLedgerExportSummaryModel()
		{
			Id = _selectedBatch.Id,
			StatusCode = "X"
		};

		var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
			.PutAsJsonAsync($"GeneralLedgerExportProcess/Summaries/{_selectedBatch.Id}", updateItem);

		if (response.IsSuccessStatusCode)
		{
			notifier.ShowSuccess(_loc["BATCH_CANCELED"]);
			await ShowSummaryItem(updateItem.Id);
			showCancelBatch = false;

			// return to list page to show the status change.
			_navigationManager.NavigateTo("/studentaccounts/glexport", false, false);
		}
		else
		{
			var error = await response.Content.ReadAsStringAsync();
			notifier.ShowError(_loc["CANCEL_BATCH_FAILED"], error);
		}
	}
	private void HandleGoBackClick()
	{
		_navigationManager.NavigateTo("/studentaccounts/glexport", false, false);
	}
	/// <summary>
	/// Does nothing until a summary is loaded; otherwise it opens the batch's report route.
	/// </summary>
	private void HandlePrintReportClick()
	{
		if (_selectedBatch is null) return;
		_navigationManager.NavigateTo($"/studentaccounts/glexport/{_selectedBatch.Id}/report", false, false);
	}
	/// <summary>
	/// Showing the post card requires a loaded batch; the toolbar button is also disabled unless
	/// the status code is O.
	/// </summary>
	private void HandlePostBatchClick()
	{
		if (_selectedBatch is null) return;

		// show post modal
		showCancelBatch = false;
		showPostBatch = true;
	}
	private void HandleCancelBatchClick()
	{
		// show cancel modal
		showPostBatch = false;
		showCancelBatch = true;
	}
	private void HandleCancelActionClick()
	{
		// close post / cancel model
		showPostBatch = false;
		showCancelBatch = false;
	}
	/// <summary>
	/// Sends only the id with status code C. On success the reload through ShowSummaryItem also
	/// clears both flags, so the detail card returns with fresh data; on failure the response body
	/// is shown as the error detail and the post card stays open.
	/// </summary>
	private async Task HandlePostSelectedBatch()
	{
		if (_selectedBatch == null)
		{
			notifier.ShowWarning("Batch Id not found");
			return;
		}
		var updateItem = new GeneralLedgerExportSummaryModel()
		{
			Id = _selectedBatch.Id,
			StatusCode = "C"
		};

		string saveStatus = updateItem.StatusCode;

		var response = await _httpClientFactory.CreateClient("StudentAccountsAPI")
			.PutAsJsonAsync($"GeneralLedgerExportProcess/Summaries/{_selectedBatch.Id}", updateItem);

		if (response.IsSuccessStatusCode)
		{
			notifier.ShowSuccess(_loc["BATCH_POSTED"]);
			await ShowSummaryItem(updateItem.Id);

			showPostBatch = false;
		}
		else
		{
			updateItem.StatusCode = saveStatus;
			var error = await response.Content.ReadAsStringAsync();
			notifier.ShowError(_loc["BATCH_POST_FAILED"], error);
		}
	}

	/// <summary>
	/// The path has no leading slash, so NavigationManager resolves it against the application's
	/// base URI rather than the current batch URL.
	/// </summary>
	private void HandleDetailItemClick(int id)
	{
		_navigationManager.NavigateTo($"students/{id}/account", false, false);
	}

	/// <summary>
	/// Loads each tab's data the first time it is needed: index 0 is the summary tab and index 1 is
	/// the student tab. A batch whose list comes back empty is fetched again on every switch to
	/// that tab.
	/// </summary>
	private async Task HandleDetailTabStripTabIndexChanged(int newIndex)
	{
		if (newIndex == 0 && !_detailData.Any())
		{
			await RefreshDetails();
		}
		if (newIndex == 1 && !_studentDetailData.Any())
		{
			await RefreshStudentDetails();
		}
	}

	/// <summary>
	/// Replaces the account-level rows, recomputes the shared pager flag (eleven rows turn the
	/// pager on, ten leave it off) and sets the edit mode from status code O. The null-conditional
	/// Rebind skips the grid when it has not been captured yet.
	/// </summary>
	private async Task RefreshDetails()
	{
		_detailData = await _httpClientFactory.CreateClient("StudentAccountsAPI")
			.GetFromJsonAsync<List<GeneralLedgerExportDetailModel>>($"GeneralLedgerExportProcess/Summaries/{_selectedBatch.Id}/Details");
		pageable = _detailData.Count > 10;
		gridEditMode = (_selectedBatch.StatusCode == "O") ? GridEditMode.Incell : GridEditMode.None;

		gridRef?.Rebind();
	}

	/// <summary>
	/// Same steps as RefreshDetails for the student rows, but without a rebind, since no reference
	/// to the student grid is kept.
	/// </summary>
	private async Task RefreshStudentDetails()
	{
		_studentDetailData = await _httpClientFactory.CreateClient("StudentAccountsAPI")
			.GetFromJsonAsync<List<GeneralLedgerExportStudentDetailModel>>($"GeneralLedgerExportProcess/Summaries/{_selectedBatch.Id}/StudentDetails");
		pageable = _studentDetailData.Count > 10;
		gridEditMode = (_selectedBatch.StatusCode == "O") ? GridEditMode.Incell : GridEditMode.None;
	}

	/// <summary>
	/// Used by both the header close button and the toolbar back button; it delegates to the
	/// NavigateUpOneLevel extension on NavigationManager.
	/// </summary>
	private void HandleReturnButtonClick()
	{
		_navigationManager.NavigateUpOneLevel();
	}
}
