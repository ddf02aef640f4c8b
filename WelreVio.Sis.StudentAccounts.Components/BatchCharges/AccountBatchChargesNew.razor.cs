/*
 * A routable Blazor page that collects default values for a new charges batch and hands them to
 * the charge-batch service. On initialization it loads the user's term preference, the term list
 * and the charge-type list. It then replaces the model with a fresh one that carries the current
 * time and a dated batch name, preselecting the preferred term only when that term is in the
 * loaded list. The markup is built by hand: a card whose header holds a close button and whose
 * body holds a Telerik form, with form items and buttons supplied by separate render methods. A
 * valid submit starts the batch and, on success, opens the new batch's page.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using Telerik.Blazor.Components;
using Telerik.FontIcons;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;

using WelreVio.Sis.WebApp.Shared.Services;

using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.StudentAccounts;
using System.Linq;

namespace WelreVio.Sis.StudentAccounts.Components.BatchCharges;

[Route("/studentaccounts/transactions/batchcharge/new")]
public class AccountBatchChargesNew : ComponentBase
{
	[Inject]
	private IUserProfileService _userProfileService { get; set; } = default!;

	[Inject]
	private ITransactionTypesService _transactionTypeService { get; set; } = default!;

	[Inject]
	private ITermsService _termService { get; set; } = default!;

	[Inject]
	private IChargeBatchesService _chargeBatchService { get; set; } = default!;

	[Inject]
	private ITransactionDescriptionsService _transactionDescriptionsService { get; set; } = default!;

	[CascadingParameter]
	public NotificationComponent notifier { get; set; } = default!;

	[Inject]
	private NavigationManager _navigationManager { get; set; } = default!;

	[Inject]
	private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

	[CascadingParameter]
	private bool isReadonly { get; set; }

	private bool _useStandardDescription { get; set; }

	/// <summary>
	/// RefreshData replaces this instance, so anything bound to it before initialization ends is
	/// bound to the old object until the next render passes the new one.
	/// </summary>
	private BatchChargeSummaryModel Model { get; set; } = new BatchChargeSummaryModel();

	private List<TermListModel> termsList { get; set; } = new List<TermListModel>();
	private List<TransactionTypeListModel> chargeTypesList { get; set; } = new List<TransactionTypeListModel>();

	private List<TransactionDescriptionModel> _transactionDescriptionsList { get; set; } = new List<TransactionDescriptionModel>();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals so the renderer can match frames between renders;
		// they must not be computed from runtime values or reused within one builder.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "p-4");
		builder.OpenComponent<TelerikCard>(2);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
		{
			card.OpenComponent<CardHeader>(4);
			card.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
			card.CloseComponent();
			card.OpenComponent<CardBody>(6);
			card.AddAttribute(7, "ChildContent", (RenderFragment)RenderForm);
			card.CloseComponent();
		}));
		builder.CloseComponent();
		builder.CloseElement();
	}

	private void RenderHeader(RenderTreeBuilder builder)
	{
		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "style", "float: right;");
		builder.OpenElement(12, "button");
		// The same handler serves the header close button and the form's cancel button, so both
		// leave the page the same way.
		builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
		builder.AddAttribute(14, "class", "btn btn-link");
		builder.AddAttribute(15, "title", _loc["CLOSE"].Value);
		builder.AddMarkupContent(16, "<i class=\"fa fa-close\"></i>");
		builder.CloseElement();
		builder.CloseElement();
		builder.OpenElement(17, "span");
		builder.AddAttribute(18, "class", "h5");
		builder.AddContent(19, _loc["NEW_CHARGES_BATCH"].Value);
		builder.CloseElement();
	}

	private void RenderForm(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TelerikForm>(20);
		// The form receives whatever Model refers to at render time, which is why the instance
		// created in RefreshData appears in the form after initialization.
		builder.AddComponentParameter(21, "Model", Model);
		// Saving is wired to OnValidSubmit, so HandleSaveBatchInfo runs only after the form's
		// validation passes.
		builder.AddComponentParameter(22, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveBatchInfo));
		builder.AddAttribute(23, "FormItems", (RenderFragment)RenderFormItems);
		builder.AddAttribute(24, "FormButtons", (RenderFragment)RenderFormButtons);
		builder.CloseComponent();
	}

	private void RenderFormItems(RenderTreeBuilder builder)
	{
		builder.OpenComponent<FormGroup>(30);
		builder.AddComponentParameter(31, "Columns", 2);
		builder.AddComponentParameter(32, "ColumnSpacing", "18px");
		builder.AddComponentParameter(33, "LabelText", _loc["DETAIL_TRANSACTION_DEFAULT_VALUES"].Value);
		builder.AddAttribute(34, "ChildContent", (RenderFragment)RenderFormGroupItems);
		builder.CloseComponent();
	}

	private void RenderFormGroupItems(RenderTreeBuilder builder)
	{
		// AddFormItem opens a region, so its inner sequence numbers 0 to 2 cannot clash with the
		// literals here; 40, 100, 110 and 120 are the region sequences within this builder.
		AddFormItem(builder, 40, "BatchName", "BATCH_NAME");

		builder.OpenComponent<FormItem>(50);
		builder.AddComponentParameter(51, "Field", "DefaultTermId");
		builder.AddAttribute(52, "Template", (RenderFragment)(template =>
		{
			AddSetupLabel(template, 53, "termId", "/settings/config/{instid}/academics/terms", "DEFAULT_TERM");
			template.OpenComponent<TelerikComboBox<TermListModel, int?>>(54);
			template.AddComponentParameter(55, "Data", termsList);
			template.AddComponentParameter(56, "Id", "termId");
			template.AddComponentParameter(57, "TextField", "Name");
			template.AddComponentParameter(58, "ValueField", "Id");
			template.AddComponentParameter(59, "Value", Model.DefaultTermId);
			// The selection is written straight into the model, and ValueExpression tells the form
			// which model property the combo box edits for validation.
			template.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Model.DefaultTermId = value));
			template.AddComponentParameter(61, "ValueExpression", (Expression<Func<int?>>)(() => Model.DefaultTermId));
			template.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<FormItem>(70);
		builder.AddComponentParameter(71, "Field", "DefaultChargeTypeId");
		builder.AddAttribute(72, "Template", (RenderFragment)(template =>
		{
			AddSetupLabel(template, 73, "chargeType", "/settings/config/{instid}/studentaccounts/transactioncodes", "DEFAULT_CHARGE_TYPE");
			template.OpenComponent<TelerikComboBox<TransactionTypeListModel, int?>>(74);
			template.AddComponentParameter(75, "Data", chargeTypesList);
			template.AddComponentParameter(76, "Id", "chargeType");
			template.AddComponentParameter(77, "TextField", "Name");
			template.AddComponentParameter(78, "ValueField", "Id");
			template.AddComponentParameter(79, "Value", Model.DefaultChargeTypeId);
			template.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Model.DefaultChargeTypeId = value));
			template.AddComponentParameter(81, "ValueExpression", (Expression<Func<int?>>)(() => Model.DefaultChargeTypeId));
			template.CloseComponent();
		}));
		builder.CloseComponent();

		// This item has no Field, so the form ties no model property to it. The description
		// component receives the current charge type on each render, so changing the charge type
		// above passes the new id here.
		builder.OpenComponent<FormItem>(90);
		builder.AddAttribute(91, "Template", (RenderFragment)(template =>
		{
			template.OpenComponent<TransactionDescriptionComponent>(92);
			template.AddComponentParameter(93, "TransactionTypeId", Model.DefaultChargeTypeId);
			template.AddComponentParameter(94, "TransactionTypeList", chargeTypesList);
			template.AddComponentParameter(95, "Title", _loc["DEFAULT_DESCRIPTION"].Value);
			template.AddComponentParameter(96, "Description", Model.Description);
			template.AddComponentParameter(97, "DescriptionChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
			template.CloseComponent();
		}));
		builder.CloseComponent();

		AddFormItem(builder, 100, "ReferenceNumber", "DEFAULT_REF");
		AddFormItem(builder, 110, "TransactionDate", "DEFAULT_TRANSACTION_DATE");
		AddFormItem(builder, 120, "DefaultAmount", "DEFAULT_AMOUNT");
	}

	/// <summary>
	/// The item gets only a field name and a localized label and no template, leaving the editor
	/// for that field to the form.
	/// </summary>
	private void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelKey)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<FormItem>(0);
		builder.AddComponentParameter(1, "Field", field);
		builder.AddComponentParameter(2, "LabelText", _loc[labelKey].Value);
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// The route string, including its {instid} token, is passed through unchanged, and forId
	/// matches the Id given to the combo box that follows the label.
	/// </summary>
	private void AddSetupLabel(RenderTreeBuilder builder, int sequence, string forId, string route, string nameKey)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<SetupLabel>(0);
		builder.AddComponentParameter(1, "For", forId);
		builder.AddComponentParameter(2, "Route", route);
		builder.AddComponentParameter(3, "Name", _loc[nameKey].Value);
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private void RenderFormButtons(RenderTreeBuilder builder)
	{
		builder.OpenComponent<FormButtonsComponent>(130);
		builder.AddComponentParameter(131, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
		builder.CloseComponent();
	}

	protected override async Task OnInitializedAsync()
	{
		// RefreshData both loads the lists and builds the starting model, so it must finish before
		// the form is meant to be used.
		await RefreshData();
	}

	private async Task RefreshData()
	{
		var defaultTermPreference = await _userProfileService.GetPreferenceAsync("Term", "0");
		// A missing or non-numeric preference yields 0, and 0 means no preselected term.
		int defaultTermId = defaultTermPreference.GetIntValue() ?? 0;

		termsList = await _termService.GetListAsync(true, null);

		// This reads DefaultChargeTypeId from the model as it stands before it is replaced below.
		var unfiltered_chargeTypesList = await _transactionTypeService.GetListAsync(true, Model.DefaultChargeTypeId);
		// Only types whose ChargeOrPayment is "C" are kept, sorted by name; for example, types Fee
		// (C) and Refund (P) leave the list as just Fee.
		chargeTypesList = unfiltered_chargeTypesList.Where(w => w.ChargeOrPayment == "C").OrderBy(o => o.Name).ToList();

		Model = new BatchChargeSummaryModel()
		{
			TransactionDate = DateTime.Now,
			BatchName = "Charges Batch - " + DateTime.Now.ToString("yyyy-MM-dd"),
		};

		// The preference is applied only if the term is still in the loaded list: a preference of
		// 12 with term 12 present sets DefaultTermId to 12, while 12 with no such term leaves it
		// unset.
		if (defaultTermId > 0 && termsList.Any(w => w.Id == defaultTermId))
		{
			Model.DefaultTermId = defaultTermId;
		}
	}

	private void HandleReturnButtonClick()
	{
		_navigationManager.NavigateUpOneLevel();
	}

	private async Task HandleSaveBatchInfo()
	{
		// The whole model is sent, including the defaults chosen on the form, and the result's
		// BatchId builds the route of the page opened next.
		var op = await _chargeBatchService.StartNewBatch(Model);
		if (op.IsSuccess)
		{
			notifier.ShowSuccess(_loc["BATCH_SUMMARY_SAVED"]);
			_navigationManager.NavigateTo($"/studentaccounts/transactions/batchcharge/{op.BatchId}");
		}
		else
		{
			// On failure the page stays open and the entered values remain in the model, so the
			// user can submit again.
			notifier.ShowError(_loc["SAVE_BATCH_FAILED"]);
		}
	}
}
