/*
 * A Blazor page that lets the user pick an earn-as-of date and submit it as a new
 * revenue-recognition batch. The render tree builds a Telerik form around a private model, whose
 * DateTime property stands in for a DateOnly, and validates it with data annotations. On valid
 * submit the model is posted as JSON through a named HTTP client. The response status then picks a
 * warning or a success notice before the page navigates back to the batch list. Failures show an
 * error and restore the buttons, and one flag switches the button area between Save/Cancel and a
 * loader.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using System.Net.Http;

namespace WelreVio.Sis.StudentAccounts.Components.RevenueRecognition
{
    /// <summary>
    /// The page is reachable only at this fixed path; the submit and cancel handlers both return to
    /// the parent list route.
    /// </summary>
    [Route("/studentaccounts/revenuerecognition/new")]
    public class RevenueRecognitionNewBatch : ComponentBase
    {
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Created at construction so the form has a model on its first render; OnInitialized then
        /// fills in today's date.
        /// </summary>
        private NewBatchModel batchModel { get; set; } = new();
        private bool _saveClicked { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "h4");
            builder.AddContent(3, _loc["REVENUE_RECOGNITION_SELECTION"].Value);
            builder.CloseElement();

            // Sequence numbers are fixed literals so the renderer can diff each position between
            // renders; gaps in the numbering are harmless.
            builder.OpenComponent<TelerikForm>(5);
            builder.AddComponentParameter(6, "Model", (object)batchModel);
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleNewBatchSubmit));
            builder.AddAttribute(8, "FormValidation", (RenderFragment)(validationBuilder =>
            {
                validationBuilder.OpenComponent<DataAnnotationsValidator>(9);
                validationBuilder.CloseComponent();
                validationBuilder.OpenComponent<TelerikValidationSummary>(11);
                validationBuilder.CloseComponent();
            }));
            builder.AddAttribute(12, "FormItems", (RenderFragment)(itemsBuilder =>
            {
                itemsBuilder.OpenComponent<FormGroup>(13);
                itemsBuilder.AddComponentParameter(14, "Columns", 2);
                itemsBuilder.AddComponentParameter(15, "ColumnSpacing", "20px");
                itemsBuilder.AddComponentParameter(16, "LabelText", _loc["EARNING_PARAMETERS"].Value);
                itemsBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<FormItem>(18);
                    // The Field name must match the model property so validation messages attach
                    // to this item.
                    groupBuilder.AddComponentParameter(19, "Field", "AsOfDateTime");
                    groupBuilder.AddComponentParameter(20, "LabelText", $"{_loc["EARN_AS_OF_DATE"]} *");
                    groupBuilder.AddAttribute(21, "Template", (RenderFragment)(templateBuilder =>
                    {
                        templateBuilder.OpenElement(22, "label");
                        templateBuilder.AddAttribute(23, "class", "k-label k-form-label");
                        // This value matches the date picker's Id below, so clicking the label
                        // focuses the picker.
                        templateBuilder.AddAttribute(24, "for", "lowStartDate");
                        templateBuilder.AddContent(25, _loc["EARN_DATE"].Value);
                        templateBuilder.CloseElement();

                        templateBuilder.OpenComponent<TelerikDatePicker<DateTime>>(27);
                        templateBuilder.AddComponentParameter(28, "Id", "lowStartDate");
                        templateBuilder.AddComponentParameter(29, "Value", batchModel.AsOfDateTime);
                        // Writes go through the model's setter, which keeps only the calendar
                        // date. For example, a value at 14:30 is stored as that day, and the
                        // getter returns it at midnight.
                        templateBuilder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => batchModel.AsOfDateTime = value));
                        // The expression identifies the bound field to the EditContext, which the
                        // picker needs to take part in validation.
                        templateBuilder.AddComponentParameter(31, "ValueExpression", (Expression<Func<DateTime>>)(() => batchModel.AsOfDateTime));
                        templateBuilder.CloseComponent();
                    }));
                    groupBuilder.CloseComponent();
                }));
                itemsBuilder.CloseComponent();
            }));
            builder.AddAttribute(32, "FormButtons", (RenderFragment)(buttonsBuilder =>
            {
                // The fragment is rebuilt on every render, so once the flag is set this early
                // return leaves only the text and loader, with no Save or Cancel buttons.
                if (_saveClicked)
                {
                    buttonsBuilder.OpenElement(33, "span");
                    buttonsBuilder.AddContent(34, _loc["SUBMITTING_BATCH"].Value);
                    buttonsBuilder.AddContent(35, " \u00A0");
                    buttonsBuilder.CloseElement();
                    buttonsBuilder.OpenComponent<TelerikLoader>(37);
                    buttonsBuilder.CloseComponent();
                    return;
                }

                buttonsBuilder.OpenComponent<TelerikButton>(38);
                buttonsBuilder.AddComponentParameter(39, "ButtonType", ButtonType.Submit);
                buttonsBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddMarkupContent(41, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-save\"></i>&nbsp; ");
                    contentBuilder.AddContent(42, _loc["SAVE"].Value);
                }));
                buttonsBuilder.CloseComponent();

                buttonsBuilder.OpenComponent<TelerikButton>(44);
                buttonsBuilder.AddComponentParameter(45, "ButtonType", ButtonType.Button);
                buttonsBuilder.AddComponentParameter(46, "Icon", (object)FontIcon.Cancel);
                buttonsBuilder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelNewBatch));
                buttonsBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddContent(49, _loc["CANCEL"].Value);
                }));
                buttonsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // Today's date at midnight on the clock of the machine running the component, used as
            // the default earn-as-of date.
            batchModel.AsOfDateTime = DateTime.Now.Date;
        }

        private async Task HandleNewBatchSubmit()
        {
            // This flag swaps the Save and Cancel buttons for a loader, so a second click cannot
            // post a second batch while the first request is pending. It is reset only on the
            // failure paths; on success the page navigates away instead.
            _saveClicked = true;
            // The relative path below is resolved against the base address of this named client.
            var httpClient = _httpClientFactory.CreateClient("StudentAccountsAPI");
            var newBatchId = 0;

            try
            {
            // Every public property of the model is serialized: AsOfDateTime, AsOfDate and
            // BatchId, which is still 0 on a first submit.
            var response = await httpClient.PostAsJsonAsync("RevenueRecognitionProcess", batchModel);

            if (response.IsSuccessStatusCode)
            {
                // If the body deserializes to null, the next line throws, and the catch reports it
                // as a failed request.
                var result = await response.Content.ReadFromJsonAsync<BatchPostResponse>();
                newBatchId = result.BatchId;

                // A status of "X" means the batch was created but ended with nothing to earn. Any
                // other status, including null, is reported as submitted.
                if (result.Status == "X")
                {
                   // The "{id}" token in the localized text is replaced with the returned id, so a
                   // BatchId of 42 yields that message with 42 in place of the token.
                   notifier.ShowWarning(_loc["BATCH_ID_CANCELED_NO_ENTRIES_FOUND_TO_EARN"].Value.Replace("{id}", newBatchId.ToString()));
                }
                else
                {
                    notifier.ShowSuccess(_loc["BATCH_ID_SUBMITTED_FOR_PROCESSING"].Value.Replace("{id}", newBatchId.ToString()));
                }

                batchModel.BatchId = newBatchId;
                // forceLoad and replace are both false, so this is an in-app navigation that adds
                // a history entry.
                _navigationManager.NavigateTo($"/studentaccounts/revenuerecognition", false, false);
            }
            else
            {
                var content = await response.Content.ReadAsStringAsync();
                // The raw response body is shown as the error detail, whatever format the server
                // returned.
                notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], content);
                // Clearing the flag here brings the buttons back so the user can retry after the
                // error. An exception thrown by the post or by reading the response is handled
                // by the catch below, which clears the flag as well.
                _saveClicked = false;
            }
            }
            catch (Exception ex) when (ex is not NavigationException)
            {
                // The filter lets a NavigationException, which NavigateTo can throw during static
                // server rendering, pass through instead of being reported as a failed request.
                notifier.ShowError(_loc["NEW_BATCH_REQUEST_FAILED"], ex.Message);
                _saveClicked = false;
            }
        }

        private void HandleCancelNewBatch()
        {
            // Leaves without posting anything. The model's contents are dropped with the
            // component.
            _navigationManager.NavigateTo($"/studentaccounts/revenuerecognition", false, false);
        }

        // --- Helper Models ---
        private class NewBatchModel
        {
            /// <summary>
            /// A DateTime facade over AsOfDate, because the date picker binds to DateTime. The
            /// getter always yields midnight, and the setter drops any time part.
            /// </summary>
            public DateTime AsOfDateTime
            {
                get => AsOfDate.ToDateTime(TimeOnly.MinValue);
                set => AsOfDate = DateOnly.FromDateTime(value);
            }
            // Properties that will map to the API
            public DateOnly AsOfDate { get; set; }
            public int BatchId { get; set; }
        }

        /// <summary>
        /// Deserialized from the POST response. The submit handler reads BatchId and Status from
        /// it.
        /// </summary>
        private class BatchPostResponse
        {
            public int BatchId { get; set; }
            public bool IsSuccess { get; set; }
            public string Status { get; set; }
        }
    }
}
