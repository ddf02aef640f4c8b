/*
 * Renders a hand-built Blazor form for starting a new statement-generation batch, and posts the
 * result to the student accounts API. On initialization the page loads lookup lists from the
 * injected services into the fields that feed the combo boxes and multi-select, and it defaults
 * the as-of date to today. On a valid submit the model goes out as JSON through the
 * "StudentAccountsAPI" named client. On success the page reports the new batch id and navigates
 * back to statement processing; on failure it shows the error and restores the buttons. The shared
 * _saveClicked flag swaps the form buttons for a loader while a post is in flight, and the
 * cascaded isReadonly flag disables every input.
 */
#nullable enable
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Common;

namespace WelreVio.Sis.StudentAccounts.Components.StatementProcessing;

/// <summary>
/// Page served at this URL; HandleNewBatchSubmit and HandleCancelNewBatch both return to the parent
/// statement processing route.
/// </summary>
[Route("/studentaccounts/statementprocessing/new")]
public class StatementGenerationNewBatch : ComponentBase
{
    /// <summary>
    /// Supplied by an ancestor component and used by HandleNewBatchSubmit for both the success
    /// toast and the error toasts.
    /// </summary>
    [CascadingParameter] public NotificationComponent? notifier { get; set; }
    /// <summary>
    /// Cascaded flag: it disables the whole fieldset, is forwarded to FormButtonsComponent, and
    /// adds a separate Close button below the form.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Lookup services; each is called exactly once, in OnInitializedAsync.
    /// </summary>
    [Inject] private IStatusesService _statusService { get; set; }
    [Inject] private IShiftsService _shiftService { get; set; }
    [Inject] private ITermsService _termService { get; set; }
    [Inject] private IProgramsService _programService { get; set; }
    [Inject] private IStudentGroupsService _studentGroupService { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    /// <summary>
    /// A fresh named client is created for every submit rather than being held in a field.
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

    /// <summary>
    /// True from the start of a submit until the post fails; RenderFormButtons shows a loader
    /// instead of buttons while it is set. On success it is never cleared because the page
    /// navigates away.
    /// </summary>
    private bool _saveClicked { get; set; } = false;

    /// <summary>
    /// The single instance bound to TelerikForm and validated by DataAnnotationsValidator; it is
    /// also posted as the request body. Editors write into it through their ValueChanged callbacks.
    /// </summary>
    private NewBatchModel batchModel = new();
    /// <summary>
    /// Lists start empty so the first render, which happens before the awaits in OnInitializedAsync
    /// finish, hands non-null Data to the editors; each list is later replaced whole.
    /// </summary>
    List<StatusModel> statusList = new List<StatusModel>();
    List<StudentGroupListModel> studentGroupList = new List<StudentGroupListModel>();
    List<ProgramListModel> programList = new List<ProgramListModel>();
    List<TermListModel> termList = new List<TermListModel>();
    private List<ShiftModel> shiftList = new List<ShiftModel>();


    /// <summary>
    /// Sequence numbers here are literal constants because Blazor's diff matches frames by them;
    /// they must stay fixed per source position. That is why the conditional Close button keeps its
    /// 12–18 whether or not it renders. Each nested RenderFragment lambda restarts its own
    /// numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenElement(2, "h4");
        builder.AddContent(3, _loc["STATEMENT_SELECTION"].Value);
        builder.CloseElement();

        builder.OpenElement(4, "fieldset");
        // Blazor emits a bool attribute only when it is true, so in readonly mode the disabled
        // fieldset disables every native input inside the form, buttons included.
        builder.AddAttribute(5, "disabled", isReadonly);
        builder.OpenComponent<TelerikForm>(6);
        builder.AddAttribute(7, "Model", batchModel);
        // OnValidSubmit fires only after the data annotations pass, so the Required and MaxLength
        // rules on NewBatchModel gate the HTTP post.
        builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleNewBatchSubmit));
        builder.AddAttribute(9, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(0);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(1);
            validation.CloseComponent();
        }));
        // Method groups cast to RenderFragment are re-invoked on every render, so the items and
        // buttons always read the current batchModel and _saveClicked values.
        builder.AddAttribute(10, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(11, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.CloseComponent();
        builder.CloseElement();

        // This Close button sits after the fieldset closes, so it stays clickable even though
        // everything inside the fieldset is disabled.
        if (isReadonly)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(14);
            // ButtonType.Button keeps this click from submitting any enclosing form.
            builder.AddAttribute(15, "ButtonType", ButtonType.Button);
            builder.AddAttribute(16, "Icon", FontIcon.Cancel);
            builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelNewBatch));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, _loc["CLOSE"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderFormItems(RenderTreeBuilder items)
    {
        // Date and description
        items.OpenComponent<FormGroup>(0);
        items.AddAttribute(1, "Columns", 2);
        items.AddAttribute(2, "ColumnSpacing", "20px");
        items.AddAttribute(3, "LabelText", _loc["DATE_AND_DESCRIPTION"].Value);
        items.AddAttribute(4, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(0);
            // Field must name a NewBatchModel property exactly, since TelerikForm resolves it
            // against the Model.
            group.AddAttribute(1, "Field", "AsOfDate");
            group.AddAttribute(2, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "asofDate");
                item.AddContent(3, _loc["AS_OF_DATE"].Value);
                item.CloseElement();
                item.OpenComponent<TelerikDatePicker<DateOnly>>(4);
                item.AddAttribute(5, "Id", "asofDate");
                item.AddAttribute(6, "Value", batchModel.AsOfDate);
                // The callback writes straight into batchModel; because it is created against
                // this, the component re-renders afterwards.
                item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<DateOnly>(this, value => batchModel.AsOfDate = value));
                item.AddAttribute(8, "ValueExpression", (Expression<Func<DateOnly>>)(() => batchModel.AsOfDate));
                item.CloseComponent();
            }));
            group.CloseComponent();

            // This item has no Template, so TelerikForm generates its default editor for the
            // string Description property.
            group.OpenComponent<FormItem>(3);
            group.AddAttribute(4, "Field", "Description");
            group.CloseComponent();
        }));
        items.CloseComponent();

        // Late fee calculation
        items.OpenComponent<FormGroup>(5);
        items.AddAttribute(6, "Columns", 3);
        items.AddAttribute(7, "ColumnSpacing", "20px");
        items.AddAttribute(8, "LabelText", _loc["LATE_FEE_CALCULATION"].Value);
        items.AddAttribute(9, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(0);
            group.AddAttribute(1, "Field", "LateFeePercent");
            group.AddAttribute(2, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "lateFeePercent");
                item.AddContent(3, _loc["LATE_FEE_PERCENT"].Value);
                item.CloseElement();
                // A nullable decimal lets the user clear the box back to null, and a null percent
                // is what disables the min and max boxes below.
                item.OpenComponent<TelerikNumericTextBox<decimal?>>(4);
                item.AddAttribute(5, "Id", "lateFeePercent");
                item.AddAttribute(6, "Value", batchModel.LateFeePercent);
                item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => batchModel.LateFeePercent = value));
                item.AddAttribute(8, "ValueExpression", (Expression<Func<decimal?>>)(() => batchModel.LateFeePercent));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(3);
            group.AddAttribute(4, "Field", "MinLateFee");
            group.AddAttribute(5, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "minLateFee");
                item.AddContent(3, _loc["MIN_LATE_FEE"].Value);
                item.CloseElement();
                item.OpenComponent<TelerikNumericTextBox<decimal?>>(4);
                // Enabled follows LateFeePercent.HasValue and is re-evaluated on each render.
                // Typing a percent therefore enables min and max immediately. Clearing the percent
                // disables them again, but any values already entered stay in batchModel and are
                // posted.
                item.AddAttribute(5, "Enabled", batchModel.LateFeePercent.HasValue);
                item.AddAttribute(6, "Id", "minLateFee");
                item.AddAttribute(7, "Value", batchModel.MinLateFee);
                item.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => batchModel.MinLateFee = value));
                item.AddAttribute(9, "ValueExpression", (Expression<Func<decimal?>>)(() => batchModel.MinLateFee));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(6);
            group.AddAttribute(7, "Field", "MaxLateFee");
            group.AddAttribute(8, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "maxLateFee");
                item.AddContent(3, _loc["MAX_LATE_FEE"].Value);
                item.CloseElement();
                item.OpenComponent<TelerikNumericTextBox<decimal?>>(4);
                item.AddAttribute(5, "Enabled", batchModel.LateFeePercent.HasValue);
                item.AddAttribute(6, "Id", "maxLateFee");
                item.AddAttribute(7, "Value", batchModel.MaxLateFee);
                item.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => batchModel.MaxLateFee = value));
                item.AddAttribute(9, "ValueExpression", (Expression<Func<decimal?>>)(() => batchModel.MaxLateFee));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(9);
            group.AddAttribute(10, "Field", "GraceDays");
            group.AddAttribute(11, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "graceDays");
                item.AddContent(3, _loc["GRACE_DAYS"].Value);
                item.CloseElement();
                // A non-nullable int, so GraceDays is posted as 0 when the user never touches it.
                item.OpenComponent<TelerikNumericTextBox<int>>(4);
                item.AddAttribute(5, "Id", "graceDays");
                item.AddAttribute(6, "Value", batchModel.GraceDays);
                item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => batchModel.GraceDays = value));
                item.AddAttribute(8, "ValueExpression", (Expression<Func<int>>)(() => batchModel.GraceDays));
                item.CloseComponent();
            }));
            group.CloseComponent();
        }));
        items.CloseComponent();

        // Additional selection (optional)
        items.OpenComponent<FormGroup>(10);
        items.AddAttribute(11, "Columns", 2);
        items.AddAttribute(12, "ColumnSpacing", "20px");
        items.AddAttribute(13, "LabelText", _loc["ADDITIONAL_SELECTION_OPTIONAL"].Value);
        items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<FormItem>(0);
            group.AddAttribute(1, "Field", "StudentGroupId");
            group.AddAttribute(2, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "studentGroupId");
                item.AddContent(3, _loc["STUDENT_GROUP"].Value);
                item.CloseElement();
                // With int? as the value type, no selection leaves StudentGroupId null. TextField
                // and ValueField name properties on StudentGroupListModel.
                item.OpenComponent<TelerikComboBox<StudentGroupListModel, int?>>(4);
                item.AddAttribute(5, "Data", studentGroupList);
                item.AddAttribute(6, "Id", "studentGroupId");
                item.AddAttribute(7, "TextField", "Name");
                item.AddAttribute(8, "ValueField", "Id");
                item.AddAttribute(9, "Width", "100%");
                item.AddAttribute(10, "Value", batchModel.StudentGroupId);
                item.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => batchModel.StudentGroupId = value));
                item.AddAttribute(12, "ValueExpression", (Expression<Func<int?>>)(() => batchModel.StudentGroupId));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(3);
            group.AddAttribute(4, "Field", "StatusIdList");
            group.AddAttribute(5, "Template", (RenderFragment)(item =>
            {
                // SetupLabel takes the place of the plain label element here; its For value
                // matches the multi-select Id below.
                item.OpenComponent<SetupLabel>(0);
                item.AddAttribute(1, "For", "statuses");
                item.AddAttribute(2, "Route", "/settings/config/0/general/studentstatuses");
                item.AddAttribute(3, "Name", _loc["STATUS_ES"].Value);
                item.CloseComponent();
                // Binds a List<int> of status ids; ValueChanged replaces batchModel.StatusIdList
                // with the list the component supplies rather than mutating the original.
                item.OpenComponent<TelerikMultiSelect<StatusModel, int>>(4);
                item.AddAttribute(5, "Data", statusList);
                item.AddAttribute(6, "Id", "statuses");
                item.AddAttribute(7, "TextField", "Name");
                item.AddAttribute(8, "ValueField", "Id");
                item.AddAttribute(9, "Width", "100%");
                item.AddAttribute(10, "Value", batchModel.StatusIdList);
                item.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => batchModel.StatusIdList = value));
                item.AddAttribute(12, "ValueExpression", (Expression<Func<List<int>>>)(() => batchModel.StatusIdList));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(6);
            group.AddAttribute(7, "Field", "ProgramId");
            // These later items set LabelText as well, although their templates render their own
            // labels.
            group.AddAttribute(8, "LabelText", _loc["PROGRAM"].Value);
            group.AddAttribute(9, "Template", (RenderFragment)(item =>
            {
                item.OpenComponent<SetupLabel>(0);
                item.AddAttribute(1, "For", "programId");
                item.AddAttribute(2, "Route", "/settings/config/{instid}/academics/programs");
                item.AddAttribute(3, "Name", _loc["PROGRAM"].Value);
                item.CloseComponent();
                item.OpenComponent<TelerikComboBox<ProgramListModel, int?>>(4);
                item.AddAttribute(5, "Data", programList);
                item.AddAttribute(6, "Id", "programId");
                item.AddAttribute(7, "TextField", "Name");
                item.AddAttribute(8, "ValueField", "Id");
                item.AddAttribute(9, "Width", "100%");
                item.AddAttribute(10, "Value", batchModel.ProgramId);
                item.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => batchModel.ProgramId = value));
                item.AddAttribute(12, "ValueExpression", (Expression<Func<int?>>)(() => batchModel.ProgramId));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(10);
            group.AddAttribute(11, "Field", "ShiftId");
            group.AddAttribute(12, "LabelText", _loc["SHIFT"].Value);
            group.AddAttribute(13, "Template", (RenderFragment)(item =>
            {
                item.OpenComponent<SetupLabel>(0);
                item.AddAttribute(1, "For", "shiftId");
                item.AddAttribute(2, "Route", "/settings/config/0/academics/shifts");
                item.AddAttribute(3, "Name", _loc["SHIFT"].Value);
                item.CloseComponent();
                item.OpenComponent<TelerikComboBox<ShiftModel, int?>>(4);
                item.AddAttribute(5, "Data", shiftList);
                item.AddAttribute(6, "Id", "shiftId");
                item.AddAttribute(7, "TextField", "Name");
                item.AddAttribute(8, "ValueField", "Id");
                item.AddAttribute(9, "Width", "100%");
                item.AddAttribute(10, "Value", batchModel.ShiftId);
                item.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => batchModel.ShiftId = value));
                item.AddAttribute(12, "ValueExpression", (Expression<Func<int?>>)(() => batchModel.ShiftId));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(14);
            group.AddAttribute(15, "Field", "LowStartDate");
            group.AddAttribute(16, "LabelText", _loc["LOW_START_DATE"].Value);
            group.AddAttribute(17, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "lowStartDate");
                item.AddContent(3, _loc["LOW_START_DATE"].Value);
                item.CloseElement();
                // The low and high start dates are independent nullable pickers; nothing in this
                // model checks that low is on or before high.
                item.OpenComponent<TelerikDatePicker<DateTime?>>(4);
                item.AddAttribute(5, "Id", "lowStartDate");
                item.AddAttribute(6, "Value", batchModel.LowStartDate);
                item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => batchModel.LowStartDate = value));
                item.AddAttribute(8, "ValueExpression", (Expression<Func<DateTime?>>)(() => batchModel.LowStartDate));
                item.CloseComponent();
            }));
            group.CloseComponent();

            group.OpenComponent<FormItem>(18);
            group.AddAttribute(19, "Field", "HighStartDate");
            group.AddAttribute(20, "LabelText", _loc["HIGH_START_DATE"].Value);
            group.AddAttribute(21, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "highStartDate");
                item.AddContent(3, _loc["HIGH_START_DATE"].Value);
                item.CloseElement();
                item.OpenComponent<TelerikDatePicker<DateTime?>>(4);
                item.AddAttribute(5, "Id", "highStartDate");
                item.AddAttribute(6, "Value", batchModel.HighStartDate);
                item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => batchModel.HighStartDate = value));
                item.AddAttribute(8, "ValueExpression", (Expression<Func<DateTime?>>)(() => batchModel.HighStartDate));
                item.CloseComponent();
            }));
            group.CloseComponent();
        }));
        items.CloseComponent();
    }

    /// <summary>
    /// Returns early while a submit is pending, so only the "submitting" text and loader render and
    /// the buttons cannot be clicked again mid-post. The trailing non-breaking space keeps a
    /// visible gap before the loader.
    /// </summary>
    private void RenderFormButtons(RenderTreeBuilder buttons)
    {
        if (_saveClicked)
        {
            buttons.OpenElement(0, "span");
            buttons.AddContent(1, _loc["SUBMITTING_BATCH"].Value);
            buttons.AddContent(2, " \u00A0");
            buttons.CloseElement();
            buttons.OpenComponent<TelerikLoader>(3);
            buttons.CloseComponent();
            return;
        }

        // Sequence numbers continue from 4 so they never collide with the frames in the
        // early-return branch above.
        buttons.OpenComponent<FormButtonsComponent>(4);
        buttons.AddAttribute(5, "isReadonly", isReadonly);
        buttons.AddAttribute(6, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelNewBatch));
        buttons.CloseComponent();
    }


    /// <summary>
    /// The five loads run one after another. Blazor renders once when the first incomplete await
    /// yields, so the editors first appear with empty lists. AsOfDate is assigned only after all
    /// five loads complete, so until then the picker shows default(DateOnly). If any load throws,
    /// the date is never set.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        statusList = await _statusService.GetListAsync();
        studentGroupList = await _studentGroupService.GetListAsync(false);
        programList = await _programService.GetListAsync();
        termList = await _termService.GetListAsync(true);
        shiftList = await _shiftService.GetListAsync();

        // DateTime.Now reads the local clock of wherever this component executes; only its date
        // part is kept.
        batchModel.AsOfDate = DateOnly.FromDateTime(DateTime.Now);
    }


    /// <summary>
    /// Runs only after validation succeeds. It sets the busy flag, posts batchModel, and on a
    /// success status reads the new batch id, notifies, and navigates away. On a transport
    /// exception or a non-success status it shows the error and clears the busy flag so the user
    /// can retry.
    /// </summary>
    private async Task HandleNewBatchSubmit()
    {
        // Set before the first await so the re-render that await triggers already shows the
        // loader.
        _saveClicked = true;

        // The relative URI used below is resolved against this named client's configured base
        // address.
        var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
        
        int batchId = 0;
        HttpResponseMessage responseMessage;
        // Only the send itself is wrapped; exceptions raised while reading the response body later
        // are not caught here.
        try
        {
            responseMessage = await client.PostAsJsonAsync("StatementGenerationProcess", batchModel);
        }
        catch (Exception ex)
        {
            notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], ex.Message);
            _saveClicked = false;
            return;
        }

        // A non-success status falls to the else branch, which shows the raw response body as the
        // error detail.
        if (responseMessage.IsSuccessStatusCode)
        {
            // The body is deserialized into BatchPostResponse with web defaults, so property names
            // match case-insensitively; the null-forgiving operator assumes a non-null body.
            var response = await responseMessage.Content.ReadFromJsonAsync<BatchPostResponse>();
            batchId = response!.BatchId;
            // The localized text carries an "{id}" placeholder that is replaced literally; for
            // example, batch 42 turns "{id}" into "42".
            notifier.ShowSuccess(_loc["BATCH_ID_SUBMITTED_FOR_PROCESSING"].Value.Replace("{id}", batchId.ToString()));

            // The id is stored on the model before navigating, while the component is still alive.
            batchModel.BatchId = batchId;
            // forceLoad is false, so this is client-side navigation without a full page reload.
            _navigationManager.NavigateTo("/studentaccounts/statementprocessing", false);
        }
        else
        {
            var error = await responseMessage.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], error);
            // Cleared so the form buttons return for a retry; every entered value stays in
            // batchModel.
            _saveClicked = false;
        }

        
    }

    /// <summary>
    /// Leaves without posting; the entered values are lost along with this component instance.
    /// </summary>
    private void HandleCancelNewBatch()
    {
        _navigationManager.NavigateTo("/studentaccounts/statementprocessing", false);
    }

    /// <summary>
    /// Serves as both the form model and the JSON request body. PostAsJsonAsync uses web serializer
    /// defaults, so the properties go out camel-cased.
    /// </summary>
    private class NewBatchModel
    {
        /// <summary>
        /// Zero when posted; HandleNewBatchSubmit fills it only after the server returns an id.
        /// </summary>
        public int BatchId { get; set; } = default!;
        public int? ProgramId { get; set; }
        public int? ShiftId { get; set; }
        /// <summary>
        /// Required on a non-nullable value type never fails, because DateOnly always holds a
        /// value, even default.
        /// </summary>
        [Required]
        public DateOnly AsOfDate { get; set; }
        /// <summary>
        /// A null or empty string fails Required because empty strings are disallowed by default,
        /// and anything over 200 characters fails MaxLength.
        /// </summary>
        [Required]
        [MaxLength(200)]
        public string Description { get; set; }
        public int GraceDays { get; set; } = default!;
        /// <summary>
        /// No editor in RenderFormItems sets this property, so it is posted as null.
        /// </summary>
        public int? LateFeeTransactionTypeId { get; set; }
        public decimal? LateFeePercent { get; set; }
        public decimal? MinLateFee { get; set; }
        public decimal? MaxLateFee { get; set; }
        public DateTime? LowStartDate { get; set; }
        public DateTime? HighStartDate { get; set; }
        public int? StudentGroupId { get; set; }
        /// <summary>
        /// Initialized so an untouched selection posts as an empty array rather than null.
        /// </summary>
        public List<int> StatusIdList { get; set; } = new List<int>();
    }

    /// <summary>
    /// The shape read from a successful post response; HandleNewBatchSubmit takes only BatchId from
    /// it.
    /// </summary>
    private class BatchPostResponse
    {
        public int BatchId { get; set; } = default!;
        public string Status { get; set; } = default!;
        public bool IsSuccess { get; set; } = default!;
    }
}
