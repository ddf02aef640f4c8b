/*
 * Renders the send step of a tax student process as a hand-built Blazor render tree: a loader
 * overlay, a confirmation dialog for ending the process, a form that edits and saves the send
 * settings, and a card with send and end actions above a student grid. On initialization the email
 * template list is loaded once, then RefreshData reloads the process and the progress figures.
 * Each action handler calls RefreshData again when it finishes. The loaded process object is
 * shared state: the form binds to it, the save handler posts it, and each refresh replaces it.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent;
/// <summary>
/// Overrides BuildRenderTree directly instead of using markup, so layout changes mean editing the
/// builder calls below and keeping their sequence numbers consistent.
/// </summary>
public class SendTaxStudent : ComponentBase
{
    [Parameter]
    public string TaxType { get; set; }
    [Parameter]
    public int TaxStudentProcessId { get; set; }
    /// <summary>
    /// Supplied by an ancestor as a cascading value. All three handlers call it without a null
    /// check, so the component must be placed under a provider of this notifier.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    /// <summary>
    /// Required: RefreshData awaits this component's own RefreshData and reads its percentages, so
    /// it must be set before OnInitializedAsync runs.
    /// </summary>
    [Parameter]
    public TaxStudentProcessProgress ProgressRef { get; set; }
    /// <summary>
    /// Disables the save, send and end buttons. The form fields themselves stay editable.
    /// </summary>
    [Parameter]
    public bool IsReadOnly { get; set; }
    [Inject]
    private IJSRuntime JSRuntime { get; set; }
    [Inject]
    private IEmailDefinitionsService _emailDefinitionService { get; set; }
    public SendTaxStudentModel _entity { get; set; } = new();
    [Inject]
    private ITaxStudentService _service { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    /// <summary>
    /// Copied from ProgressRef on every refresh. It decides whether the send button is enabled.
    /// </summary>
    private double PorcentageTaxSlipsSent { get; set; }
    private double PorcentageTaxReportsValid { get; set; }
    /// <summary>
    /// Starts empty, so a render before the load finishes shows an empty template list. It is
    /// filled once and not reloaded by RefreshData.
    /// </summary>
    private List<EmailDefinitionListModel> _emailDefinitionList { get; set; } = new();
    protected override async Task OnInitializedAsync()
    {
        // Awaited before RefreshData, so templates are present when the process data arrives. When
        // this await yields, Blazor renders with the default empty model.
        _emailDefinitionList = await _emailDefinitionService.GetListAsync();
        await RefreshData();
    }
    /// <summary>
    /// Drives the loader overlay. Each handler sets it around its service call.
    /// </summary>
    public bool IsLoaderVisible { get; set; }
    public async Task RefreshData()
    {
        // Replaces the object the form is bound to, so any unsaved edits in the form are discarded
        // on each refresh.
        taxStudentProcessModel = await _service.GetProcessesByIdAsync(TaxStudentProcessId);
        // The progress component must refresh before its percentages are read; reversing these
        // lines would copy stale values.
        await ProgressRef.RefreshData();
        PorcentageTaxReportsValid = ProgressRef.GetPorcentageReportsValid();
        PorcentageTaxSlipsSent = ProgressRef.GetPorcentageTaxSlipsSent();
        // Asks for a render, so new data shows even when RefreshData runs outside an event handler
        // or lifecycle method, where Blazor would not render on its own.
        StateHasChanged();
    }

    /// <summary>
    /// Initialized so the first render binds the form to a non-null object before the server data
    /// arrives.
    /// </summary>
    private TaxStudentProcessModel taxStudentProcessModel { get; set; } = new();
    public async Task HandleSaveSendConfiguration()
    {
        // Handlers invoked through EventCallback render when they first yield, so the loader shows
        // while the request is pending and hides at the next render after completion.
        IsLoaderVisible = true;
        // Posts the whole bound model, including the message and template id even when their
        // checkboxes are off, since hiding those fields does not clear them.
        var response = await _service.UpdateSendTaxStudentAsync(taxStudentProcessModel);
        IsLoaderVisible = false;
        // The body is read as text for both outcomes. On failure, it is shown as the error detail
        // (its Message when it is a TaxStudentResponse).
        var taxStudentResponse = await response.Content.ReadAsStringAsync();
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["Send Configuration Saved"]);
        }
        else
        {
            notifier.ShowError(_loc["FAILED_TO_SAVE_CONFIGURATIONS"],taxStudentResponse);
        }
        // Reloads the saved process so the form shows the values the server now holds.
        await RefreshData();
    }
    public async Task HandleSendtaxSlips()
    {
        IsLoaderVisible = true;
        var response = await _service.SendAllTaxStudentAsync(TaxStudentProcessId);
        IsLoaderVisible = false;
        // The result is read only on success and may be null, so a fallback message is used. The
        // success text is looked up through the localizer, so a server message that matches a
        // resource key is translated. On failure, the body is shown as the error detail.
        var result = response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<BatchTaxStudentResponse>() : null;
        if (response.IsSuccessStatusCode)
            notifier.ShowSuccess(_loc[result?.Message ?? "The batch is being sent."]);
        else
            notifier.ShowError(_loc["Failed to send tax slips. Try again or contact support."], await response.Content.ReadAsStringAsync());
        await RefreshData();
    }
    public async Task HandleEndTaxProcess()
    {
        IsLoaderVisible = true;
        var response = await _service.CloseProcessAsync(TaxStudentProcessId);
        IsLoaderVisible = false;
        if (response.IsSuccessStatusCode)
        {
            // A full browser reload, as the dialog text warns. On failure the dialog stays open,
            // because this handler does not reset IsDialogEndProcessVisible.
            await JSRuntime.InvokeVoidAsync("location.reload");
        }
        else
        {
            notifier.ShowError(_loc["Failed to end tax process. Try again or contact support."]);
        }
        await RefreshData();
    }
    /// <summary>
    /// Set to true by the end-process button, and to false by the Cancel button or by the dialog
    /// through VisibleChanged.
    /// </summary>
    public bool IsDialogEndProcessVisible{ get; set; } = false;

    /// <summary>
    /// Sequence numbers are literals that rise from 0 to 140 through the method. Each call site
    /// keeps its own number so the diff can match frames across renders, including the conditional
    /// form items. A new call needs a new unused number, never one computed at run time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLoaderContainer>(0);
        builder.AddAttribute(1, "Visible", IsLoaderVisible);
        builder.AddAttribute(2, "Text", "Loading...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikDialog>(3);
        builder.AddAttribute(4, "ShowCloseButton", false);
        builder.AddAttribute(5, "Visible", IsDialogEndProcessVisible);
        // Keeps the field in step when the dialog changes its own visibility, so the next render
        // does not reopen it.
        builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => IsDialogEndProcessVisible = value));
        builder.AddAttribute(7, "DialogTitle", (RenderFragment)(title =>
        {
            title.OpenElement(8, "strong");
            title.AddContent(9, _loc["CONFIRM_END_PROCESS"].Value);
            title.CloseElement();
        }));
        builder.AddAttribute(10, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenElement(11, "text");
            content.AddContent(12, _loc["ARE_YOU_SURE_YOU_WANT_TO_END_THIS_PROCESS"].Value);
            content.CloseElement();
            // Inserted as raw markup, not text, so the line break renders as an element.
            content.AddMarkupContent(13, " <br>");
            content.OpenElement(14, "text");
            content.AddContent(15, _loc["PS_ONCE_THE_PROCESS_IS_CLOSED_YOU_CAN_NOT_OPEN_IT_AGAIN_ENDING_THIS_PROCESS_WILL_LAUNCH_A_REFRESH_ON_THE_PAGE"].Value);
            content.CloseElement();
        }));
        builder.AddAttribute(16, "DialogButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<TelerikButton>(17);
            buttons.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsDialogEndProcessVisible = false));
            buttons.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, _loc["CANCEL"].Value)));
            buttons.CloseComponent();
            buttons.OpenComponent<TelerikButton>(21);
            // Confirms the end of the process. The dialog closes only through the page reload that
            // follows success.
            buttons.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleEndTaxProcess));
            buttons.AddAttribute(23, "ThemeColor", "primary");
            buttons.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, _loc["END"].Value)));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TelerikCard>(26);
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(28);
            card.AddAttribute(29, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(30, "span");
                header.AddAttribute(31, "class", "h5");
                header.AddContent(32, _loc["SEND_TAX_SLIPS_CONFIGURATION"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(33);
            card.AddAttribute(34, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikForm>(35);
                // Fires only after the validators pass, so HandleSaveSendConfiguration never runs
                // while data-annotation errors are shown.
                body.AddAttribute(36, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveSendConfiguration));
                // Bound to the field RefreshData replaces, so each refresh hands the form a new
                // model instance.
                body.AddAttribute(37, "Model", (object)taxStudentProcessModel);
                body.AddAttribute(38, "Columns", 1);
                body.AddAttribute(39, "ColumnSpacing", "20px");
                body.AddAttribute(40, "FormValidation", (RenderFragment)(validation =>
                {
                    // Checks the data annotations on the process model. The summary below lists
                    // their messages.
                    validation.OpenComponent<DataAnnotationsValidator>(41);
                    validation.CloseComponent();
                    validation.OpenComponent<TelerikValidationSummary>(42);
                    validation.CloseComponent();
                }));
                body.AddAttribute(43, "FormItems", (RenderFragment)(items =>
                {
                    items.OpenComponent<FormGroup>(44);
                    items.AddAttribute(45, "Columns", 1);
                    items.AddAttribute(46, "ColumnSpacing", "20px");
                    items.AddAttribute(47, "LabelText", _loc["NOTIFICATION"].Value);
                    items.AddAttribute(48, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenComponent<FormItem>(49);
                        group.AddAttribute(50, "Template", (RenderFragment)(item =>
                        {
                            item.OpenElement(51, "label");
                            item.AddAttribute(52, "for", "notification");
                            item.AddContent(53, _loc["SEND_NOTIFICATION_TO_STUDENT"].Value);
                            item.CloseElement();
                            item.OpenComponent<TelerikCheckBox<bool>>(54);
                            item.AddAttribute(55, "Id", "notification");
                            item.AddAttribute(56, "Value", taxStudentProcessModel.SendNotification);
                            item.AddAttribute(57, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => taxStudentProcessModel.SendNotification = value));
                            // Lets the form's validation identify the bound property. It must name
                            // the same property that Value and ValueChanged use.
                            item.AddAttribute(58, "ValueExpression", (Expression<Func<bool>>)(() => taxStudentProcessModel.SendNotification));
                            item.CloseComponent();
                        }));
                        group.CloseComponent();
                        // The message item is added only while the notification checkbox is on.
                        // Ticking it raises ValueChanged on this component, which re-renders and
                        // adds the item.
                        if (taxStudentProcessModel.SendNotification)
                        {
                            group.OpenComponent<FormItem>(59);
                            group.AddAttribute(60, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(61, "label");
                                item.AddAttribute(62, "class", "k-label k-form-label");
                                item.AddAttribute(63, "for", "message");
                                item.AddContent(64, _loc["MESSAGE_TO_SEND"].Value);
                                item.CloseElement();
                                item.OpenComponent<TelerikTextArea>(65);
                                // The cast matches the nullable parameter type expected by the
                                // text area.
                                item.AddAttribute(66, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
                                item.AddAttribute(67, "Id", "message");
                                item.AddAttribute(68, "Value", taxStudentProcessModel.NotificationMessage);
                                item.AddAttribute(69, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => taxStudentProcessModel.NotificationMessage = value));
                                item.AddAttribute(70, "ValueExpression", (Expression<Func<string>>)(() => taxStudentProcessModel.NotificationMessage));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();
                        }
                    }));
                    items.CloseComponent();

                    items.OpenComponent<FormGroup>(71);
                    items.AddAttribute(72, "Columns", 1);
                    items.AddAttribute(73, "ColumnSpacing", "20px");
                    items.AddAttribute(74, "LabelText", _loc["EMAIL"].Value);
                    items.AddAttribute(75, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenComponent<FormItem>(76);
                        group.AddAttribute(77, "Template", (RenderFragment)(item =>
                        {
                            item.OpenElement(78, "label");
                            item.AddAttribute(79, "for", "email");
                            item.AddContent(80, _loc["SEND_EMAIL_TO_STUDENT"].Value);
                            item.CloseElement();
                            item.OpenComponent<TelerikCheckBox<bool>>(81);
                            item.AddAttribute(82, "Id", "email");
                            item.AddAttribute(83, "Value", taxStudentProcessModel.SendEmail);
                            item.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => taxStudentProcessModel.SendEmail = value));
                            item.AddAttribute(85, "ValueExpression", (Expression<Func<bool>>)(() => taxStudentProcessModel.SendEmail));
                            item.CloseComponent();
                        }));
                        group.CloseComponent();
                        // The template picker appears only while the email checkbox is on.
                        // Unticking it hides the picker but keeps EmailDefinitionId in the model.
                        if (taxStudentProcessModel.SendEmail)
                        {
                            group.OpenComponent<FormItem>(86);
                            // Names the model property so validation messages for the template id
                            // attach to this item.
                            group.AddAttribute(87, "Field", "EmailDefinitionId");
                            group.AddAttribute(88, "Template", (RenderFragment)(item =>
                            {
                                item.OpenElement(89, "label");
                                item.AddAttribute(90, "class", "k-label k-form-label");
                                item.AddAttribute(91, "for", "emaildefinition");
                                item.AddContent(92, _loc["EMAIL_TEMPLATE"].Value);
                                item.CloseElement();
                                // Uses a nullable int value, so no selection binds as null. The
                                // Name and Id properties of each email definition supply the text
                                // and the value.
                                item.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int?>>(93);
                                item.AddAttribute(94, "Data", (IEnumerable<EmailDefinitionListModel>)_emailDefinitionList);
                                item.AddAttribute(95, "Id", "emaildefinition");
                                item.AddAttribute(96, "TextField", "Name");
                                item.AddAttribute(97, "ValueField", "Id");
                                item.AddAttribute(98, "Value", taxStudentProcessModel.EmailDefinitionId);
                                item.AddAttribute(99, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => taxStudentProcessModel.EmailDefinitionId = value));
                                item.AddAttribute(100, "ValueExpression", (Expression<Func<int?>>)(() => taxStudentProcessModel.EmailDefinitionId));
                                item.CloseComponent();
                            }));
                            group.CloseComponent();
                        }
                    }));
                    items.CloseComponent();
                }));
                body.AddAttribute(101, "FormButtons", (RenderFragment)(formButtons =>
                {
                    formButtons.OpenComponent<TelerikButton>(102);
                    // In read-only mode the submit button is disabled, so the form cannot be
                    // submitted from here.
                    formButtons.AddAttribute(103, "Enabled", !IsReadOnly);
                    // A submit button, so a click runs form validation before OnValidSubmit.
                    formButtons.AddAttribute(104, "ButtonType", ButtonType.Submit);
                    formButtons.AddAttribute(105, "ThemeColor", "primary");
                    formButtons.AddAttribute(106, "ChildContent", (RenderFragment)(text => text.AddContent(107, _loc["SAVE_UPDATE"].Value)));
                    formButtons.CloseComponent();
                }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(108, "<br>");

        builder.OpenComponent<TelerikCard>(109);
        builder.AddAttribute(110, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(111);
            card.AddAttribute(112, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(113, "div");
                header.AddAttribute(114, "class", "d-flex align-items-center justify-content-left");
                header.OpenElement(115, "span");
                header.AddAttribute(116, "class", "h5 mr-2");
                header.AddContent(117, _loc["TAX_SLIPS_SENT"].Value);
                header.CloseElement();
                header.OpenComponent<TelerikButton>(118);
                header.AddAttribute(119, "Class", "mr-2");
                // Uses exact equality with 100, so only a percentage of exactly 100 disables
                // sending. For example, 99.5 leaves the button enabled, and 100 disables it.
                header.AddAttribute(120, "Enabled", PorcentageTaxSlipsSent != 100d && !IsReadOnly);
                // Starts sending for the whole process by its id. The server chooses which slips
                // are sent.
                header.AddAttribute(121, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSendtaxSlips));
                header.AddAttribute(122, "ThemeColor", "primary");
                header.AddAttribute(123, "ChildContent", (RenderFragment)(text => text.AddContent(124, _loc["SEND_TAX_SLIPS_TO_STUDENTS"].Value)));
                header.CloseComponent();
                header.OpenComponent<TelerikButton>(125);
                header.AddAttribute(126, "Class", "mr-2");
                header.AddAttribute(127, "Enabled", !IsReadOnly);
                // Only opens the confirmation dialog. The process ends from the dialog's END
                // button.
                header.AddAttribute(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsDialogEndProcessVisible = true));
                header.AddAttribute(129, "ThemeColor", "primary");
                header.AddAttribute(130, "ChildContent", (RenderFragment)(text => text.AddContent(131, _loc["END_TAX_PROCESS"].Value)));
                header.CloseComponent();
                header.CloseElement();
                header.OpenElement(132, "text");
                header.AddContent(133, _loc["ONLY_TAX_SLIPS_THAT_CONTAINS_A_VALID_REPORT_WILL_BE_SENT_TO_THE_STUDENTS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(134);
            card.AddAttribute(135, "ChildContent", (RenderFragment)(body =>
            {
                // Receives the process id and tax type from this component's parameters.
                // StatusType and CurrentStatus are passed as fixed strings.
                body.OpenComponent<TaxStudentGrid>(136);
                body.AddAttribute(137, "TaxStudentProcessId", TaxStudentProcessId);
                body.AddAttribute(138, "TaxType", TaxType);
                body.AddAttribute(139, "StatusType", "");
                body.AddAttribute(140, "CurrentStatus", "Sent_Tax_Student");
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
