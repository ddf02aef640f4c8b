/*
 * Renders a page for starting a new batch of payment plans: it loads the template list when it
 * initializes, lets the user pick a template in a combo box, and hosts a
 * PaymentPlanTemplateComponent that edits the shared Model. The picked id in _selectedTemplateId
 * feeds both the combo box and the child component, and a re-render passes each new pick down.
 * When the child submits, HandleSaveBatchInfo copies the picked id and a dated name into Model and
 * asks the batch service to start the batch. On success it shows a notice and goes to the new
 * batch's page; on failure it shows an error and stays.
 */
using WelreVio.Sis.StudentAccounts.Components.PaymentPlan;
using WelreVio.Sis.StudentAccounts.Components.PaymentPlanTemplate;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.People.Students;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.IStudentsService;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPaymentPlan;

[Route("/studentaccounts/batchpaymentplan/new")]
public class BatchPaymentPlanNew : ComponentBase
{
    /// <summary>
    /// Comes from an ancestor's cascading value and reports the outcome of a save.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter()] private bool isReadonly { get; set; }
    [Inject] IPaymentPlanBatchesService _paymentPlanBatchesService { get; set; }
    [Inject] private IAidYearsService _aidYearsService { get; set; }
    [Inject] private ITransactionTypesService _transactionTypeService { get; set; }
    
    [Inject] private IPaymentPlanTemplatesService _paymentPlanTemplatesService { get; set; }
    [Inject] IStudentsService _studentsService { get; set; }
    [Inject] private ITermsService _termService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Passed to the child component, which can replace the instance through ModelChanged; the save
    /// handler writes into whichever instance is current at that point.
    /// </summary>
    private BatchPaymentPlanSummaryModel Model { get; set; } = new BatchPaymentPlanSummaryModel();
    /// <summary>
    /// Starts empty so the combo box can render before OnInitializedAsync has finished loading
    /// templates.
    /// </summary>
    List<PaymentPlanTemplateModel> _templatesList { get; set; } = new List<PaymentPlanTemplateModel>();
    /// <summary>
    /// Stays 0 until the user picks a template; it is sent to the child as its Id and copied into
    /// Model when saving.
    /// </summary>
    private int _selectedTemplateId { get; set; }

    /// <summary>
    /// The render tree is built by hand, so each sequence number must stay fixed and unique at its
    /// place for Blazor's diffing to match old and new frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<CardHeader>(4);
            cardBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(6, "div");
                headerBuilder.AddAttribute(7, "style", "float: right;");
                headerBuilder.OpenElement(8, "button");
                // Clicking the close icon leaves the page through HandleReturnButtonClick without
                // saving anything.
                headerBuilder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
                headerBuilder.AddAttribute(10, "class", "btn btn-link");
                headerBuilder.AddAttribute(11, "title", (string)_loc["CLOSE"]);
                headerBuilder.AddMarkupContent(12, "<i class=\"fa fa-close\"></i>");
                headerBuilder.CloseElement();
                headerBuilder.CloseElement();
                headerBuilder.AddMarkupContent(13, "\n            ");
                headerBuilder.OpenElement(14, "span");
                headerBuilder.AddAttribute(15, "class", "h5");
                headerBuilder.AddContent(16, (string)_loc["NEW_PAYMENT_PLANS_BATCH"]);
                headerBuilder.CloseElement();
            }));
            cardBuilder.CloseComponent();
            cardBuilder.AddMarkupContent(17, "\n        ");
            cardBuilder.OpenComponent<CardBody>(18);
            cardBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(20, "label");
                bodyBuilder.AddAttribute(21, "for", "templateslist");
                bodyBuilder.AddContent(22, (string)_loc["TEMPLATE"]);
                bodyBuilder.CloseElement();
                bodyBuilder.AddMarkupContent(23, "\n            ");
                // Binds templates by their Id and shows their Name; choosing one writes the id
                // into _selectedTemplateId.
                bodyBuilder.OpenComponent<TelerikComboBox<PaymentPlanTemplateModel, int>>(24);
                bodyBuilder.AddComponentParameter(25, "Id", "templateslist");
                bodyBuilder.AddComponentParameter(26, "Data", _templatesList);
                bodyBuilder.AddComponentParameter(27, "ValueField", "Id");
                bodyBuilder.AddComponentParameter(28, "TextField", "Name");
                bodyBuilder.AddComponentParameter(29, "Value", _selectedTemplateId);
                // The callback is created against this component, so a change triggers a re-render
                // that hands the new id to the child below.
                bodyBuilder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _selectedTemplateId = value));
                bodyBuilder.AddComponentParameter(31, "ValueExpression", (Expression<Func<int>>)(() => _selectedTemplateId));
                bodyBuilder.CloseComponent();
                bodyBuilder.AddMarkupContent(32, "\n            <br>\n            <br>\n            ");
                // The child gets the selected template id and the batch model, and its OnSubmit
                // runs the save handler.
                bodyBuilder.OpenComponent<PaymentPlanTemplateComponent>(33);
                bodyBuilder.AddComponentParameter(34, "Id", _selectedTemplateId);
                bodyBuilder.AddComponentParameter(35, "OnSubmit", EventCallback.Factory.Create(this, HandleSaveBatchInfo));
                bodyBuilder.AddComponentParameter(36, "Model", Model);
                bodyBuilder.AddComponentParameter(37, "ModelChanged", EventCallback.Factory.Create<BatchPaymentPlanSummaryModel>(this, value => Model = value));
                bodyBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
    
    /// <summary>
    /// The first render can happen before this await completes; Blazor renders again once the list
    /// has been assigned.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _templatesList = await _paymentPlanTemplatesService.GetListAsync();
    }
    private void HandleReturnButtonClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }


     
    /// <summary>
    /// Template id and name are set just before the service call, so they reflect the selection at
    /// submit time rather than any value the child set earlier.
    /// </summary>
    private async Task HandleSaveBatchInfo()
    {
        Model.PaymentPlanTemplateId = _selectedTemplateId;
        // The name is built from the local clock as year-month-day, so two batches started on the
        // same day get the same name.
        Model.Name = "Payment Plans Batch - " + DateTime.Now.ToString("yyyy-MM-dd");

        // The result tells whether the batch started and, on success, carries the new batch's id.
        var result = await _paymentPlanBatchesService.StartNewBatch(Model);
        if (result.IsSuccess)
        {
            notifier.ShowSuccess(_loc["BATCH_SUMMARY_SAVED"]);

            // The new batch id goes into the route, and passing false for forceLoad keeps the
            // navigation inside the running app.
            _navigationManager.NavigateTo($"/studentaccounts/batchpaymentplan/{result.BatchId}", false);
        }
        else
        {
            // On failure Model and the selection stay as they are, so the user can submit again.
            notifier.ShowError(_loc["SAVE_BATCH_FAILED"]);
        }
    }

}
