/*
 * Edits one workflow through a tab strip that is built in code, with a configuration wizard on one
 * tab and execution history on the other. On start it loads every entity descriptor and groups
 * them by module display name, which feeds both combo boxes. It then either starts a blank model
 * when id is 0 or loads the stored workflow. A valid form submit runs SaveWorkflow, which turns
 * the two chosen display names back into a descriptor id and then adds or updates the workflow.
 * The trigger and action steps unlock only once the model has a nonzero Id, so a new workflow must
 * be saved before they can be used.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows;

/// <summary>
/// An id of 0, whether it comes from the route or is set as a parameter, puts OnInitializedAsync
/// into create mode.
/// </summary>
[Route("/settings/workflows/{id:int}")]
public class WorkflowDetails : ComponentBase
{
    [Inject]
    private HttpClient _httpClient { get; set; } = default!;
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject]
    private IMenuService _menuService { get; set; } = default!;
    [Inject]
    private IWorkflowsService _workflowService { get; set; } = default!;
    [Inject]
    private NavigationManager _navigationManager { get; set; } = default!;

    /// <summary>
    /// Form model; the module and object combos write straight into its ModuleNameDisplay and
    /// NameDisplay, and it is replaced on load and again after a successful add.
    /// </summary>
    private WorkflowModel _entity { get; set; } = new WorkflowModel();
    /// <summary>
    /// Overwritten by the component reference capture in RenderConfigurationStep on each render.
    /// </summary>
    private TelerikForm _form { get; set; } = new TelerikForm();

    [Parameter]
    public int id { get; set; } = 0;
    [Parameter]
    public EventCallback OnFormClosing { get; set; }
    /// <summary>
    /// When true, it disables the configuration fieldset and removes the submit button, so the form
    /// cannot be submitted.
    /// </summary>
    [CascadingParameter] bool isReadonly { get; set; }
    /// <summary>
    /// Holds "Save" or "Update", and serves both as the localizer key for the button caption and as
    /// the switch between the two loading captions.
    /// </summary>
    public string buttonName { get; set; } = string.Empty;
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = default!;
    /// <summary>
    /// Set true only while SaveWorkflow waits on the service, and read by RenderFormButtons to show
    /// the loader and the in-progress caption.
    /// </summary>
    public bool LoaderVisible { get; set; } = false;

    /// <summary>
    /// Key is the module display name; each list keeps the descriptors in the order the service
    /// returned them.
    /// </summary>
    public Dictionary<string, List<WorkflowEntityDescriptorModel>> descriptorDictionary { get; set; } = new Dictionary<string, List<WorkflowEntityDescriptorModel>>();
    public List<WorkflowEntityDescriptorModel> _entityDescriptorModels { get; set; } = new List<WorkflowEntityDescriptorModel>();

    /// <summary>
    /// Null until CreateWorkflowDescriptorDictionary runs; holds each module name once, in
    /// first-seen order, as data for the type combo.
    /// </summary>
    public List<string> _distinctModuleDisplayNames { get; set; } 
    /// <summary>
    /// Data for the object combo; it stays null until a module is chosen or an existing workflow is
    /// loaded, and an unknown module also gives null.
    /// </summary>
    public List<WorkflowEntityDescriptorModel> _workflowEntities { get; set; } 

    /// <summary>
    /// Shared by the wizard's finish event and the close icon; it only tells the parent to close
    /// this view.
    /// </summary>
    private async Task OnClear()
    {
        await OnFormClosing.InvokeAsync();
    }

    protected override async Task OnInitializedAsync()
    {
       // Must finish before the entity lookup below, because the object list for an existing
       // workflow is read from the dictionary built here.
       await InitData();
        if (id == 0)
        {
            _entity = new WorkflowModel();
            buttonName = "Save";
        }
        else
        {
            _entity = await _workflowService.GetAsync(id);
            buttonName = "Update";
            // Fills the object combo for an existing workflow, since its module change event never
            // fires on load; an id that is not stored comes back without a module and no list.
            _workflowEntities = descriptorDictionary.GetValueOrDefault(_entity.ModuleNameDisplay ?? "");
        }
    }

    public async Task InitData()
    {
        _entityDescriptorModels = await _workflowService.GetWorkflowEntityDescriptorModels();
        CreateWorkflowDescriptorDictionary(_entityDescriptorModels);
       
        // Renders again so the type combo gets its module names even before the stored workflow
        // arrives.
        StateHasChanged();
    }

    /// <summary>
    /// Rebuilds both collections from scratch, so a repeated call replaces them instead of merging.
    /// Example: descriptors A (module X), B (module Y) and C (module X) give { X: [A, C], Y: [B] }
    /// and the name list [X, Y].
    /// </summary>
    public void CreateWorkflowDescriptorDictionary(List<WorkflowEntityDescriptorModel> descriptors)
    {
        descriptorDictionary = new Dictionary<string, List<WorkflowEntityDescriptorModel>>();
        _distinctModuleDisplayNames = new List<string>();   
        foreach (var descriptor in descriptors)
        {
            var key = descriptor.ModuleNameDisplay;

            // The first descriptor seen for a module creates that module's list and records its
            // name; later ones only append.
            if (!descriptorDictionary.ContainsKey(key))
            {
                descriptorDictionary[key] = new List<WorkflowEntityDescriptorModel>();
                _distinctModuleDisplayNames.Add(key);
            }
            descriptorDictionary[key].Add(descriptor);
        }

    }
    /// <summary>
    /// Runs from the form's valid submit and calls StateHasChanged itself once the service call and
    /// any read-back are done.
    /// </summary>
    public async void SaveWorkflow()
    {
        // Both display names must match the same descriptor. If the object was picked under
        // another module and the module was changed afterwards, no descriptor matches and the save
        // stops here without calling the service.
        var descriptor = _entityDescriptorModels.Where(e => e.NameDisplay == _entity.NameDisplay && e.ModuleNameDisplay==_entity.ModuleNameDisplay).FirstOrDefault();
        if (descriptor == null)
        {
            notifier.ShowError(_loc["SAVE_FAILED"], string.Empty);
            return;
        }
        // The descriptor id is the only link the stored workflow keeps to its module and object;
        // the display names just select it.
        _entity.WorkflowEntityDescriptorId = descriptor.Id;
        // RenderFormButtons reads this on the next render to show the loader and the "Saving" or
        // "Updating" caption.
        LoaderVisible = true;
        var IsSave = false;
        HttpResponseMessage response;
        // An Id of 0 means the workflow is not stored yet. IsSave marks the add path so the
        // created record is read back below.
        if (_entity.Id == 0)
        {
             response = await _workflowService.AddAsync(_entity);
            IsSave = true;
        }
        else
        {
            response = await _workflowService.UpdateWorkflowAsync(_entity);

        }
        LoaderVisible = false;
        // Only 200 and 201 count as success; for any other status the response body text is shown
        // as the error detail.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["Workflow Updated"]);
            if (IsSave)
            {
                // The created model carries the new Id. Storing it here enables the trigger and
                // action steps and points the history tab at this workflow.
                _entity = await response.Content.ReadFromJsonAsync<WorkflowModel>();
                id = _entity.Id;
                // Fills the object combo again for the module of the returned model.
                _workflowEntities = descriptorDictionary.GetValueOrDefault(_entity.ModuleNameDisplay);
                buttonName = "Update";
            }
        }
        else
        {
            var desc = await response.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["SAVE_FAILED"], desc);
        }
        StateHasChanged();
    }

    /// <summary>
    /// Each sequence number is a literal unique within its builder, so Blazor's diffing can match
    /// frames across renders; renumbering them changes how updates are applied.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikTabStrip>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderTabs);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Two tabs: the configuration wizard, and the execution history for the current workflow.
    /// </summary>
    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TabStripTab>(4);
        builder.AddComponentParameter(5, "Title", (string)_loc["CONFIGURATION"]);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(wizardBuilder =>
        {
            wizardBuilder.OpenComponent<TelerikWizard>(7);
            wizardBuilder.AddComponentParameter(8, "OnFinish", EventCallback.Factory.Create(this, OnClear));
            wizardBuilder.AddAttribute(9, "WizardSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<WizardStepperSettings>(10);
                // A non-linear stepper lets the user jump to any step, although the trigger and
                // action steps stay disabled until the workflow has an Id.
                settingsBuilder.AddComponentParameter(11, "Linear", false);
                settingsBuilder.CloseComponent();
            }));
            wizardBuilder.AddAttribute(12, "WizardSteps", (RenderFragment)RenderWizardSteps);
            wizardBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TabStripTab>(109);
        builder.AddComponentParameter(110, "Title", (string)_loc["HISTORY"]);
        builder.AddAttribute(111, "ChildContent", (RenderFragment)(historyBuilder =>
        {
            historyBuilder.OpenComponent<WorkflowExecutionList>(112);
            // An unsaved workflow passes 0 here.
            historyBuilder.AddComponentParameter(113, "workflowId", _entity.Id);
            historyBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderWizardSteps(RenderTreeBuilder builder)
    {
        // Close icon above the steps; it calls the same OnClear as the wizard's finish.
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "title", "Close");
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
        builder.AddAttribute(16, "style", "float: right; cursor: pointer;");
        builder.AddMarkupContent(17, "<i class=\"fal fa-2x fa-window-close\"></i>");
        builder.CloseElement();

        builder.OpenComponent<WizardStep>(19);
        builder.AddComponentParameter(20, "Label", (string)_loc["WORKFLOW_CONFIGURATION"]);
        builder.AddAttribute(21, "Content", (RenderFragment)RenderConfigurationStep);
        builder.CloseComponent();

        builder.OpenComponent<WizardStep>(94);
        builder.AddComponentParameter(95, "Label", (string)_loc["TRIGGER_CONFIGURATION"]);
        // Stays disabled until SaveWorkflow or the initial load gives the model a nonzero Id.
        builder.AddComponentParameter(96, "Disabled", _entity.Id == 0);
        builder.AddAttribute(97, "Content", (RenderFragment)(triggerBuilder =>
        {
            triggerBuilder.OpenComponent<TriggerDetails>(98);
            // For a new workflow this id is set by SaveWorkflow; for an existing one it comes from
            // the loaded model.
            triggerBuilder.AddComponentParameter(99, "workflowEntityDescriptorId", _entity.WorkflowEntityDescriptorId);
            triggerBuilder.AddComponentParameter(100, "workflowId", _entity.Id);
            triggerBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<WizardStep>(102);
        builder.AddComponentParameter(103, "Label", (string)_loc["ACTION_CONFIGURATION"]);
        builder.AddComponentParameter(104, "Disabled", _entity.Id == 0);
        builder.AddAttribute(105, "Content", (RenderFragment)(actionBuilder =>
        {
            actionBuilder.OpenComponent<KendoWorkflow>(106);
            actionBuilder.AddComponentParameter(107, "workflowId", _entity.Id);
            actionBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderConfigurationStep(RenderTreeBuilder builder)
    {
        builder.OpenElement(22, "fieldset");
        // A disabled fieldset turns off all native inputs inside it when the view is read-only.
        builder.AddAttribute(23, "disabled", isReadonly);
        builder.OpenComponent<TelerikForm>(24);
        builder.AddComponentParameter(25, "Model", _entity);
        builder.AddComponentParameter(26, "Columns", 1);
        builder.AddComponentParameter(27, "ColumnSpacing", "20px");
        // Fires only after the DataAnnotationsValidator below accepts the model.
        builder.AddComponentParameter(28, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveWorkflow));
        builder.AddAttribute(29, "FormValidation", (RenderFragment)(validationBuilder =>
        {
            validationBuilder.OpenComponent<DataAnnotationsValidator>(30);
            validationBuilder.CloseComponent();
            validationBuilder.OpenComponent<TelerikValidationSummary>(32);
            validationBuilder.CloseComponent();
        }));
        builder.AddAttribute(33, "FormItems", (RenderFragment)(itemsBuilder =>
        {
            itemsBuilder.OpenComponent<FormGroup>(34);
            itemsBuilder.AddComponentParameter(35, "LabelText", "Workflow Configuration");
            itemsBuilder.AddAttribute(36, "ChildContent", (RenderFragment)RenderFormItems);
            itemsBuilder.CloseComponent();
        }));
        builder.AddAttribute(82, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.AddComponentReferenceCapture(92, value => _form = (TelerikForm)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(37);
        builder.AddComponentParameter(38, "Field", "WorkflowName");
        builder.AddComponentParameter(39, "LabelText", (string)_loc["NAME"]);
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(41);
        builder.AddComponentParameter(42, "Field", "WorkflowTypeId");
        builder.AddAttribute(43, "Template", (RenderFragment)RenderModuleTemplate);
        builder.CloseComponent();

        // The object field appears only after a module is chosen, because its list depends on that
        // module.
        if (_entity.ModuleNameDisplay != null)
        {
            builder.OpenComponent<FormItem>(60);
            builder.AddComponentParameter(61, "Field", "EntityName");
            // Module and object are locked once the workflow exists, in line with the notice shown
            // below.
            builder.AddComponentParameter(62, "Enabled", _entity?.Id == 0);
            builder.AddAttribute(63, "Template", (RenderFragment)RenderEntityTemplate);
            builder.CloseComponent();
        }

        builder.AddMarkupContent(78, "<span>Obs: You will not be able to change the type or the object once you create the workflow.</span>");

        builder.OpenComponent<FormItem>(79);
        builder.AddComponentParameter(80, "Field", "IsActive");
        builder.AddComponentParameter(81, "LabelText", (string)_loc["ENABLED"]);
        builder.CloseComponent();
    }

    private void RenderModuleTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(44, "label");
        builder.AddAttribute(45, "for", "ModuleNameDisplayId");
        builder.AddAttribute(46, "class", "k-label k-form-label");
        builder.AddContent(47, $"{_loc["WORKFLOW_TYPE"]}*");
        builder.CloseElement();

        builder.OpenComponent<TelerikComboBox<string, string>>(49);
        builder.AddComponentParameter(50, "Data", _distinctModuleDisplayNames);
        builder.AddComponentParameter(51, "Id", "ModuleNameDisplayId");
        builder.AddComponentParameter(52, "TextField", "Name");
        builder.AddComponentParameter(53, "ValueField", "Name");
        builder.AddComponentParameter(54, "Width", "100%");
        builder.AddComponentParameter(55, "Enabled", _entity?.Id == 0);
        // ValueChanged has already stored the new module when OnChange runs, so this lookup uses
        // it; clearing the module sets the object list to null.
        builder.AddComponentParameter(56, "OnChange", EventCallback.Factory.Create<object>(this, () =>
        {
            _workflowEntities = _entity.ModuleNameDisplay == null ? null : descriptorDictionary.GetValueOrDefault(_entity.ModuleNameDisplay);
        }));
        builder.AddComponentParameter(57, "Value", _entity.ModuleNameDisplay);
        builder.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
        {
            _entity.ModuleNameDisplay = value;
        }));
        // ValueExpression tells the form which model property the combo edits, so validation
        // messages can attach to it.
        builder.AddComponentParameter(59, "ValueExpression", (Expression<Func<string>>)(() => _entity.ModuleNameDisplay));
        builder.CloseComponent();
    }

    private void RenderEntityTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(64, "label");
        builder.AddAttribute(65, "for", "entityName");
        builder.AddAttribute(66, "class", "k-label k-form-label");
        builder.AddContent(67, (string)_loc["OBJECT"]);
        builder.AddContent(68, "*:");
        builder.CloseElement();

        builder.OpenComponent<TelerikComboBox<WorkflowEntityDescriptorModel, string>>(70);
        // May be null, so the combo shows no choices until a module gives a list.
        builder.AddComponentParameter(71, "Data", _workflowEntities);
        builder.AddComponentParameter(72, "TextField", "NameDisplay");
        builder.AddComponentParameter(73, "ValueField", "NameDisplay");
        builder.AddComponentParameter(74, "Id", "entityName");
        builder.AddComponentParameter(75, "Value", _entity.NameDisplay);
        builder.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
        {
            _entity.NameDisplay = value;
        }));
        builder.AddComponentParameter(77, "ValueExpression", (Expression<Func<string>>)(() => _entity.NameDisplay));
        builder.CloseComponent();
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        // Without the button there is no way to submit, so SaveWorkflow cannot run in read-only
        // mode.
        if (isReadonly)
        {
            return;
        }

        builder.OpenComponent<TelerikButton>(83);
        builder.AddComponentParameter(84, "ThemeColor", "primary");
        builder.AddComponentParameter(85, "ButtonType", ButtonType.Submit);
        builder.AddAttribute(86, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<TelerikLoader>(87);
            contentBuilder.AddComponentParameter(88, "Visible", LoaderVisible);
            contentBuilder.AddComponentParameter(89, "ThemeColor", "tertiary");
            contentBuilder.CloseComponent();

            // While saving, "Save" shows the localized "Saving" and "Update" shows "Updating";
            // otherwise buttonName itself is used as the localizer key, so "Save" turns into
            // "Update" after a first add.
            var caption = LoaderVisible
                ? (buttonName == "Save" ? _loc["Saving"] : _loc["Updating"])
                : _loc[buttonName ?? ""];
            contentBuilder.AddContent(91, (string)caption);
        }));
        builder.CloseComponent();
    }
   
}
