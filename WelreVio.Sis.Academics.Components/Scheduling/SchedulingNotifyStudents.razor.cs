/*
 * Renders a hand-built Telerik form that changes the status of a set of term course sections and
 * can also email their students. On initialization it loads the email definitions and totals the
 * sections' student counts. Picking a definition fills the subject line and shows header and body
 * inputs for the placeholders that the definition's template contains. The toggle button merges
 * those texts into the template and shows the result in a framed preview. Submitting checks each
 * section's start date and, when notifying, that a template is chosen; it then posts one batch
 * request, reports the outcome through the cascaded notifier and invokes OnFormClosing.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Web;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Scheduling;

public class SchedulingNotifyStudents : ComponentBase
{
    /// <summary>
    /// Compared with ActiveStatus to choose between the notify layout and a plain summary, and with
    /// CancelledStatus to choose the submit button's label. It is also sent as the new status in
    /// the batch request.
    /// </summary>
    [Parameter] public int StatusId { get; set; }
    [Parameter] public EventCallback OnFormClosing { get; set; }
    /// <summary>
    /// Read as the set of sections to change: their StudentCount values give the recipient count,
    /// their StartDate values are validated and their Ids are posted.
    /// </summary>
    [Parameter] public IEnumerable<TermCourseSectionModel>? TermCourseSections { get; set; }
    [Parameter] public string? EmailOrigin { get; set; }
    /// <summary>
    /// Used for every progress, warning, error and success message. The failure paths call HideAll
    /// first so the "updating" info message does not stay next to the result.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; } = null!;
    
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] private WebApp.Shared.Services.SystemConfiguration.IPeopleService? _configPeopleService { get; set; } = null!;
    [Inject] private WebApp.Shared.Services.Communication.IPeopleService _peopleService { get; set; } = null!;
    [Inject] private ITermCourseSectionsService _termCourseSectionService { get; set; } = null!;
    [Inject] private WebApp.Shared.Services.Communication.IEmailDefinitionsService _emailDefinitionService { get; set; } = null!;
    
    private bool IsProcessing { get; set; } 
    private TelerikForm EmailTemplateForm { get; set; } = null!;
    
    /// <summary>
    /// The model of the Telerik form. Only its SubjectLine reaches the server; MessageTemplate
    /// holds a merged copy of the template that is made when a definition is picked.
    /// </summary>
    private EmailDefinitionEditModel _entity { get; set; } = new();

    /// <summary>
    /// Null until a definition is picked in the combo box. HandleSendEmail and ReplaceMergeFields
    /// both treat null as "no template chosen".
    /// </summary>
    private EmailDefinitionListModel _selectedDefinition { get; set; } = null!;
    
    private TelerikAnimationContainer PreviewWindow { get; set; } = null!;
    
    /// <summary>
    /// Set from the selected template's text. Each flag decides whether the matching text area is
    /// rendered at all.
    /// </summary>
    private bool _templateHasMessageHeader { get; set; } = false;
    
    private string _messageHeader { get; set; } = string.Empty;
    
    private bool _templateHasMessageBody { get; set; } = false;
    
    private string _messageBody { get; set; } = string.Empty;

    /// <summary>
    /// Written after "display: " in the inline style of the header and body wrappers. It holds
    /// either "" or "none", so the editors are hidden but not removed while the preview is shown.
    /// </summary>
    private string _editorDisplayClass { get; set; } = string.Empty;
    
    private int _emailDefinitionId { get; set; } = 0;
    
    private List<EmailDefinitionListModel> _emailDefinitionList { get; set; } = new();
    
    private List<int> StudentIds { get; set; } = new();
    
    private List<PersonListModel> _people { get; set; } = new();
    
    /// <summary>
    /// Starts at "none", so the preview frame stays hidden until the first toggle into preview
    /// mode.
    /// </summary>
    private string _previewDisplayClass { get; set; } = "none";
    
    /// <summary>
    /// Holds only "edit" or "preview". ToggleEmailTemplate flips it, and the toggle button's label
    /// is chosen from it.
    /// </summary>
    private string _templateMode { get; set; } = "edit";
    
    private bool _editorVisible { get; set; } = false;
    
    private string EmailTextPreviewValue { get; set; } = string.Empty;

    /// <summary>
    /// Computed once in OnInitializedAsync. It is shown in the "will be sent to" line and is not
    /// recomputed if the parameters change later.
    /// </summary>
    private int _studentAmount { get; set; } = 0;
    
    private bool _notifyStudents { get; set; } = false;

    /// <summary>
    /// StatusId is checked against these values. A status that is not active gets the notify
    /// option.
    /// </summary>
    private int ActiveStatus { get; set; } = 1;
    private int CancelledStatus { get; set; } = 2;
    private int PendingStatus { get; set; } = 3;

    /// <summary>
    /// The fixed integer sequence numbers identify each position in the render tree for Blazor's
    /// diffing. Any new attribute or element needs its own unused number in its method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<style>\n    .preview-text {\n        height: 412px;\n        width: 100%;\n    }\n</style>\n");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "p-4");
        builder.AddAttribute(3, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        builder.OpenComponent<TelerikForm>(4);
        builder.AddAttribute(5, "Model", (object)_entity);
        builder.AddAttribute(6, "ColumnSpacing", "20px");
        // OnSubmit runs HandleSendEmail whether or not the model is valid.
        builder.AddAttribute(7, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSendEmail));
        builder.AddAttribute(8, "FormValidation", new RenderFragment(RenderFormValidation));
        builder.AddAttribute(9, "FormItems", new RenderFragment(RenderFormItems));
        builder.AddAttribute(10, "FormButtons", new RenderFragment(RenderFormButtons));
        // Captures the form instance after render; nothing in this component reads it back.
        builder.AddComponentReferenceCapture(11, value => EmailTemplateForm = (TelerikForm)value);
        builder.CloseComponent();
        builder.CloseElement();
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
        // A section set moving to active only gets a summary line. Any other status gets the
        // notify checkbox, and when that is ticked, the template fields.
        if (StatusId != ActiveStatus)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Template", new RenderFragment(RenderNotifyStudentsItem));
            builder.CloseComponent();

            // These items appear only after the checkbox is ticked. The checkbox's callback is
            // created on this component, so ticking it re-renders the form.
            if (_notifyStudents)
            {
                builder.OpenComponent<FormItem>(2);
                builder.AddAttribute(3, "Field", "Id");
                builder.AddAttribute(4, "Template", new RenderFragment(RenderEmailTemplateItem));
                builder.CloseComponent();

                // This item has a Field but no Template, so Telerik generates its default editor
                // bound to _entity.SubjectLine, which the template choice pre-fills.
                builder.OpenComponent<FormItem>(5);
                builder.AddAttribute(6, "Field", "SubjectLine");
                builder.AddAttribute(7, "LabelText", _loc["EMAIL_SUBJECT_LINE"].Value);
                builder.CloseComponent();

                builder.OpenComponent<FormItem>(8);
                builder.AddAttribute(9, "Field", "MessageTemplate");
                builder.AddAttribute(10, "Template", new RenderFragment(RenderMessageHeaderItem));
                builder.CloseComponent();

                builder.OpenComponent<FormItem>(11);
                builder.AddAttribute(12, "Field", "MessageTemplate");
                builder.AddAttribute(13, "Template", new RenderFragment(RenderMessageBodyItem));
                builder.CloseComponent();
            }
        }
        else
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "pt-2");
            builder.OpenElement(16, "label");
            builder.AddAttribute(17, "for", "alert");
            builder.AddAttribute(18, "class", "k-label k-form-label");
            // The placeholder in the localized format string is filled with the number of sections
            // being changed, not the number of students.
            builder.AddContent(19, string.Format(_loc["CHANGE_STATUS_OF_COURSE_SECTION_S"].Value, TermCourseSections.Count()));
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    private void RenderNotifyStudentsItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "k-label k-form-label");
        builder.AddAttribute(2, "for", "notifystudents");
        builder.AddContent(3, _loc["NOTIFY_STUDENTS"].Value);
        builder.CloseElement();

        // The ValueExpression lets the Telerik input tie itself to this field for the edit
        // context.
        Expression<Func<bool>> notifyStudentsExpression = () => _notifyStudents;
        builder.OpenComponent<TelerikCheckBox<bool>>(4);
        builder.AddAttribute(5, "Class", "mt-0");
        builder.AddAttribute(6, "Id", "notifyStudents");
        builder.AddAttribute(7, "Value", _notifyStudents);
        // A two-way binding written out by hand. The lambda stores the new value, and the
        // callback's receiver (this) then re-renders.
        builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _notifyStudents = value));
        builder.AddAttribute(9, "ValueExpression", notifyStudentsExpression);
        builder.CloseComponent();
    }

    private void RenderEmailTemplateItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "k-label k-form-label");
        builder.AddAttribute(2, "for", "emaildefinition");
        builder.AddContent(3, _loc["EMAIL_TEMPLATE"].Value);
        builder.CloseElement();

        Expression<Func<int>> emailDefinitionIdExpression = () => _emailDefinitionId;
        builder.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int>>(4);
        // The combo box lists the definitions loaded in OnInitializedAsync, shows their Name and
        // binds their integer Id.
        builder.AddAttribute(5, "Data", _emailDefinitionList);
        builder.AddAttribute(6, "Id", "emaildefinition");
        builder.AddAttribute(7, "TextField", "Name");
        builder.AddAttribute(8, "ValueField", "Id");
        builder.AddAttribute(9, "ValueExpression", emailDefinitionIdExpression);
        builder.AddAttribute(10, "Value", _emailDefinitionId);
        // A change goes through HandleDocumentDefinitionIdValueChanged so that the subject line,
        // placeholder flags and preview are updated with the Id.
        builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleDocumentDefinitionIdValueChanged));
        builder.CloseComponent();
    }

    private void RenderMessageHeaderItem(RenderTreeBuilder builder)
    {
        // Shown only when the chosen template contains {EmailNoteHeader}. Text typed here is
        // merged into that placeholder and also sent as MessageHeader.
        if (_templateHasMessageHeader)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: " + _editorDisplayClass);
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", "MessageHeader");
            builder.AddAttribute(4, "class", "k-label k-form-label");
            builder.AddContent(5, _loc["MESSAGE_HEADER"].Value);
            builder.CloseElement();
            builder.OpenElement(6, "small");
            builder.AddContent(7, _loc["THE_SELECTED_TEMPLATE_CONTAINS_AN_EMAIL_NOTE_HEADER_MERGE_FIELD_THE_TEXT_ENTERED_HERE_WILL_BE_USED_FOR_THE_HEADER_MERGE_VALUE"].Value);
            builder.CloseElement();

            Expression<Func<string>> messageHeaderExpression = () => _messageHeader;
            builder.OpenComponent<TelerikTextArea>(8);
            builder.AddAttribute(9, "Id", "MessageHeader");
            builder.AddAttribute(10, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
            builder.AddAttribute(11, "Value", _messageHeader);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _messageHeader = value));
            builder.AddAttribute(13, "ValueExpression", messageHeaderExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void RenderMessageBodyItem(RenderTreeBuilder builder)
    {
        // Shown only when the chosen template contains {EmailNoteBody}. Text typed here is merged
        // into that placeholder and also sent as MessageBody.
        if (_templateHasMessageBody)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: " + _editorDisplayClass);
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", "MessageTemplate");
            builder.AddAttribute(4, "class", "k-label k-form-label");
            builder.AddContent(5, _loc["MESSAGE_BODY"].Value);
            builder.CloseElement();
            builder.OpenElement(6, "small");
            builder.AddContent(7, _loc["THE_SELECTED_TEMPLATE_CONTAINS_AN_EMAIL_NOTE_BODY_MERGE_FIELD_THE_TEXT_ENTERED_HERE_WILL_BE_USED_FOR_THE_BODY_MERGE_VALUE"].Value);
            builder.CloseElement();

            Expression<Func<string>> messageBodyExpression = () => _messageBody;
            builder.OpenComponent<TelerikTextArea>(8);
            builder.AddAttribute(9, "Id", "MessageTemplate");
            builder.AddAttribute(10, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
            builder.AddAttribute(11, "Value", _messageBody);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _messageBody = value));
            builder.AddAttribute(13, "ValueExpression", messageBodyExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The preview container is always rendered so that its reference can be captured. Its
        // wrapper is hidden by _previewDisplayClass until preview mode.
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "style", "display: " + _previewDisplayClass);
        builder.OpenComponent<TelerikAnimationContainer>(16);
        builder.AddAttribute(17, "AnimationType", AnimationType.PushDown);
        builder.AddAttribute(18, "ParentInlineStyle", "display: block; position: relative;");
        builder.AddAttribute(19, "ChildContent", new RenderFragment(content =>
        {
            content.OpenElement(0, "iframe");
            content.AddAttribute(1, "frameborder", "1");
            content.AddAttribute(2, "class", "preview-text");
            content.AddAttribute(3, "sandbox", "");
            // srcdoc makes the frame render EmailTextPreviewValue as its own HTML document, apart
            // from the page's styles.
            content.AddAttribute(4, "srcdoc", EmailTextPreviewValue);
            content.CloseElement();
        }));
        // Gives ToggleEmailTemplate the container instance whose ShowAsync and HideAsync it calls.
        builder.AddComponentReferenceCapture(20, value => PreviewWindow = (TelerikAnimationContainer)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "pt-2");
        builder.OpenElement(23, "label");
        builder.AddAttribute(24, "for", "alert");
        builder.AddAttribute(25, "class", "k-label k-form-label");
        // For example, sections with StudentCount 12 and 8 show 20 here.
        builder.AddContent(26, string.Format(_loc["THIS_EMAIL_WILL_BE_SENT_TO_STUDENT_S"].Value, _studentAmount));
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        // While a submit is running, all buttons are disabled and the submit button shows a
        // rotating-arrow icon.
        object? processingIcon = IsProcessing ? FontIcon.ArrowRotateCw : null;
        builder.OpenComponent<TelerikButton>(0);
        builder.AddAttribute(1, "ButtonType", ButtonType.Submit);
        builder.AddAttribute(2, "ThemeColor", "primary");
        builder.AddAttribute(3, "Enabled", !IsProcessing);
        builder.AddAttribute(4, "Icon", processingIcon);
        builder.AddAttribute(5, "ChildContent", new RenderFragment(content =>
            content.AddContent(0, StatusId == CancelledStatus && _notifyStudents ? _loc["NOTIFY_AND_SAVE"].Value : _loc["SAVE"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<TelerikButton>(6);
        builder.AddAttribute(7, "ButtonType", ButtonType.Button);
        builder.AddAttribute(8, "Enabled", !IsProcessing);
        // Cancel only invokes OnFormClosing; no request is sent.
        builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
        builder.AddAttribute(10, "ChildContent", new RenderFragment(content => content.AddContent(0, "Cancel")));
        builder.CloseComponent();

        // Same condition as the template fields, so the preview toggle exists only while the
        // preview container can be shown.
        if (StatusId != ActiveStatus && _notifyStudents)
        {
            builder.OpenComponent<TelerikButton>(11);
            builder.AddAttribute(12, "ButtonType", ButtonType.Button);
            builder.AddAttribute(13, "Enabled", !IsProcessing);
            builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEmailTemplate));
            builder.AddAttribute(15, "ChildContent", new RenderFragment(content =>
                content.AddContent(0, _templateMode == "edit" ? _loc["PREVIEW"].Value : _loc["RETURN_TO_EDIT"].Value)));
            builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        _emailDefinitionList = await _emailDefinitionService.GetListAsync();   
        // Sums StudentCount across the sections, e.g. 12 + 8 = 20.
        _studentAmount = TermCourseSections.Sum(x => x.StudentCount);
    }
    
    private void HandleDocumentDefinitionIdValueChanged(int value)
    {
        _emailDefinitionId = value;
        // FirstOrDefault gives null when no definition has this Id. The block below is then
        // skipped, so the flags, subject and preview keep their earlier values.
        _selectedDefinition = _emailDefinitionList.FirstOrDefault(x => x.Id == value) ?? null!;

        if (_selectedDefinition != null)
        {
            // string.Contains is ordinal and case-sensitive, so only the exact spellings
            // {EmailNoteHeader} and {EmailNoteBody} turn the inputs on.
            _templateHasMessageHeader = _selectedDefinition.MessageTemplate.Contains("{EmailNoteHeader}");
            _templateHasMessageBody = _selectedDefinition.MessageTemplate.Contains("{EmailNoteBody}");
            // Picking a template overwrites any subject line already typed.
            _entity.SubjectLine = _selectedDefinition.SubjectLine;
            // The header and body placeholders take the text typed for them; both texts are also
            // sent in the request.
            _entity.MessageTemplate = ReplaceMergeFields();
            // The preview is merged from whatever header and body text exists at the moment of
            // selection.
            EmailTextPreviewValue = ReplaceMergeFields();
            StateHasChanged();
        }
    }

    private async Task ToggleEmailTemplate()
    {   if (PreviewWindow != null)
        {
            // The container is hidden first on both directions of the toggle, so going into
            // preview replays the push-down animation.
            await PreviewWindow.HideAsync();
        }
        
        _templateMode = _templateMode == "edit" ? "preview" : "edit";
        // From edit: mode becomes "preview", editors get "none" and the preview gets "". From
        // preview, the reverse happens.
        _editorDisplayClass = _templateMode == "edit" ? "" : "none";
        _previewDisplayClass = _templateMode == "preview" ? "": "none";

        if (_templateMode == "preview")
        {
            // Asks for a render with the preview wrapper's display cleared before the container is
            // shown.
            StateHasChanged();
            await PreviewWindow.ShowAsync();
            var messageTemplate = ReplaceMergeFields();
            // The template is merged again so that header and body text typed since the selection
            // is included. HtmlDecode turns entities such as &lt;p&gt; back into markup for the
            // frame.
            EmailTextPreviewValue = HttpUtility.HtmlDecode(messageTemplate);
        }
        // Renders the updated srcdoc and the toggle button's new label.
        StateHasChanged();
    }

    /// <summary>
    /// Runs on every submit: _entity's data annotations (the definition's required name and code)
    /// are not checked, as this form shows neither. IsProcessing disables all buttons, but nothing
    /// re-renders between setting it and the first await.
    /// </summary>
    private async Task HandleSendEmail()    
    {
        IsProcessing = true;
        notifier.ShowInfo(_loc["UPDATING_COURSE_SECTIONS"]);
        
        // Runs before the template check, so a date problem is reported even when no template is
        // chosen.
        if (!ValidateCourseSections(TermCourseSections))
        {
            notifier.HideAll();
            notifier.ShowError(_loc["ONE_OR_MORE_SECTIONS_ARE_NOT_VALID"]);
            IsProcessing = false;
            return;
        }          
        
        if (_notifyStudents == true)
        {
            // An Id of 0 counts as no template. This check applies only while notifying; without
            // notifying, a template may be missing.
            if (_selectedDefinition == null || _selectedDefinition.Id == 0)
            {
                notifier.HideAll();
                notifier.ShowError(_loc["SECTION_STATUS_UPDATE_NOTIFY_TEMPLATE_REQUIRED"]);
                IsProcessing = false;
                return;
            }
        }

        // The client is disposed when the method returns.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        // The server receives only the status, the section ids, the notify flag, the template id
        // (null when not notifying), the raw body and header texts and the subject line as edited
        // here.
        var response = await client.PostAsJsonAsync("TermCourseSections/BatchStatusChange", new{ Status = StatusId, Ids = TermCourseSections.Select(x => x.Id).ToArray(), NotifyStudents = _notifyStudents, EmailDefinitionId = !_notifyStudents ? null : _selectedDefinition?.Id, MessageBody = _messageBody, MessageHeader = _messageHeader, SubjectLine = _entity.SubjectLine});

        if (response.IsSuccessStatusCode)
        {
            Console.WriteLine("Successful Result");
            // The API's own result code and message are read from the body. An HTTP success can
            // still carry a failure code.
            var commandResponse = await response.Content.ReadFromJsonAsync<GenericCommandResponse>();
            
            // With code 200, only the message SECTIONS_STATUS_UPDATE_OK counts as full success.
            // Any other message is shown as a warning. Any other code is shown as an error,
            // localized from the server's message key.
            if (commandResponse.Code == 200)
            {
                if (commandResponse.Message == "SECTIONS_STATUS_UPDATE_OK")
                {
                    notifier.ShowSuccess(_loc[commandResponse.Message]);
                }
                else
                {
                    notifier.HideAll();
                    notifier.ShowWarning(_loc[commandResponse.Message]);
                }
            }
            else
            {
                notifier.HideAll();
                notifier.ShowError(_loc[commandResponse.Message]);
            }
        }
        else
        {
            notifier.HideAll();
            notifier.ShowError(_loc["ERROR_SAVING_CHANGES_TO_COURSE_SECTIONS_STATUS"]);
        }

        // The form closes after every response, failed ones included. The early validation returns
        // above leave it open for correction.
        await OnFormClosing.InvokeAsync();
        IsProcessing = false;
    }

    private bool ValidateCourseSections(IEnumerable<TermCourseSectionModel>? sections)
    {
        var valid = true;
        // The loop ends at the first failing section. An empty sequence gives true.
        for (int index = 0; index < sections.Count() && valid != false; index++)
        {
            // DateTime.Today is local midnight, so a section starting today is valid. For example,
            // on the 10th a start on the 9th fails and a start on the 10th passes.
            if (sections!.ElementAt(index).StartDate < DateTime.Today)
            {
                valid = false;
            }
        }
        return valid;
    }

    private async Task OnClear()
    {
        // Leaves closing to the parent through the callback; this component keeps no state of its
        // own for being closed.
        await OnFormClosing.InvokeAsync();
        return;
    }

    /// <summary>
    /// Fills the chosen template's placeholders with the current _messageBody and _messageHeader,
    /// for the form's copy of the template and for the preview. Before a template is chosen the
    /// preview is empty.
    /// </summary>
    private string ReplaceMergeFields()
    {
        // The body placeholder is replaced before the header placeholder, so a {EmailNoteHeader}
        // typed inside the body text is also replaced. For example, "Hi
        // {EmailNoteHeader}<br>{EmailNoteBody}" with header "Update" and body "Class moved"
        // becomes "Hi Update<br>Class moved".
        return _selectedDefinition?.MessageTemplate.Replace("{EmailNoteBody}", _messageBody).Replace("{EmailNoteHeader}", _messageHeader) ?? string.Empty;
    }
}
