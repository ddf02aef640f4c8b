/*
 * A routed Blazor page that adds the students of one chosen student group to the charge batch
 * named by the route's batchId. Initialization loads the batch summary, whose name appears in the
 * header, and the list of student groups for the drop-down. The render tree is built by hand: a
 * Telerik card whose header and body are split into separate render methods. A valid submit sends
 * one request through the batch service, reports the result through the cascaded notifier and goes
 * up one level only on success. The cts field is non-null only while that request is running, and
 * the button area reads it to swap the buttons for a loader.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace WelreVio.Sis.StudentAccounts.Components.BatchCharges
{
    /// <summary>
    /// The int constraint means a non-numeric segment never reaches this page, so batchId always
    /// holds a parsed integer.
    /// </summary>
    [Route("/studentaccounts/transactions/batchcharge/{batchId:int}/studentgroup")]
    public class AccountBatchChargeAddGroup: ComponentBase, IDisposable
    {
        [Parameter] public int batchId { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] bool isReadonly { get; set; }
        [Inject] private IStudentGroupsService _studentGroupService { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IApplicantsService _applicantService { get; set; }
        [Inject] private IChargeBatchesService _chargeBatchService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// A new FormModel starts with StudentGroupId 0, which fails its Range(1, ...) rule, so
        /// nothing can be submitted until a group is picked.
        /// </summary>
        private FormModel Model { get; set; } = new FormModel();
        private List<StudentGroupListModel> _studentGroupList = new List<StudentGroupListModel>();
        private CancellationTokenSource cts;
        /// <summary>
        /// Starts as an empty summary rather than null, so RenderHeader can read BatchName on the
        /// first render, before RefreshData has returned.
        /// </summary>
        public BatchChargeSummaryModel batchInfo { get; set; } = new BatchChargeSummaryModel();

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer's diff can match frames between
        /// renders; each child fragment numbers its own frames from 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)RenderHeader);
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder header)
        {
            header.OpenElement(0, "div");
            header.AddAttribute(1, "style", "float: right;");
            header.OpenElement(2, "button");
            // The close icon uses the same handler as the Cancel button, so both leave without
            // saving.
            header.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
            header.AddAttribute(4, "class", "btn btn-link");
            header.AddAttribute(5, "title", (string)_loc["CLOSE"]);
            header.AddMarkupContent(6, "<i class=\"fa fa-close\"></i>");
            header.CloseElement();
            header.CloseElement();
            header.OpenElement(7, "span");
            header.AddAttribute(8, "class", "h5");
            header.AddContent(9, (string)_loc["ADD_STUDENT_GROUP"]);
            header.AddContent(10, " - ");
            header.AddContent(11, batchInfo.BatchName);
            header.CloseElement();
        }

        private void RenderBody(RenderTreeBuilder body)
        {
            body.OpenComponent<TelerikForm>(0);
            // OnValidSubmit fires only after the DataAnnotationsValidator below passes, so
            // HandleSubmitForm never sees a StudentGroupId below 1.
            body.AddAttribute(1, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitForm));
            body.AddAttribute(2, "Columns", 3);
            body.AddAttribute(3, "ColumnSpacing", "20px");
            body.AddAttribute(4, "Model", (object)Model);
            body.AddAttribute(5, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            body.AddAttribute(6, "FormItems", (RenderFragment)RenderFormItems);
            body.AddAttribute(7, "FormButtons", (RenderFragment)RenderFormButtons);
            body.CloseComponent();
        }

        private void RenderFormItems(RenderTreeBuilder items)
        {
            items.OpenComponent<FormItem>(0);
            items.AddAttribute(1, "Field", nameof(FormModel.StudentGroupId));
            items.AddAttribute(2, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "studentgroup");
                item.AddContent(3, (string)_loc["STUDENT_GROUP"]);
                item.CloseElement();

                item.OpenComponent<TelerikDropDownList<StudentGroupListModel, int>>(4);
                item.AddAttribute(5, "Id", "studentgroup");
                item.AddAttribute(6, "TextField", "DisplayName");
                item.AddAttribute(7, "ValueField", "Id");
                item.AddAttribute(8, "Data", _studentGroupList);
                // Value, ValueChanged and ValueExpression together stand in for @bind-Value;
                // ValueExpression tells the form's validation which model field this input edits.
                item.AddAttribute(9, "Value", Model.StudentGroupId);
                // The callback writes the chosen Id straight into the model, and the validator
                // then checks that value on submit.
                item.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { Model.StudentGroupId = value; }));
                item.AddAttribute(11, "ValueExpression", (Expression<Func<int>>)(() => Model.StudentGroupId));
                item.CloseComponent();

                item.OpenElement(12, "small");
                item.AddContent(13, (string)_loc["STUDENTS_IN_THE_GROUP_WILL_BE_ADDED_TO_THE_CHARGES_BATCH_ONLY_IF_THEY_ARE_NOT_ALREADY_IN_THE_BATCH"]);
                item.CloseElement();
            }));
            items.CloseComponent();
        }

        private void RenderFormButtons(RenderTreeBuilder buttons)
        {
            // While a request is in flight, the submit and cancel buttons are not rendered, so
            // they cannot be clicked again until cts is cleared.
            if (cts != null)
            {
                buttons.OpenElement(0, "span");
                buttons.AddContent(1, (string)_loc["PROCESSING_P"]);
                // The non-breaking space keeps a visible gap between the processing text and the
                // loader.
                buttons.AddContent(2, " \u00A0");
                buttons.CloseElement();
                buttons.OpenComponent<TelerikLoader>(3);
                buttons.CloseComponent();
                return;
            }

            buttons.OpenComponent<TelerikButton>(4);
            buttons.AddAttribute(5, "ButtonType", ButtonType.Submit);
            buttons.AddAttribute(6, "ThemeColor", "primary");
            buttons.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["ADD_TO_BATCH"])));
            buttons.CloseComponent();

            buttons.OpenComponent<TelerikButton>(8);
            buttons.AddAttribute(9, "ButtonType", ButtonType.Button);
            buttons.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
            buttons.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["CANCEL"])));
            buttons.CloseComponent();
        }

        protected async override Task OnInitializedAsync()
        {
            // Blazor renders once before this await finishes and again after it, so the first
            // render shows an empty header name and an empty list.
            await RefreshData();
        }

        private async Task RefreshData()
        {
            // Runs before the group list is fetched; the two calls are awaited one after the
            // other, not in parallel.
            batchInfo = await _chargeBatchService.GetBatchChargeSummaryDetailsAsync(batchId);
            _studentGroupList = await _studentGroupService.GetListAsync(false);
        }

        private async Task HandleSubmitForm()
        {
            // Cancels any token still set from an earlier submit before a new one replaces it.
            if (cts != null)
            {
                cts.Cancel();
            }
            cts = new CancellationTokenSource();

            // The token is the one Dispose cancels, so leaving the page stops a pending request.
            var studentGroup = await _chargeBatchService.AddStudentGroupToBatch(batchId, Model.StudentGroupId, cts.Token);

            // display the result notification
            if (studentGroup.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["STUDENTS_ADDED_TO_BATCH"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The response body text is passed on unchanged as the detail of the error
                // notification.
                string studentGroupErrorMessage = await studentGroup.Content.ReadAsStringAsync();

                notifier.ShowError(_loc["ADD_STUDENT_GROUP_FAILED"], studentGroupErrorMessage);
            }

            // Clearing cts makes RenderFormButtons show the buttons again on the next render.
            cts = null;
        }

        private void HandleReturnButtonClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Runs when the component leaves the render tree; cancelling first stops a pending submit
        /// before its token source is disposed.
        /// </summary>
        public void Dispose()
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
            }
        }

        private class FormModel
        {
            /// <summary>
            /// Any group Id of 1 or more passes, and the default 0 fails with the message shown in
            /// the validation summary. For example, submitting without a selection sends no request
            /// and only shows that message.
            /// </summary>
            [Range(1, Int32.MaxValue, ErrorMessage = "Student Group Selection is Required")]
            public int StudentGroupId { get; set; }
        }
    }
}
