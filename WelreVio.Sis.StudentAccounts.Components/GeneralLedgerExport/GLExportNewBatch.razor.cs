/*
 * A Blazor page with a single date field for creating a general-ledger export batch. On a valid
 * submit it posts the bound model as JSON to the named "StudentAccountsAPI" client, then reads the
 * returned batch id and status. It reports the outcome through the cascaded notifier and, on
 * success, navigates back to the export list. The _saveClicked flag is shared between the submit
 * handler and the render tree, so the buttons are swapped for a loader while a request is in
 * flight.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.GeneralLedgerExport;

[Route("/studentaccounts/glexport/new")]
public class GLExportNewBatch : ComponentBase
{
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    /// <summary>
    /// The date starts as today at midnight, and the model's setter keeps only the date part
    /// whatever the picker later sends.
    /// </summary>
    private NewBatchModel batchModel { get; set; } = new() { AsOfDateTime = DateTime.Now.Date };

    /// <summary>
    /// Set to true while a post is pending so the form shows a loader instead of the Save button,
    /// which blocks a second submit. It is reset only on failure, because success navigates away.
    /// </summary>
    private bool _saveClicked { get; set; } = false;

    /// <summary>
    /// Sequence numbers are fixed per source position and must not be renumbered at runtime, or
    /// Blazor's diffing can mismatch elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenElement(2, "h4");
        builder.AddContent(3, _loc["G_L_EXPORT_SELECTION"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(4, "\n\n    ");

        builder.OpenComponent<TelerikForm>(5);
        builder.AddComponentParameter(6, "Model", batchModel);
        // Fires only after the DataAnnotationsValidator in FormValidation finds the model valid.
        // Binding the callback to this component re-renders it when the handler awaits and again
        // when it finishes.
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleNewBatchSubmit));
        builder.AddAttribute(8, "FormValidation", (RenderFragment)(validationBuilder =>
        {
            validationBuilder.OpenComponent<DataAnnotationsValidator>(9);
            validationBuilder.CloseComponent();
            validationBuilder.AddMarkupContent(10, "\n            ");
            validationBuilder.OpenComponent<TelerikValidationSummary>(11);
            validationBuilder.CloseComponent();
        }));
        builder.AddAttribute(12, "FormItems", (RenderFragment)(itemsBuilder =>
        {
            itemsBuilder.OpenComponent<FormGroup>(13);
            itemsBuilder.AddComponentParameter(14, "Columns", 2);
            itemsBuilder.AddComponentParameter(15, "ColumnSpacing", "20px");
            itemsBuilder.AddComponentParameter(16, "LabelText", _loc["EXPORT_PARAMETERS"].Value);
            itemsBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                groupBuilder.OpenComponent<FormItem>(18);
                groupBuilder.AddComponentParameter(19, "Field", "AsOfDateTime");
                groupBuilder.AddComponentParameter(20, "LabelText", $"{_loc["TRANSACTIONS_ON_OR_BEFORE_DATE"]} *");
                groupBuilder.AddAttribute(21, "Template", (RenderFragment)(templateBuilder =>
                {
                    templateBuilder.OpenElement(22, "label");
                    templateBuilder.AddAttribute(23, "class", "k-label k-form-label");
                    // Matches the picker's Id below, so the label is tied to the date input.
                    templateBuilder.AddAttribute(24, "for", "lowStartDate");
                    templateBuilder.AddContent(25, _loc["TRANSACTIONS_ON_OR_BEFORE_DATE"].Value);
                    templateBuilder.CloseElement();
                    templateBuilder.AddMarkupContent(26, "\n                        ");
                    templateBuilder.OpenComponent<TelerikDatePicker<DateTime>>(27);
                    templateBuilder.AddComponentParameter(28, "Id", "lowStartDate");
                    templateBuilder.AddComponentParameter(29, "Value", batchModel.AsOfDateTime);
                    // Assigning through AsOfDateTime runs the model's setter, which stores the
                    // value as a DateOnly.
                    templateBuilder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => batchModel.AsOfDateTime = value));
                    // Lets the form and validator identify which model property this picker edits.
                    templateBuilder.AddComponentParameter(31, "ValueExpression", (Expression<Func<DateTime>>)(() => batchModel.AsOfDateTime));
                    templateBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();
            }));
            itemsBuilder.CloseComponent();
        }));
        builder.AddAttribute(32, "FormButtons", (RenderFragment)(buttonsBuilder =>
        {
            // While a submit is pending, only the text and loader render and neither button is
            // built.
            if (_saveClicked)
            {
                buttonsBuilder.OpenElement(33, "span");
                buttonsBuilder.AddContent(34, _loc["SUBMITTING_BATCH"].Value);
                buttonsBuilder.AddContent(35, " \u00A0");
                buttonsBuilder.CloseElement();
                buttonsBuilder.AddMarkupContent(36, "\n                ");
                buttonsBuilder.OpenComponent<TelerikLoader>(37);
                buttonsBuilder.CloseComponent();
                return;
            }

            buttonsBuilder.OpenComponent<TelerikButton>(38);
            buttonsBuilder.AddComponentParameter(39, "ButtonType", ButtonType.Submit);
            buttonsBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(saveBuilder =>
            {
                saveBuilder.AddMarkupContent(41, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-save\"></i>&nbsp; ");
                saveBuilder.AddContent(42, _loc["SAVE"].Value);
            }));
            buttonsBuilder.CloseComponent();
            buttonsBuilder.AddMarkupContent(43, "\n                ");
            buttonsBuilder.OpenComponent<TelerikButton>(44);
            buttonsBuilder.AddComponentParameter(45, "ButtonType", ButtonType.Button);
            buttonsBuilder.AddComponentParameter(46, "Icon", FontIcon.Cancel);
            buttonsBuilder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelNewBatch));
            buttonsBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(cancelBuilder =>
            {
                cancelBuilder.AddContent(49, _loc["CANCEL"].Value);
            }));
            buttonsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private async Task HandleNewBatchSubmit()
    {
        // Setting this before the first await lets the render triggered at that await show the
        // loader.
        _saveClicked = true;

        var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");

        var newBatchId = 0;
        HttpResponseMessage response;
        try
        {
            // Only transport-level failures reach the catch. An HTTP error status does not throw
            // and is handled in the else branch below.
            response = await httpClient.PostAsJsonAsync("GeneralLedgerExportProcess", batchModel);
        }
        catch (Exception ex)
        {
            notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], ex.Message);
            // Clearing the flag restores the Save button so the user can retry.
            _saveClicked = false;
            return;
        }

        if (response.IsSuccessStatusCode)
        {
            // The body is expected to carry the new batch id and a status code string.
            var i = await response.Content.ReadFromJsonAsync<BatchPostResponse>();
            newBatchId = i.BatchId;

            // Status "X" is reported as a batch that was canceled because nothing was found to
            // export. Any other status is reported as submitted.
            if (i.Status == "X")
            {
                // Replace fills the {id} placeholder in the localized text, so batch 42 yields
                // that message with "42" in place of {id}.
                notifier.ShowWarning(_loc["BATCH_ID_CANCELED_NO_ENTRIES_FOUND_TO_EXPORT"].Value.Replace("{id}", newBatchId.ToString()));
            }
            else
            {
                notifier.ShowSuccess(_loc["BATCH_ID_SUBMITTED_FOR_PROCESSING"].Value.Replace("{id}", newBatchId.ToString()));
            }

            batchModel.BatchId = newBatchId;
            // Both flags false: client-side navigation without a full reload, adding a history
            // entry rather than replacing the current one.
            _navigationManager.NavigateTo("/studentaccounts/glexport", false, false);
        }
        else
        {
            // The raw response body is shown as the error detail, whatever format the API
            // returned.
            var errorDetails = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], errorDetails);
            _saveClicked = false;
        }
    }

    private void HandleCancelNewBatch()
    {
        _navigationManager.NavigateTo("/studentaccounts/glexport", false, false);
    }

    [Inject] private IShiftsService _shiftService { get; set; }

    [Inject] private IProgramsService _programService { get; set; }

    [Inject] private IStudentGroupsService _studentGroupService { get; set; }

    [Inject] private IBillingMethodsService _billingMethodService { get; set; }

    [Inject] private ICatalogsService _catalogService { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; }

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

    // Model for submitting data to api because api uses DateOnly instead of DateTime.
    // (Telerik Date picker component doesn't support DateOnly, but does support DateTime.)
    private class NewBatchModel
    {
        /// <summary>
        /// Exposes AsOfDate as a DateTime for the picker. The getter always returns midnight, so a
        /// value set at 3:45 PM reads back as 00:00 of the same day.
        /// </summary>
        public DateTime AsOfDateTime
        {
            get { return AsOfDate.ToDateTime(TimeOnly.MinValue); }
            set { AsOfDate = DateOnly.FromDateTime(value); }
        }

        /// <summary>
        /// The stored value. Both this and AsOfDateTime are public, so JSON serialization of the
        /// model sends both.
        /// </summary>
        public DateOnly AsOfDate { get; set; }

        /// <summary>
        /// Filled from the API response after a successful post.
        /// </summary>
        public int BatchId { get; set; }
    }

    /// <summary>
    /// Shape of the JSON body read back after a successful post. Status is compared against "X" in
    /// the submit handler.
    /// </summary>
    private class BatchPostResponse
    {
        public int BatchId { get; set; }

        public bool IsSuccess { get; set; }

        public string Status { get; set; }
    }
}
