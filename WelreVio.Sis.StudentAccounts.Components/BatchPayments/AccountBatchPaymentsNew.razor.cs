/*
 * Defines a Blazor page at the new payment batch route that builds its UI by hand with
 * RenderTreeBuilder: a Telerik card holding a form whose fields bind to a
 * BatchPaymentSummaryModel. On initialization it loads terms, payment-type transaction types and
 * bank accounts, then replaces Model with a fresh one filled with defaults. A valid submit passes
 * Model to the payment batch service and, on success, moves to the new batch's page. The close
 * button and the form's cancel button both navigate up one level. The render methods nest through
 * RenderFragment delegates, and each delegate numbers its frames from zero with its own builder.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPayments;

[Route("/studentaccounts/transactions/batchpayment/new")]
public class AccountBatchPaymentsNew : ComponentBase
{
    [Inject] IUserProfileService _userProfileService { get; set; }

    [Inject] ITransactionTypesService _transactionTypeService { get; set; }

    [Inject] IBankAccountsService _bankAccountService { get; set; }

    [Inject] ITermsService _termService { get; set; }

    [Inject] IPaymentBatchesService _paymentBatchService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Supplied by an ancestor's cascading value; the save handler reports success or failure
    /// through it.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [CascadingParameter] private bool isReadonly { get; set; }
    /// <summary>
    /// Given as the TelerikForm's Model and read by every combo box and template; RefreshData swaps
    /// in a new instance, so bindings pick up that instance on the next render.
    /// </summary>
    private BatchPaymentSummaryModel Model { get; set; } = new();
    private List<TermListModel> termsList { get; set; } = new();
    private List<TransactionTypeListModel> paymentTypesList { get; set; } = new();
    private List<BankAccountListModel> bankAccountsList { get; set; } = new();

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders; the
    /// card's content is passed as a RenderFragment and rendered by the card itself.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
        builder.CloseComponent();
        builder.OpenComponent<CardBody>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
    }

    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "float: right;");
        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
        builder.AddAttribute(4, "class", "btn btn-link");
        // The indexer returns a LocalizedString, and the cast uses its implicit conversion to the
        // plain text.
        builder.AddAttribute(5, "title", (string)_loc["CLOSE"]);
        builder.AddMarkupContent(6, "<i class=\"fa fa-close\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "h5");
        builder.AddContent(9, (string)_loc["NEW_PAYMENTS_BATCH"]);
        builder.CloseElement();
    }

    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        builder.AddComponentParameter(1, "Model", (object)Model);
        // OnValidSubmit fires only after the form's validation passes, so HandleSaveBatchInfo runs
        // against a model that passed validation.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveBatchInfo));
        builder.AddAttribute(3, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(4, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.CloseComponent();
    }

    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "Columns", 2);
        builder.AddComponentParameter(2, "ColumnSpacing", "18px");
        builder.AddComponentParameter(3, "LabelText", (string)_loc["DETAIL_TRANSACTION_DEFAULT_VALUES"]);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderGroupItems);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each Field string must match a BatchPaymentSummaryModel property name for the form to bind
    /// it. Items are spaced ten sequence numbers apart so the helpers can use offsets from their
    /// base number without colliding.
    /// </summary>
    private void RenderGroupItems(RenderTreeBuilder builder)
    {
        AddLabeledItem(builder, 0, "BatchName", _loc["BATCH_NAME"]);

        builder.OpenComponent<FormItem>(10);
        builder.AddComponentParameter(11, "Field", "DefaultTermId");
        // The template lambda gets its own builder, so its sequence numbers start again at zero.
        builder.AddAttribute(12, "Template", (RenderFragment)(template =>
        {
            AddSetupLabel(template, 0, "termId", "/settings/config/{instid}/academics/terms", _loc["DEFAULT_TERM"]);
            // The setter lambda writes the chosen id straight into Model, and the getter
            // expression tells the form which property to validate.
            AddComboBox(template, 10, termsList, "termId", Model.DefaultTermId,
                value => Model.DefaultTermId = value, () => Model.DefaultTermId);
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(20);
        builder.AddComponentParameter(21, "Field", "DefaultPaymentTypeId");
        builder.AddAttribute(22, "Template", (RenderFragment)(template =>
        {
            AddSetupLabel(template, 0, "chargeType", "/settings/config/{instid}/studentaccounts/transactioncodes", _loc["DEFAULT_PAYMENT_TYPE"]);
            AddComboBox(template, 10, paymentTypesList, "chargeType", Model.DefaultPaymentTypeId,
                value => Model.DefaultPaymentTypeId = value, () => Model.DefaultPaymentTypeId);
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(30);
        builder.AddComponentParameter(31, "Field", "DefaultBankAccountId");
        builder.AddAttribute(32, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddContent(1, (string)_loc["DEFAULT_BANK_ACCOUNT"]);
            template.CloseElement();
            // Passing null for the id leaves the combo box without an Id, since this label is a
            // plain element with no For link.
            AddComboBox(template, 10, bankAccountsList, null, Model.DefaultBankAccountId,
                value => Model.DefaultBankAccountId = value, () => Model.DefaultBankAccountId);
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(40);
        builder.AddAttribute(41, "Template", (RenderFragment)(template =>
        {
            // Gets the current payment type and the filtered list alongside the description;
            // DescriptionChanged writes edits back into Model.Description, which is passed in
            // again on the next render.
            template.OpenComponent<TransactionDescriptionComponent>(0);
            template.AddComponentParameter(1, "TransactionTypeId", Model.DefaultPaymentTypeId);
            template.AddComponentParameter(2, "TransactionTypeList", paymentTypesList);
            template.AddComponentParameter(3, "Title", (string)_loc["DEFAULT_DESCRIPTION"]);
            template.AddComponentParameter(4, "Description", Model.Description);
            template.AddComponentParameter(5, "DescriptionChanged",
                EventCallback.Factory.Create<string>(this, (Action<string>)(value => Model.Description = value)));
            template.CloseComponent();
        }));
        builder.CloseComponent();

        // Items with only Field and LabelText get the editor the form picks for the property's
        // type.
        AddLabeledItem(builder, 50, "ReferenceNumber", _loc["DEFAULT_REF"]);
        AddLabeledItem(builder, 60, "TransactionDate", _loc["DEFAULT_TRANSACTION_DATE"]);
        AddLabeledItem(builder, 70, "DefaultAmount", _loc["DEFAULT_AMOUNT"]);
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormButtonsComponent>(0);
        builder.AddComponentParameter(1, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence, sequence + 1 and sequence + 2, so callers must leave at least three numbers
    /// free.
    /// </summary>
    private static void AddLabeledItem(RenderTreeBuilder builder, int sequence, string field, string labelText)
    {
        builder.OpenComponent<FormItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        builder.AddComponentParameter(sequence + 2, "LabelText", labelText);
        builder.CloseComponent();
    }

    private static void AddSetupLabel(RenderTreeBuilder builder, int sequence, string forId, string route, string name)
    {
        builder.OpenComponent<SetupLabel>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", forId);
        builder.AddComponentParameter(sequence + 2, "Route", route);
        builder.AddComponentParameter(sequence + 3, "Name", name);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses numbers from sequence through sequence + 7; for example, a base of 10 occupies 10 to
    /// 17. When id is null, sequence + 2 is skipped, which is allowed because sequence numbers only
    /// need to stay constant per position. Items show their Name and bind their Id, and the
    /// nullable value allows no selection.
    /// </summary>
    private void AddComboBox<TItem>(RenderTreeBuilder builder, int sequence, List<TItem> data, string id,
        int? value, Action<int?> setValue, Expression<Func<int?>> valueExpression)
    {
        builder.OpenComponent<TelerikComboBox<TItem, int?>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Data", data);
        if (id != null)
            builder.AddComponentParameter(sequence + 2, "Id", id);
        builder.AddComponentParameter(sequence + 3, "TextField", "Name");
        builder.AddComponentParameter(sequence + 4, "ValueField", "Id");
        builder.AddComponentParameter(sequence + 5, "Value", value);
        builder.AddComponentParameter(sequence + 6, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
        builder.AddComponentParameter(sequence + 7, "ValueExpression", valueExpression);
        builder.CloseComponent();
    }

    /// <summary>
    /// The first render can happen before this finishes, showing empty lists and the initial model
    /// until the loads complete.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }

    private async Task RefreshData()
    {
        // The preference is read with "0" as its fallback, and a null from GetIntValue becomes 0,
        // which the check below treats as no default term.
        var defaultTerm = await _userProfileService.GetPreferenceAsync("Term", "0");
        var defaultTermId = defaultTerm.GetIntValue() ?? 0;

        // These ids are read before Model is rebuilt below, so each list call gets the ids of the
        // model as it stood before.
        termsList = await _termService.GetListAsync(true, Model.DefaultTermId);

        var paymentTypes = await _transactionTypeService.GetListAsync(true, Model.DefaultPaymentTypeId);
        // Keeps only entries whose ChargeOrPayment is "P", sorted by Name; these feed both the
        // combo box and the description component.
        paymentTypesList = paymentTypes.Where(w => w.ChargeOrPayment == "P").OrderBy(o => o.Name).ToList();

        var bankAccounts = await _bankAccountService.GetListAsync(true, Model.DefaultBankAccountId);
        bankAccountsList = bankAccounts.OrderBy(o => o.Name).ToList();

        // Replaces the whole model. A bank account is preselected only when exactly one exists:
        // one account with Id 7 gives 7, while zero or two give null. The batch name appends
        // today's local date formatted as yyyy-MM-dd.
        Model = new BatchPaymentSummaryModel
        {
            TransactionDate = DateTime.Now,
            BatchName = "Payments Batch - " + DateTime.Now.ToString("yyyy-MM-dd"),
            DefaultBankAccountId = bankAccountsList.Any() && bankAccountsList.Count == 1 ? bankAccountsList.First().Id : null
        };

        // Applies the saved term only if it is positive and present in the loaded list. For
        // example, a preference of 12 with no term 12 in termsList leaves the term unselected.
        if (defaultTermId > 0 && termsList.Any(w => w.Id == defaultTermId))
            Model.DefaultTermId = defaultTermId;
    }

    /// <summary>
    /// Shared by the header close button and the form's cancel event.
    /// </summary>
    private void HandleReturnButtonClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    private async Task HandleSaveBatchInfo()
    {
        // The service returns an outcome with IsSuccess and, on success, the BatchId used to build
        // the next route.
        var result = await _paymentBatchService.StartNewBatch(Model);

        if (result.IsSuccess)
        {
            notifier.ShowSuccess(_loc["BATCH_SUMMARY_SAVED"]);
            // Passing false does not force a full page load, so navigation stays within the app.
            _navigationManager.NavigateTo($"/studentaccounts/transactions/batchpayment/{result.BatchId}", false);
        }
        else
        {
            // On failure the page and its model stay as they are, so the user can submit again.
            notifier.ShowError(_loc["SAVE_BATCH_FAILED"]);
        }
    }
}
