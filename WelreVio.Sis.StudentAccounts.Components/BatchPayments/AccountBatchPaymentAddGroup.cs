/*
 * A Blazor page, routed by a batch id, where a user picks a student group and submits it to add
 * that group's students to a payment batch. On initialization it loads the batch summary, whose
 * name appears in the card header, and the student group list that fills the combo box. The render
 * tree is built by hand: a fieldset that the cascading isReadonly flag disables, then a card with
 * a header and a Telerik form bound to a private FormModel checked by data annotations. A valid
 * submit posts through the payment batch service with a cancellation token, and the cts field
 * doubles as the in-flight flag that swaps the buttons for a loader. Success shows a notice and
 * navigates up one level, failure shows the response body, and Dispose cancels any pending
 * request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPayments
{
    [Route("/studentaccounts/transactions/batchpayment/{batchId:int}/studentgroup")]
    public class AccountBatchPaymentAddGroup : ComponentBase, IDisposable
    {
        /// <summary>
        /// Filled from the route segment, which the int constraint limits to integers.
        /// </summary>
        [Parameter] public int batchId { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [Inject] IStudentGroupsService _studentGroupService { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] IApplicantsService _applicantService { get; set; }
        [Inject] IPaymentBatchesService _paymentBatchService { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// StudentGroupId starts at 0, so submitting before a group is chosen fails the Range check
        /// below.
        /// </summary>
        FormModel Model { get; set; } = new FormModel();
        private List<StudentGroupListModel> _studentGroupList = new List<StudentGroupListModel>();
        [CascadingParameter] bool isReadonly { get; set; }
        public BatchPaymentSummaryModel batchInfo { get; set; } = new BatchPaymentSummaryModel();

        private class FormModel
        {
            /// <summary>
            /// The lower bound of 1 rejects the default 0, which stands for no selection.
            /// </summary>
            [Range(1, int.MaxValue, ErrorMessage = "Student Group Selection is Required")]
            public int StudentGroupId { get; set; }
        }
        /// <summary>
        /// Non-null only while HandleSubmitForm awaits the service call; RenderFormButtons and
        /// Dispose both read it.
        /// </summary>
        private System.Threading.CancellationTokenSource cts;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals in each render method, because Blazor's diffing
            // matches frames by them.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "fieldset");
            // Blazor writes a boolean attribute only when it is true, so a disabled fieldset greys
            // out every control inside it.
            builder.AddAttribute(3, "disabled", isReadonly);
            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            builder.CloseElement();
            // This Close button sits after the fieldset closes, so it stays clickable in read-only
            // mode, when RenderFormButtons shows nothing.
            if (isReadonly)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(8);
                builder.AddAttribute(9, "ButtonType", ButtonType.Button);
                builder.AddAttribute(10, "Icon", (object)FontIcon.Return);
                builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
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
            // A plain HTML button wired to an EventCallback rather than a Telerik button.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
            builder.AddAttribute(4, "class", "btn btn-link");
            builder.AddAttribute(5, "title", _loc["CLOSE"].Value);
            builder.AddMarkupContent(6, "<i class=\"fa fa-close\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "h5");
            builder.AddContent(9, _loc["ADD_STUDENT_GROUP"].Value);
            builder.AddContent(10, " - ");
            // batchInfo starts as an empty model, so the header can render before the summary
            // arrives at the first await of OnInitializedAsync.
            builder.AddContent(11, batchInfo.BatchName);
            builder.CloseElement();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikForm>(0);
            // The form calls HandleSubmitForm only when validation passes, so the service never
            // receives StudentGroupId 0.
            builder.AddAttribute(1, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitForm));
            builder.AddAttribute(2, "Columns", 3);
            builder.AddAttribute(3, "ColumnSpacing", "20px");
            builder.AddAttribute(4, "Model", (object)Model);
            builder.AddAttribute(5, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddAttribute(6, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(7, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            // Naming the property lets validation messages attach to this item.
            builder.AddAttribute(1, "Field", nameof(FormModel.StudentGroupId));
            builder.AddAttribute(2, "Template", (RenderFragment)RenderStudentGroupTemplate);
            builder.CloseComponent();
        }

        private void RenderStudentGroupTemplate(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddAttribute(2, "for", "studentgroup");
            builder.AddContent(3, _loc["STUDENT_GROUP"].Value);
            builder.CloseElement();
            builder.OpenComponent<TelerikComboBox<StudentGroupListModel, int>>(4);
            builder.AddAttribute(5, "Id", "studentgroup");
            builder.AddAttribute(6, "TextField", "DisplayName");
            builder.AddAttribute(7, "ValueField", "Id");
            builder.AddAttribute(8, "Data", _studentGroupList);
            builder.AddAttribute(9, "Value", Model.StudentGroupId);
            // Two-way binding is written out by hand: ValueChanged writes the chosen Id back to
            // the model.
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { Model.StudentGroupId = value; }));
            // ValueExpression tells the form's validation which model field this combo box edits.
            builder.AddAttribute(11, "ValueExpression", (Expression<Func<int>>)(() => Model.StudentGroupId));
            builder.CloseComponent();
            builder.OpenElement(12, "small");
            builder.AddContent(13, _loc["STUDENTS_IN_THE_GROUP_WILL_BE_ADDED_TO_THE_PAYMENTS_BATCH_ONLY_IF_THEY_ARE_NOT_ALREADY_IN_THE_BATCH"].Value);
            builder.CloseElement();
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            if (!isReadonly)
            {
                // While a request is in flight, the loader replaces both buttons, so the form
                // cannot be submitted twice.
                if (cts != null)
                {
                    builder.OpenElement(0, "span");
                    builder.AddContent(1, _loc["PROCESSING_P"].Value);
                    builder.AddContent(2, " \u00A0");
                    builder.CloseElement();
                    builder.OpenComponent<TelerikLoader>(3);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<TelerikButton>(4);
                    builder.AddAttribute(5, "ButtonType", ButtonType.Submit);
                    builder.AddAttribute(6, "ThemeColor", "primary");
                    builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_TO_BATCH"].Value)));
                    builder.CloseComponent();
                    builder.OpenComponent<TelerikButton>(8);
                    builder.AddAttribute(9, "ButtonType", ButtonType.Button);
                    builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
                    builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL"].Value)));
                    builder.CloseComponent();
                }
            }
        }

        protected override async Task OnInitializedAsync()
        {
            await RefreshData();
        }

        private async Task RefreshData()
        {
            // The summary and the group list are fetched one after the other, not in parallel.
            batchInfo = await _paymentBatchService.GetBatchPaymentSummaryDetailsAsync(batchId);
            _studentGroupList = await _studentGroupService.GetListAsync(false);
        }
        private async Task HandleSubmitForm()
        {
            // Any existing source is cancelled before a new one replaces it.
            if (cts != null)
            {
                cts.Cancel();
            }
            cts = new System.Threading.CancellationTokenSource();

            // The token lets Dispose cancel this request if the page is left while it is pending.
            HttpResponseMessage response = await _paymentBatchService.AddStudentGroupToBatch(batchId, Model.StudentGroupId, cts.Token);
            // Only the status code decides success; the body is read only on failure.
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["STUDENTS_ADDED_TO_BATCH"]);
                // Leaves this page once the group has been added.
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The raw response body is shown as the error detail.
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ADD_STUDENT_GROUP_FAILED"], content);
            }
            // Clearing the field makes the next render show the buttons again instead of the
            // loader.
            cts = null;
        }

        /// <summary>
        /// Shared by the header close button, the read-only Close button and the Cancel button.
        /// </summary>
        private void HandleReturnButtonClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        public void Dispose()
        {
            // cts is null once a submit completes, so only a request still pending is cancelled
            // and disposed here.
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
            }
        }
    }
}
