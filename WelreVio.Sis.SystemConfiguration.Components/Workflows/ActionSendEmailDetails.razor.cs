/*
 * Builds a Blazor form for a workflow action that sends an email, with the markup written by hand
 * as a render tree instead of Razor markup. On start it loads the workflow and the email
 * definitions, keeps the definitions that fit this workflow, and loads an existing action when
 * ActionId is non-zero. Picking a definition updates a shared set of fields: the selected
 * definition, the subject line, and whether a body editor is shown. A Preview button switches
 * between edit and preview mode. In preview mode the template is merged with the typed body and
 * shown in a sandboxed iframe. Submitting passes the model to the parent through the create or
 * update callback; this component does not save the action itself.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows;

public class ActionSendEmailDetails : ComponentBase
{
    #region Injected Services
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IWorkflowsService _workflowService { get; set; } = default!;
    [Inject] private IUsersService _userService { get; set; } = default!;
    [Inject] private IStudentsService _studentService { get; set; } = default!;
    [Inject] private WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IPeopleService _configPeopleService { get; set; } = default!;
    [Inject] private WelreVio.Sis.WebApp.Shared.Services.Communication.IPeopleService _peopleService { get; set; } = default!;
    [Inject] private IApplicantsService _applicantService { get; set; } = default!;
    [Inject] private IEmailDefinitionsService _emailDefinitionService { get; set; } = default!;
    #endregion

    /// <summary>
    /// Id of the workflow that owns the action; its entity descriptor decides which email
    /// definitions are offered.
    /// </summary>
    [Parameter] public int WorkflowId { get; set; }
    /// <summary>
    /// Zero means a new action; any other value loads that action at start and changes the submit
    /// label to Update.
    /// </summary>
    [Parameter] public int ActionId { get; set; } = 0;
    /// <summary>
    /// Model bound to the form and handed to the parent on submit; it is replaced by the loaded
    /// action when editing an existing one.
    /// </summary>
    private ActionSendEmailModel _entity { get; set; } = new();
    private List<EmailTypeModel> _emailTypesData { get; set; } = new();
    private TelerikForm EmailTemplateForm { get; set; }
    private TelerikAnimationContainer PreviewWindow { get; set; }
    /// <summary>
    /// CSS display value for the preview wrapper; "none" keeps the preview hidden until preview
    /// mode is entered.
    /// </summary>
    private string _previewDisplayClass { get; set; } = "none";
    /// <summary>
    /// Holds "edit" or "preview"; it sets the preview button's label and the two display values.
    /// </summary>
    private string _templateMode { get; set; } = "edit";
    /// <summary>
    /// Set from the selected definition; only when true is the message body editor rendered at all.
    /// </summary>
    private bool _templateHasMessageBody { get; set; }
    private string _messageBody { get; set; }
    /// <summary>
    /// Starts null, so the editor style renders as "display: " and the editor keeps its normal
    /// display.
    /// </summary>
    private string _editorDisplayClass { get; set; }
    private int _emailDefinitionId { get; set; }
    private bool _editorVisible { get; set; }
    private List<EmailDefinitionListModel> _emailDefinitionList { get; set; } = new();
    /// <summary>
    /// Merged and HTML-decoded template text used as the iframe's srcdoc.
    /// </summary>
    private string EmailTextPreviewValue { get; set; }
    /// <summary>
    /// Copied from the selected definition; the subject text box writes here, not into the entity.
    /// </summary>
    private string _subjectLine { get; set; } = string.Empty;
    private EmailDefinitionListModel? _selectedDefinition { get; set; }

    #region Edit Form Event Callback
    // Callback for new unsaved added entity
    [Parameter]
    public EventCallback<ActionModel> OnActionModelCreated { get; set; }

    // Callback for edited & saved entity
    [Parameter]
    public EventCallback<ActionModel> OnActionModelUpdated { get; set; }
    #endregion

    /// <summary>
    /// Sequence numbers are fixed constants shared across the helper methods below, so each render
    /// produces the same tree shape that Blazor can diff. The reference capture keeps the form
    /// instance in EmailTemplateForm.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<style>\n    .preview-text {\n        height: 412px;\n        width: 100%;\n    }\n</style>\n");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "p-4");
        builder.AddAttribute(3, "style", "overflow-y: scroll; scroll-behavior: auto;");
        builder.OpenComponent<TelerikForm>(4);
        builder.AddComponentParameter(5, "Model", _entity);
        builder.AddComponentParameter(6, "ColumnSpacing", "20px");
        // Fires only after the validators in the FormValidation fragment pass, so the parent never
        // receives a model that fails its data annotations.
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitAction));
        builder.AddComponentParameter(8, "FormValidation", new RenderFragment(RenderFormValidation));
        builder.AddComponentParameter(12, "FormItems", new RenderFragment(RenderFormItems));
        builder.AddComponentParameter(80, "FormButtons", new RenderFragment(RenderFormButtons));
        builder.AddComponentReferenceCapture(92, form => EmailTemplateForm = (TelerikForm)form);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Validates _entity against its data-annotation attributes and lists any messages above the
    /// fields.
    /// </summary>
    private void RenderFormValidation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(9);
        builder.CloseComponent();
        builder.OpenComponent<TelerikValidationSummary>(11);
        builder.CloseComponent();
    }

    /// <summary>
    /// One group in one column with three items: template picker, subject line, and body editor or
    /// preview.
    /// </summary>
    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormGroup>(13);
        builder.AddComponentParameter(14, "LabelText", _loc["SELECT_AN_EMAIL_TO_SEND"].Value);
        builder.AddComponentParameter(15, "Columns", 1);
        builder.AddComponentParameter(16, "ColumnSpacing", "20px");
        builder.AddComponentParameter(17, "ChildContent", new RenderFragment(groupBuilder =>
        {
            groupBuilder.OpenComponent<FormItem>(18);
            groupBuilder.AddComponentParameter(19, "Field", "EmailDefinitionId");
            groupBuilder.AddComponentParameter(20, "Template", new RenderFragment(RenderEmailDefinitionTemplate));
            groupBuilder.CloseComponent();

            groupBuilder.OpenComponent<FormItem>(35);
            groupBuilder.AddComponentParameter(36, "Enabled", false);
            // The item's Field is the localized caption, not a model property name; the template
            // below supplies the control, and its text box changes only _subjectLine, so subject
            // edits are not part of the submitted entity.
            groupBuilder.AddComponentParameter(37, "Field", _loc["EMAIL_SUBJECT_LINE"].Value);
            groupBuilder.AddComponentParameter(38, "Template", new RenderFragment(RenderSubjectLineTemplate));
            groupBuilder.CloseComponent();

            groupBuilder.OpenComponent<FormItem>(50);
            groupBuilder.AddComponentParameter(51, "Field", "EmailBody");
            groupBuilder.AddComponentParameter(52, "Template", new RenderFragment(RenderEmailBodyTemplate));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderEmailDefinitionTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(21, "label");
        builder.AddAttribute(22, "class", "k-label k-form-label");
        builder.AddAttribute(23, "for", "emaildefinition");
        builder.AddContent(24, _loc["EMAIL_TEMPLATE"].Value);
        builder.CloseElement();

        // The displayed value is read from _entity.EmailDefinitionId, and every pick goes through
        // HandleDocumentDefinitionIdValueChanged, which stores the id and refreshes the subject
        // and body state.
        builder.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int>>(26);
        builder.AddComponentParameter(27, "Data", _emailDefinitionList);
        builder.AddComponentParameter(28, "Id", "emaildefinition");
        builder.AddComponentParameter(29, "TextField", "Name");
        builder.AddComponentParameter(30, "ValueField", "Id");
        builder.AddComponentParameter(31, "ValueExpression", (Expression<Func<int>>)(() => _emailDefinitionId));
        builder.AddComponentParameter(32, "Value", _entity.EmailDefinitionId);
        builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<int>(this, v => HandleDocumentDefinitionIdValueChanged(v)));
        builder.CloseComponent();
    }

    private void RenderSubjectLineTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(39, "label");
        builder.AddAttribute(40, "class", "k-label k-form-label");
        builder.AddAttribute(41, "for", "subjectline");
        builder.AddContent(42, _loc["EMAIL_SUBJECT_LINE"].Value);
        builder.CloseElement();

        builder.OpenComponent<TelerikTextBox>(44);
        builder.AddComponentParameter(45, "Id", "subjectline");
        builder.AddComponentParameter(46, "Value", _subjectLine);
        builder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _subjectLine = value; }));
        builder.AddComponentParameter(48, "ValueExpression", (Expression<Func<string>>)(() => _subjectLine));
        builder.CloseComponent();
    }

    private void RenderEmailBodyTemplate(RenderTreeBuilder builder)
    {
        // Rendered only when the selected template contains the {EmailNoteBody} placeholder; for
        // other templates there is no way to enter a body here.
        if (_templateHasMessageBody)
        {
            builder.OpenElement(53, "div");
            // In preview mode this becomes "display: none", which hides the editor but leaves it
            // in the tree, so the typed text stays.
            builder.AddAttribute(54, "style", "display: " + _editorDisplayClass);

            builder.OpenElement(55, "label");
            builder.AddAttribute(56, "for", "MessageTemplate");
            builder.AddAttribute(57, "class", "k-label k-form-label");
            builder.AddContent(58, _loc["MESSAGE_BODY"].Value);
            builder.CloseElement();

            builder.OpenElement(60, "small");
            builder.AddContent(61, _loc["THE_SELECTED_TEMPLATE_CONTAINS_AN_EMAIL_NOTE_BODY_MERGE_FIELD_THE_TEXT_ENTERED_HERE_WILL_BE_USED_FOR_THE_BODY_MERGE_VALUE"].Value);
            builder.CloseElement();

            builder.OpenComponent<TelerikTextArea>(63);
            builder.AddComponentParameter(64, "Id", "MessageTemplate");
            builder.AddComponentParameter(65, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
            builder.AddComponentParameter(66, "Value", _entity.EmailBody);
            // Writes straight into the entity, so the text is both submitted and used by the
            // preview merge.
            builder.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _entity.EmailBody = value; }));
            builder.AddComponentParameter(68, "ValueExpression", (Expression<Func<string>>)(() => _entity.EmailBody));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "style", "display: " + _previewDisplayClass);
        builder.OpenComponent<TelerikAnimationContainer>(71);
        builder.AddComponentParameter(72, "AnimationType", AnimationType.PushDown);
        builder.AddComponentParameter(73, "ParentInlineStyle", "display: block; position: relative;");
        builder.AddComponentParameter(74, "ChildContent", new RenderFragment(previewBuilder =>
        {
            previewBuilder.OpenElement(75, "iframe");
            previewBuilder.AddAttribute(76, "frameborder", "1");
            previewBuilder.AddAttribute(77, "class", "preview-text");
            // An empty sandbox attribute applies every iframe sandbox restriction, so scripts and
            // forms in the previewed template do not run.
            previewBuilder.AddAttribute(62, "sandbox", "");
            previewBuilder.AddAttribute(78, "srcdoc", EmailTextPreviewValue);
            previewBuilder.CloseElement();
        }));
        // Stored so ToggleEmailTemplate and HandleCloseMenuClick can show and hide the container.
        builder.AddComponentReferenceCapture(79, container => PreviewWindow = (TelerikAnimationContainer)container);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikButton>(81);
        builder.AddComponentParameter(82, "ButtonType", ButtonType.Submit);
        builder.AddComponentParameter(83, "ThemeColor", "primary");
        builder.AddComponentParameter(84, "ChildContent", new RenderFragment(contentBuilder =>
        {
            contentBuilder.AddContent(85, ActionId == 0 ? _loc["Save"].Value : _loc["Update"].Value);
        }));
        builder.CloseComponent();

        builder.OpenComponent<TelerikButton>(87);
        builder.AddComponentParameter(88, "ButtonType", ButtonType.Button);
        // A plain button type, so clicking Preview toggles the view without submitting the form.
        builder.AddComponentParameter(89, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEmailTemplate));
        builder.AddComponentParameter(90, "ChildContent", new RenderFragment(contentBuilder =>
        {
            contentBuilder.AddContent(91, _templateMode == "edit" ? _loc["PREVIEW"].Value : _loc["CLOSE_PREVIEW"].Value);
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The workflow is read only for its entity descriptor id, used in the filter below.
        var workflow = await _workflowService.GetAsync(WorkflowId);
        _emailDefinitionList = await _emailDefinitionService.GetListAsync();
        // Keeps WORKFLOW-type definitions that are either generic or tied to this workflow's
        // descriptor. Example: for descriptor 5, definitions with descriptor 5 or null stay, and
        // one with descriptor 7 is dropped.
        _emailDefinitionList = _emailDefinitionList.Where(w => w.EmailTypeCode == "WORKFLOW" &&
            (w.WorkflowEntityDescriptorId == null || w.WorkflowEntityDescriptorId == workflow.WorkflowEntityDescriptorId))
            .ToList();

        // If an Action Id is given, get the entity from the database
        if (ActionId != 0)
        {
            // The "as" cast yields null when the stored action is not a send-email action, and the
            // form then keeps its new empty entity.
            var action = await _workflowService.GetActionByIdAsync(WorkflowId, ActionId) as ActionSendEmailModel;

            if (action != null)
            {
                _entity = action;
                // Runs after the list is loaded, because the handler looks the definition up in
                // that list. The id equals the stored one, so the saved body is kept and only the
                // subject and body flag are filled in.
                HandleDocumentDefinitionIdValueChanged(_entity.EmailDefinitionId);
            }
        }

        base.OnInitialized();
    }

    private async Task HandleSubmitAction()
    {
        // Both callbacks receive the same _entity instance the form edited.
        if (ActionId == 0)
        {
            await OnActionModelCreated.InvokeAsync(_entity);
        }
        else
        {
            await OnActionModelUpdated.InvokeAsync(_entity);
        }
    }

    /// <summary>
    /// Clears the body only when the id really changes. Example: going from definition 3 to 4
    /// empties EmailBody, while re-selecting 3 keeps it. The subject and body flag are refreshed in
    /// either case.
    /// </summary>
    private void HandleDocumentDefinitionIdValueChanged(int value)
    {
        // Check if the value has changed
        if (_entity.EmailDefinitionId != value)
        {
            _entity.EmailDefinitionId = value;
            _entity.EmailBody = string.Empty;
        }

        // An id not found in the filtered list gives null, and the subject then falls back to an
        // empty string.
        _selectedDefinition = _emailDefinitionList.FirstOrDefault(x => x.Id == value);

        _subjectLine = _selectedDefinition?.SubjectLine ?? string.Empty;

        if(_selectedDefinition != null)
        {
            // Exact, case-sensitive match on the literal placeholder text.
            _templateHasMessageBody = _selectedDefinition.MessageTemplate.Contains("{EmailNoteBody}");
        }

        // Re-renders so the combo box, subject box and body editor show the new state.
        StateHasChanged();
    }

    /// <summary>
    /// Forces edit mode: hides the preview container and restores the editor's display.
    /// </summary>
    private async Task HandleCloseMenuClick()
    {
        if(PreviewWindow != null)
        {
            await PreviewWindow.HideAsync();
        }
        _editorDisplayClass = "";
        _previewDisplayClass = "none";
        _templateMode = "edit";
        _editorVisible = false;
    }

    /// <summary>
    /// If the email template is in preview mode, generate the preview text and show the preview. If the email template is in edit mode, hide the preview and show the editor.
    /// </summary>
    private async Task ToggleEmailTemplate()
    {
        // Hides the container first, so it starts closed whichever way the mode is switching.
        if (PreviewWindow != null)
        {
            await PreviewWindow.HideAsync();
        }
        
        _templateMode = _templateMode == "edit" ? "preview" : "edit";

        _editorDisplayClass = _templateMode == "edit" ? "" : "none";
        _previewDisplayClass = _templateMode == "preview" ? "" : "none";

        if(_templateMode == "preview")
        {
            // Renders the preview wrapper without "display: none" before ShowAsync, so the
            // container animates inside a visible element.
            StateHasChanged();

            await PreviewWindow.ShowAsync();       

            // The user's text replaces every {EmailNoteBody} occurrence without escaping, and the
            // merged result is then HTML-decoded. For example, a template containing
            // "&lt;b&gt;Hi&lt;/b&gt; {EmailNoteBody}" with body "there" becomes "<b>Hi</b> there".
            // If no template is selected the preview is null, so the iframe is empty.
            var htmlText = _selectedDefinition?.MessageTemplate.Replace("{EmailNoteBody}", _entity.EmailBody);
            EmailTextPreviewValue = System.Web.HttpUtility.HtmlDecode(htmlText);
        }

        // Pushes the new srcdoc to the iframe, since the preview text is set after ShowAsync, and
        // in edit mode applies the restored editor and hidden preview.
        StateHasChanged();
    }
}
