/*
 * Shows and edits the triggers and filters of one workflow. The page has a card to create or view
 * a trigger, a grid of existing triggers, a card to create or view a workflow filter, and a grid
 * of existing filters. On initialization it loads a JSON descriptor file from the app's base
 * address. FetchData then loads the workflow, its triggers and its filters through
 * IWorkflowsService, and works out which trigger types the radio group offers from the descriptor
 * that matches the workflow's entity. Saving pulls attribute, condition and values from a child
 * FilterDetails through its captured reference, sends the model, then reloads the grid and clears
 * the form. Clicking a row name loads that item and pushes its values into FilterDetails once the
 * child reports it is initialized.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows
{
    using global::Microsoft.AspNetCore.Components;
    using global::Microsoft.AspNetCore.Components.Forms;
    using global::Microsoft.AspNetCore.Components.Rendering;
    using global::Microsoft.AspNetCore.Components.Routing;
    using global::Microsoft.AspNetCore.Components.Web;
    using global::Microsoft.AspNetCore.Components.Web.Virtualization;
    using global::Microsoft.Extensions.Localization;
    using global::Microsoft.JSInterop;
    using global::Telerik.Blazor;
    using global::Telerik.Blazor.Components;
    using global::Telerik.FontIcons;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
    using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
    using WelreVio.Web.Shared.Framework;
    using System.Text.Json;

    /// <summary>
    /// Component that keeps all page state in its own properties. Every handler is wired through
    /// EventCallback.Factory.Create with this component as receiver, so the component re-renders
    /// after each handler finishes, even where the handler does not call StateHasChanged itself.
    /// </summary>
    public class TriggerDetails : ComponentBase
    {
        [Inject] private IEnumTypesService _enumTypeService { get; set; }
        [Inject] private HttpClient _httpClient { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IWorkflowsService _service { get; set; }

        /// <summary>
        /// Shows success and error messages for save and delete. It comes from an ancestor's
        /// cascading value and is used without a null check, so the component must sit under a
        /// provider of NotificationComponent.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Rows of the trigger grid. RefreshTriggerList and FetchData replace the whole list rather
        /// than editing it, and the following render hands the new list to the grid.
        /// </summary>
        List<TriggerModel> _triggers { get; set; } = new List<TriggerModel>();
        private TelerikGrid<TriggerModel> _triggerGridRef { get; set; }

        /// <summary>
        /// Trigger shown in the form, or null when no type is chosen. Its runtime type decides the
        /// save path: a TriggerAttributeUpdateModel takes its condition from FilterDetails, while
        /// any other model is sent as it is. An Id of 0 means it is unsaved, which shows Save
        /// instead of Add New.
        /// </summary>
        public TriggerModel _triggerEntity { get; set; }

        public bool IsTriggerFormEnabled { get; set; } = true;
        /// <summary>
        /// Selected radio value. 0 means none, 1 means object creation and 2 means property change,
        /// matching the Ids that FetchData gives the options and the cases in TriggerTypeSelected.
        /// </summary>
        public int _selectedType { get; set; }

        /// <summary>
        /// Radio options built by FetchData. It is null until FetchData finishes, and holds zero,
        /// one or two entries depending on the descriptor.
        /// </summary>
        private List<GenericTypeModel> _triggerTypes { get; set; }

        /// <summary>
        /// Attributes that a property-change trigger can watch, read from the matched descriptor's
        /// triggerAttributeUpdate array. It is handed to the trigger FilterDetails.
        /// </summary>
        private List<WorkflowAttributeDescriptorModel> _triggerAttributes { get; set; } = new List<WorkflowAttributeDescriptorModel>();

        /// <summary>
        /// Condition values handed to the trigger FilterDetails when an existing attribute-update
        /// trigger is opened. HandleResetTrigger replaces it with a blank model.
        /// </summary>
        public GenericFilterModel _genericTriggerFilter { get; set; } = new GenericFilterModel();

        /// <summary>
        /// Trigger FilterDetails instance, captured during render. It is set only while
        /// _selectedType is 2 and a trigger entity exists, so it is unset before that branch has
        /// rendered once.
        /// </summary>
        public FilterDetails FilterDetailsTriggerRef { get; set; }

        /// <summary>
        /// Parsed descriptor file. It is expected to be a JSON array whose objects carry an int id,
        /// a triggerAttributeUpdate array and a triggerObjectCreation flag.
        /// </summary>
        private JsonElement jsonData { get; set; }

        /// <summary>
        /// Workflow whose triggers and filters are listed. Every service call for loading or adding
        /// uses it as the key.
        /// </summary>
        [Parameter] public int workflowId { get; set; } = 0;
        /// <summary>
        /// Passed to both FilterDetails children as their default entity descriptor. The JSON
        /// lookup in FetchData uses _workflowModel.WorkflowEntityDescriptorId instead.
        /// </summary>
        [Parameter] public int workflowEntityDescriptorId { get; set; } = 0;

        public WorkflowModel _workflowModel { get; set; }

        public List<WorkflowFilterModel> _workflowFilters { get; set; } = new List<WorkflowFilterModel>();

        private TelerikGrid<WorkflowFilterModel> _workflowFilterGridRef { get; set; }

        /// <summary>
        /// Filter shown in the filter card. An Id of 0 shows Save and a non-zero Id shows Add New.
        /// It starts as a blank model and is replaced rather than set to null, so the Id check in
        /// the render always has an object.
        /// </summary>
        private WorkflowFilterModel _workflowFilterEntity { get; set; } = new WorkflowFilterModel();

        /// <summary>
        /// Values pushed into the filter FilterDetails when a filter row is opened. Its Id is also
        /// the guard against reopening the same row.
        /// </summary>
        public GenericFilterModel _genericWorkflowFilter { get; set; } = new GenericFilterModel();

        /// <summary>
        /// Filter FilterDetails instance. That child renders unconditionally, so after the first
        /// render this reference is available to the filter handlers.
        /// </summary>
        public FilterDetails FilterDetailsWorkflowFilterRef { get; set; }

        /// <summary>
        /// The integer given to each builder call is a sequence number the renderer uses to match
        /// frames between renders. Each number stays fixed to its place in the code and the numbers
        /// rise through it, so a new frame needs an unused number rather than a renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Trigger form card
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
                {
                    // The header text follows the form state. A null trigger means nothing is
                    // chosen yet, so the card reads as create; once any model exists, even a new
                    // unsaved one, it reads as view.
                    if (_triggerEntity == null)
                    {
                        header.OpenElement(4, "span");
                        header.AddAttribute(5, "class", "h5");
                        header.AddContent(6, _loc["CREATE_A_NEW_TRIGGER"].Value);
                        header.CloseElement();
                    }
                    else
                    {
                        header.OpenElement(7, "span");
                        header.AddAttribute(8, "class", "h5");
                        header.AddContent(9, _loc["VIEW_TRIGGER"].Value);
                        header.CloseElement();
                    }
                }));
                card.CloseComponent();
                card.AddMarkupContent(10, "\n    ");
                card.OpenComponent<CardBody>(11);
                card.AddAttribute(12, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(13, "label");
                    body.AddAttribute(14, "for", "triggerType");
                    body.AddAttribute(15, "class", "k-label k-form-label");
                    body.AddContent(16, _loc["TRIGGER_TYPE"].Value);
                    body.AddContent(17, "*:");
                    body.CloseElement();
                    body.AddMarkupContent(18, "\n\n        ");

                    // Value, ValueChanged and ValueExpression together bind _selectedType both
                    // ways. OnChange then calls TriggerTypeSelected, which builds the empty model
                    // for the chosen value.
                    body.OpenComponent<TelerikRadioGroup<GenericTypeModel, int>>(19);
                    body.AddAttribute(20, "Data", _triggerTypes);
                    body.AddAttribute(21, "Id", "triggerType");
                    body.AddAttribute(22, "ValueField", "Id");
                    body.AddAttribute(23, "TextField", "Name");
                    body.AddAttribute(24, "OnChange", EventCallback.Factory.Create<object>(this, new Action(TriggerTypeSelected)));
                    body.AddAttribute(25, "Value", _selectedType);
                    body.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<int>(this, new Action<int>(value => _selectedType = value)));
                    body.AddAttribute(27, "ValueExpression", (Expression<Func<int>>)(() => _selectedType));
                    body.CloseComponent();

                    // The form and its buttons appear only once a type has been picked or an
                    // existing trigger opened, that is, while _triggerEntity is non-null.
                    if (_triggerEntity != null)
                    {
                        body.OpenComponent<TelerikForm>(28);
                        body.AddAttribute(29, "Model", (object)_triggerEntity);
                        body.AddAttribute(30, "Columns", 1);
                        body.AddAttribute(31, "ColumnSpacing", "20px");
                        body.AddAttribute(32, "FormValidation", (RenderFragment)(validation =>
                        {
                            validation.OpenComponent<DataAnnotationsValidator>(33);
                            validation.CloseComponent();
                            validation.AddMarkupContent(34, "\n                    ");
                            validation.OpenComponent<TelerikValidationSummary>(35);
                            validation.CloseComponent();
                        }));
                        body.AddAttribute(36, "FormItems", (RenderFragment)(items =>
                        {
                            // The Name field is shown only for saved triggers. There Id is
                            // non-zero, so Enabled evaluates to false and the name is displayed
                            // read-only.
                            if (_triggerEntity.Id != 0)
                            {
                                items.OpenComponent<FormItem>(37);
                                items.AddAttribute(38, "Field", "Name");
                                items.AddAttribute(39, "LabelText", _loc["NAME"].Value);
                                items.AddAttribute(40, "Enabled", _triggerEntity?.Id == 0);
                                items.CloseComponent();
                            }
                        }));
                        body.AddAttribute(41, "FormButtons", (RenderFragment)(buttons => { }));
                        body.CloseComponent();

                        // The condition editor appears only for property-change triggers. It
                        // receives the attribute list and sets FilterDetailsTriggerRef, which
                        // HandleAddNewTrigger and HandleTriggerNameClick call into.
                        if (_selectedType == 2)
                        {
                            body.OpenComponent<FilterDetails>(42);
                            body.AddAttribute(43, "_attributes", _triggerAttributes);
                            body.AddAttribute(44, "WorkflowEntityDescriptorIdDefault", workflowEntityDescriptorId);
                            body.AddAttribute(45, "TriggerOrFilter", "TRIGGER");
                            body.AddComponentReferenceCapture(46, value => FilterDetailsTriggerRef = (FilterDetails)value);
                            body.CloseComponent();
                        }

                        // An unsaved trigger (Id 0) gets Save, which runs HandleAddNewTrigger. An
                        // opened trigger gets Add New, which runs HandleResetTrigger to clear the
                        // form for a new entry.
                        if (_triggerEntity.Id == 0)
                        {
                            body.OpenComponent<TelerikButton>(47);
                            body.AddAttribute(48, "ThemeColor", "primary");
                            body.AddAttribute(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(HandleAddNewTrigger)));
                            body.AddAttribute(50, "ButtonType", ButtonType.Submit);
                            body.AddAttribute(51, "ChildContent", (RenderFragment)(label => label.AddContent(52, _loc["SAVE"].Value)));
                            body.CloseComponent();
                        }
                        else
                        {
                            body.OpenComponent<TelerikButton>(53);
                            body.AddAttribute(54, "ThemeColor", "primary");
                            body.AddAttribute(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(HandleResetTrigger)));
                            body.AddAttribute(56, "ChildContent", (RenderFragment)(label => label.AddContent(57, _loc["ADD_NEW"].Value)));
                            body.CloseComponent();
                        }
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(58, "\n<br>\n\n\n<br>\n");

            // Existing triggers grid
            builder.OpenComponent<TelerikGrid<TriggerModel>>(59);
            builder.AddAttribute(60, "Data", _triggers);
            builder.AddAttribute(61, "Pageable", true);
            builder.AddAttribute(62, "Sortable", true);
            builder.AddAttribute(63, "Groupable", false);
            builder.AddAttribute(64, "Resizable", true);
            builder.AddAttribute(65, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(66, "FilterMode", GridFilterMode.FilterMenu);
            // The Delete command button in the command column raises OnDelete with the row item,
            // which HandleTriggerDelete removes on the server.
            builder.AddAttribute(67, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Func<GridCommandEventArgs, Task>(HandleTriggerDelete)));
            builder.AddAttribute(68, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                toolbar.OpenElement(69, "div");
                toolbar.AddContent(70, _loc["EXISTING_TRIGGERS"].Value);
                toolbar.CloseElement();
                toolbar.AddMarkupContent(71, "\n        <span class=\"k-toolbar-spacer\"></span>\n\n        ");
                toolbar.OpenComponent<GridSearchBox>(72);
                toolbar.AddAttribute(73, "DebounceDelay", 200);
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(74, "\n\n        ");
                toolbar.OpenComponent<GridCommandButton>(75);
                toolbar.AddAttribute(76, "Title", _loc["REFRESH"].Value);
                toolbar.AddAttribute(77, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Func<Task>(HandleTriggerRefreshClick)));
                toolbar.AddAttribute(78, "ChildContent", (RenderFragment)(icon =>
                    icon.AddMarkupContent(79, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp;\n        ")));
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(80, "\n        ");
                toolbar.OpenComponent<GridCommandButton>(81);
                toolbar.AddAttribute(82, "Title", _loc["ADD_NEW"].Value);
                toolbar.AddAttribute(83, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Action(HandleResetTrigger)));
                toolbar.AddAttribute(84, "ChildContent", (RenderFragment)(icon =>
                    icon.AddMarkupContent(85, "<i style=\"cursor: pointer; color: blue;\" class=\"fas fa-1x fa-plus-circle\"></i>&nbsp; Add New\n        ")));
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(86, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(87);
                columns.AddAttribute(88, "Width", "300px");
                columns.AddAttribute(89, "Field", "Name");
                columns.AddAttribute(90, "Title", _loc["NAME"].Value);
                // Each row's name is rendered as a link-style button. The lambda captures that
                // row's item, so a click opens exactly that trigger in the card above.
                columns.AddAttribute(91, "Template", (RenderFragment<object>)(triggerContext => cell =>
                {
                    var item = triggerContext as TriggerModel;
                    cell.OpenElement(92, "button");
                    cell.AddAttribute(93, "style", "white-space: nowrap;");
                    cell.AddAttribute(94, "class", "btn-link");
                    cell.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => HandleTriggerNameClick(item))));
                    cell.AddContent(96, item.Name);
                    cell.CloseElement();
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(97, "\n\n        ");
                columns.OpenComponent<GridCommandColumn>(98);
                columns.AddAttribute(99, "Title", _loc["DELETE"].Value);
                columns.AddAttribute(100, "ChildContent", (RenderFragment<object>)(context => command =>
                {
                    command.OpenComponent<GridCommandButton>(101);
                    command.AddAttribute(102, "Command", "Delete");
                    command.AddAttribute(103, "Icon", (object)FontIcon.Trash);
                    command.AddAttribute(104, "ChildContent", (RenderFragment)(text => text.AddContent(105, "Delete")));
                    command.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(106, value => _triggerGridRef = (TelerikGrid<TriggerModel>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(107, "\n\n\n\n<br>\n");

            // Workflow filter form card
            builder.OpenElement(108, "div");
            builder.OpenComponent<TelerikCard>(109);
            builder.AddAttribute(110, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(111);
                card.AddAttribute(112, "ChildContent", (RenderFragment)(header =>
                {
                    if (_workflowFilterEntity == null)
                    {
                        header.OpenElement(113, "span");
                        header.AddAttribute(114, "class", "h5");
                        header.AddContent(115, _loc["CREATE_A_NEW_FILTER"].Value);
                        header.CloseElement();
                    }
                    else
                    {
                        header.OpenElement(116, "span");
                        header.AddAttribute(117, "class", "h5");
                        header.AddContent(118, _loc["VIEW_FILTER"].Value);
                        header.CloseElement();
                    }
                }));
                card.CloseComponent();
                card.AddMarkupContent(119, "\n        ");
                card.OpenComponent<CardBody>(120);
                card.AddAttribute(121, "ChildContent", (RenderFragment)(body =>
                {
                    // Unlike the trigger editor, this FilterDetails is always rendered and gets no
                    // attribute list. The filter handlers can therefore rely on
                    // FilterDetailsWorkflowFilterRef without first forcing a render.
                    body.OpenComponent<FilterDetails>(122);
                    body.AddAttribute(123, "TriggerOrFilter", "FILTER");
                    body.AddAttribute(124, "WorkflowEntityDescriptorIdDefault", workflowEntityDescriptorId);
                    body.AddComponentReferenceCapture(125, value => FilterDetailsWorkflowFilterRef = (FilterDetails)value);
                    body.CloseComponent();

                    // A new filter (Id 0) gets Save. After a row is opened, _workflowFilterEntity
                    // holds that row, so Add New appears and resets the card.
                    if (_workflowFilterEntity.Id == 0)
                    {
                        body.OpenComponent<TelerikButton>(126);
                        body.AddAttribute(127, "ThemeColor", "primary");
                        body.AddAttribute(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(HandleAddNewWorkflowFilter)));
                        body.AddAttribute(129, "ButtonType", ButtonType.Submit);
                        body.AddAttribute(130, "ChildContent", (RenderFragment)(label => label.AddContent(131, _loc["SAVE"].Value)));
                        body.CloseComponent();
                    }
                    else
                    {
                        body.OpenComponent<TelerikButton>(132);
                        body.AddAttribute(133, "ThemeColor", "primary");
                        body.AddAttribute(134, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(HandleResetWorkflowFilter)));
                        body.AddAttribute(135, "ChildContent", (RenderFragment)(label => label.AddContent(136, _loc["ADD_NEW"].Value)));
                        body.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(137, "\n<br>\n");

            // Existing workflow filters grid
            builder.OpenComponent<TelerikGrid<WorkflowFilterModel>>(138);
            builder.AddAttribute(139, "Data", _workflowFilters);
            builder.AddAttribute(140, "Pageable", true);
            builder.AddAttribute(141, "Sortable", true);
            builder.AddAttribute(142, "Groupable", false);
            builder.AddAttribute(143, "Resizable", true);
            builder.AddAttribute(144, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(145, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(146, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Func<GridCommandEventArgs, Task>(HandleWorkflowFilterDelete)));
            builder.AddAttribute(147, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                toolbar.OpenElement(148, "div");
                toolbar.AddContent(149, _loc["EXISTING_FILTERS"].Value);
                toolbar.CloseElement();
                toolbar.AddMarkupContent(150, "\n        <span class=\"k-toolbar-spacer\"></span>\n        ");
                toolbar.OpenComponent<GridSearchBox>(151);
                toolbar.AddAttribute(152, "DebounceDelay", 200);
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(153, "\n        ");
                toolbar.OpenComponent<GridCommandButton>(154);
                toolbar.AddAttribute(155, "Title", _loc["REFRESH"].Value);
                // Refresh reloads only the filter list. The trigger grid and the workflow model
                // are left as they are.
                toolbar.AddAttribute(156, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Func<Task>(RefreshWorkflowFilterList)));
                toolbar.AddAttribute(157, "ChildContent", (RenderFragment)(icon =>
                    icon.AddMarkupContent(158, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp;\n        ")));
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(159, "\n        ");
                toolbar.OpenComponent<GridCommandButton>(160);
                toolbar.AddAttribute(161, "Title", _loc["ADD_NEW"].Value);
                toolbar.AddAttribute(162, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Action(HandleResetWorkflowFilter)));
                toolbar.AddAttribute(163, "ChildContent", (RenderFragment)(icon =>
                    icon.AddMarkupContent(164, "<i style=\"cursor: pointer; color: blue;\" class=\"fas fa-1x fa-plus-circle\"></i>&nbsp; Add New\n        ")));
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(165, "\n        ");
                toolbar.OpenElement(166, "div");
                // Explains in the toolbar that filters apply after a trigger fires and that an
                // object must pass all of them.
                toolbar.AddContent(167, _loc["ONCE_A_TRIGGER_IS_TRIGGERED_THE_WORKFLOW_WILL_ONLY_BE_ACTIVATED_IF_THE_OBJECT_PASSES_ALL_FILTERS"].Value);
                toolbar.CloseElement();
            }));
            builder.AddAttribute(168, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(169);
                columns.AddAttribute(170, "Width", "300px");
                columns.AddAttribute(171, "Field", "Name");
                columns.AddAttribute(172, "Title", _loc["NAME"].Value);
                columns.AddAttribute(173, "Template", (RenderFragment<object>)(workflowFilterContext => cell =>
                {
                    var item = workflowFilterContext as WorkflowFilterModel;
                    cell.OpenElement(174, "button");
                    cell.AddAttribute(175, "style", "white-space: nowrap;");
                    cell.AddAttribute(176, "class", "btn-link");
                    // Same per-row capture as the trigger grid: each button opens its own filter
                    // row through HandleWorkflowFilterNameClick.
                    cell.AddAttribute(177, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => HandleWorkflowFilterNameClick(item))));
                    cell.AddContent(178, item.Name);
                    cell.CloseElement();
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(179, "\n\n        ");
                columns.OpenComponent<GridCommandColumn>(180);
                columns.AddAttribute(181, "Title", _loc["DELETE"].Value);
                columns.AddAttribute(182, "ChildContent", (RenderFragment<object>)(context => command =>
                {
                    command.OpenComponent<GridCommandButton>(183);
                    command.AddAttribute(184, "Command", "Delete");
                    command.AddAttribute(185, "Icon", (object)FontIcon.Trash);
                    command.AddAttribute(186, "ChildContent", (RenderFragment)(text => text.AddContent(187, "Delete")));
                    command.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(188, value => _workflowFilterGridRef = (TelerikGrid<WorkflowFilterModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs once when the component is created. The descriptor file has to be loaded first
        /// because FetchData enumerates jsonData straight away.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Points the HttpClient at the app's own origin so the relative path below resolves
            // against the site serving this app.
            _httpClient.BaseAddress = new Uri(_navigationManager.BaseUri);

            // Get Trigger Attribute from model
            jsonData = await _httpClient.GetFromJsonAsync<JsonElement>("/WorkflowData.json?v=" + Guid.NewGuid());

            await FetchData();
        }

        /// <summary>
        /// Loads the triggers, the workflow and its filters in sequence, then derives the trigger
        /// type options. It needs jsonData to be loaded already and _workflowModel to be returned,
        /// because both are dereferenced below.
        /// </summary>
        public async Task FetchData()
        {
            _triggers = await _service.GetWorkflowTriggersAsync(workflowId);
            _workflowModel = await _service.GetAsync(workflowId);
            _workflowFilters = await _service.GetWorkflowFiltersAsync(workflowId);

            // Filter down the Trigger Attribute Model based on the Workflow Entity selected and then Create Multiple Choices
            JsonElement descriptor = jsonData.EnumerateArray().FirstOrDefault(t => t.GetProperty("id").GetInt32() == _workflowModel.WorkflowEntityDescriptorId);

            var _triggerTypesGeneric = new List<GenericTypeModel>();
            // A matched entry must carry triggerAttributeUpdate, or GetProperty throws. Its array
            // is deserialized into the attribute descriptors that the property-change editor
            // offers.
            _triggerAttributes = descriptor.ValueKind == JsonValueKind.Object
                ? JsonSerializer.Deserialize<List<WorkflowAttributeDescriptorModel>>(descriptor.GetProperty("triggerAttributeUpdate"))
                : new List<WorkflowAttributeDescriptorModel>();

            // The property-change option (Id 2) is offered only when there is at least one
            // attribute to watch. Because it is added first, it is listed before object creation.
            if (_triggerAttributes.Count != 0)
            {
                _triggerTypesGeneric.Add(new GenericTypeModel { Id = 2, Name = "When a property value is changed" });
            }

            // The variable starts as the descriptor itself. It becomes the triggerObjectCreation
            // value only when a descriptor matched, and otherwise stays Undefined.
            JsonElement hasObjectCreation = descriptor;
            if (hasObjectCreation.ValueKind == JsonValueKind.Object)
                hasObjectCreation = hasObjectCreation.GetProperty("triggerObjectCreation");
            // JsonElement.ToString gives "True" for a JSON true and an empty string for Undefined.
            // So the object-creation option (Id 1) is added only when a descriptor matched and its
            // flag is true (or the string "True").
            if (hasObjectCreation.ToString() == "True")
            {
                _triggerTypesGeneric.Add(new GenericTypeModel { Id = 1, Name = "When an object is created " });
            }

            _triggerTypes = _triggerTypesGeneric;

            StateHasChanged(); // Re-Render if Trigger List Grows
        }

        /// <summary>
        /// Saves the trigger in the form. A property-change trigger is first filled from
        /// FilterDetails; an object-creation trigger is sent as it is.
        /// </summary>
        private async Task HandleAddNewTrigger()
        {
            IsTriggerFormEnabled = true;

            if (_triggerEntity is TriggerAttributeUpdateModel attributeUpdateTrigger)
            {
                // HandleSubmitFilter collects the child's current inputs. IsComplete false stops
                // the save with an error, and nothing is sent.
                var genericFilterModel = FilterDetailsTriggerRef.HandleSubmitFilter();
                if (!genericFilterModel.IsComplete)
                {
                    notifier.ShowError(_loc["FILL_OUT_ALL_OF_THE_REQUIRED_FIELDS_AND_ADD_AT_LEAST_ONE_PROPERTY_VALUE"]);
                    return;
                }
                attributeUpdateTrigger.AttributeName = genericFilterModel.AttributeName;
                attributeUpdateTrigger.AttributeDataType = genericFilterModel.AttributeDataType;
                attributeUpdateTrigger.ConditionTypeId = genericFilterModel.ConditionTypeId;
                // Property values are stored as a JSON string. For example, values ["A","B"]
                // become the text ["A","B"], which HandleTriggerNameClick deserializes back into a
                // list.
                attributeUpdateTrigger.PropertyValuesString = JsonSerializer.Serialize(genericFilterModel.PropertyValues);
                // A copy of the foreign-key strings is stored, and an empty list replaces null, so
                // the model never carries a null here.
                attributeUpdateTrigger.PropertyValuesFkString = genericFilterModel.PropertyValuesFkString?.ToList() ?? new List<string>();
                attributeUpdateTrigger.AttributeNameDisplay = genericFilterModel.AttributeNameDisplay;

            }

            var response = await _service.AddTriggerAsync(workflowId, _triggerEntity);

            // Only 200 and 201 count as success. Any other status, including another 2xx such as
            // 204, goes to the error branch with the response body shown as detail.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["Trigger Added"]);
                // The grid is reloaded before the form is cleared, so the new trigger is listed
                // even though the form is emptied.
                await RefreshTriggerList();
                HandleResetTrigger(); // Clear the current entry
            }
            else
            {
                string? content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], content);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Deletes the row's trigger by Id. Unlike the add path, any 2xx status counts as success
        /// here.
        /// </summary>
        private async Task HandleTriggerDelete(GridCommandEventArgs args)
        {
            var item = (TriggerModel)args.Item;
            var response = await _service.DeleteTriggerAsync(item.Id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["Trigger Successfully Deleted"]);
                await RefreshTriggerList();
                // Only the trigger is nulled, which hides the form. _selectedType and
                // _genericTriggerFilter keep their values until the next reset.
                _triggerEntity = null; // Clear the current entry
            }
            else
            {
                string? content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["Failed to delete the Trigger"], content);
            }
        }

        private async Task HandleTriggerRefreshClick()
        {
            await RefreshTriggerList();
        }

        /// <summary>
        /// Reloads just the trigger rows for workflowId and re-renders the grid.
        /// </summary>
        private async Task RefreshTriggerList()
        {
            _triggers = await _service.GetWorkflowTriggersAsync(workflowId);
            StateHasChanged();
        }
        /// <summary>
        /// Opens a saved trigger in the form. Clicking the trigger already shown returns at once,
        /// without a reload.
        /// </summary>
        private async Task HandleTriggerNameClick(TriggerModel item)
        {
            IsTriggerFormEnabled = false;

            if (_triggerEntity != null && _triggerEntity.Id == item.Id)
                return;
            // Clears the form first, so the previous trigger's editor and filter values are
            // dropped before the new one loads.
            HandleResetTrigger();

            // Defaults to object creation. Only a TriggerAttributeUpdateModel row switches this to
            // 2 below.
            _selectedType = 1;
            if (item is TriggerAttributeUpdateModel)
            {
                // Get Trigger info by Id to handle give data to the Filter Details Component
                _triggerEntity = await _service.GetTriggersByIdAsync(item.Id);
                _selectedType = 2;
                // Setting type 2 with a non-null trigger makes the next render create the trigger
                // FilterDetails and capture its reference, which the wait loop below depends on.
                StateHasChanged(); // Render Filter Component 
                _genericTriggerFilter.AttributeName = ((TriggerAttributeUpdateModel)_triggerEntity).AttributeName;
                _genericTriggerFilter.AttributeDataType = ((TriggerAttributeUpdateModel)_triggerEntity).AttributeDataType;
                _genericTriggerFilter.ConditionTypeId = ((TriggerAttributeUpdateModel)_triggerEntity).ConditionTypeId;
                _genericTriggerFilter.PropertyValues = JsonSerializer.Deserialize<List<string>>(((TriggerAttributeUpdateModel)_triggerEntity).PropertyValuesString);
                _genericTriggerFilter.Id = _triggerEntity.Id;
                _genericTriggerFilter.WorkflowEntityDescriptorId = _workflowModel.WorkflowEntityDescriptorId;
                // Pass in the Trigger
                // Wait for the Filter Details Component in 1/4 second steps, giving up after 10 tries
                int counter = 0;
                // Polls every 250 ms and gives up after 10 tries, about 2.5 s. On timeout the
                // method returns without passing the values and without the final StateHasChanged.
                while (!FilterDetailsTriggerRef.IsFilterDetailsInitialized())
                {
                    await Task.Delay(250);
                    counter++;
                    if (counter == 10)
                        return;
                }
                await FilterDetailsTriggerRef.PassExistingFilter(_genericTriggerFilter);

            }
            else
            {
                // For Object Creation Trigger return just _triggerEntity
                _triggerEntity = item;
            }
            StateHasChanged(); // Re-render CreateTriggerPanel for 'View Trigger'
        }

        /// <summary>
        /// Empties the trigger card. A null entity hides the form, type 0 unselects the radio
        /// group, and a blank filter model drops any loaded condition.
        /// </summary>
        private void HandleResetTrigger()
        {
            _triggerEntity = null;
            _selectedType = 0;
            _genericTriggerFilter = new GenericFilterModel();

            StateHasChanged();
        }


        /// <summary>
        /// Runs on the radio group's OnChange and reads _selectedType as updated by the
        /// ValueChanged binding. Each choice replaces _triggerEntity with a new empty model, so
        /// input already entered for the previous type is discarded. A value of 0 leaves the
        /// current entity in place.
        /// </summary>
        public void TriggerTypeSelected()
        {
            if (_selectedType == 0)
                return;
            else if (_selectedType == 2)
            {
                // Update Trigger Details
                _triggerEntity = new TriggerAttributeUpdateModel();
            }
            else if (_selectedType == 1)
            {
                // Object Creation
                _triggerEntity = new TriggerObjectCreationModel();
            }

            StateHasChanged();
        }

        /// <summary>
        /// Opens a filter row in the filter card. The guard compares against
        /// _genericWorkflowFilter.Id, so clicking the row that is already loaded does nothing.
        /// </summary>
        private async Task HandleWorkflowFilterNameClick(WorkflowFilterModel item)
        {
            if (_genericWorkflowFilter != null && _genericWorkflowFilter.Id == item.Id)
                return;

            // The grid row itself becomes the edited entity; no fresh copy is fetched, unlike the
            // trigger path. Its non-zero Id switches the button to Add New.
            _workflowFilterEntity = item;

            // _genericWorkflowFilter is updated in place, so its Id is already set before the wait
            // loop runs, even if the loop later gives up.
            _genericWorkflowFilter.Id = _workflowFilterEntity.Id;
            _genericWorkflowFilter.AttributeName = _workflowFilterEntity.AttributeName;
            _genericWorkflowFilter.AttributeDataType = _workflowFilterEntity.AttributeDataType;
            _genericWorkflowFilter.ConditionTypeId = _workflowFilterEntity.ConditionTypeId;
            // Reverses the serialization done on save: a stored ["A","B"] becomes a two-element
            // list for FilterDetails.
            _genericWorkflowFilter.PropertyValues = JsonSerializer.Deserialize<List<string>>(_workflowFilterEntity.PropertyValuesString);
            _genericWorkflowFilter.WorkflowEntityDescriptorId = (int)_workflowFilterEntity.WorkflowEntityDescriptorId;

            int counter = 0;
            // Same polling as the trigger path: 250 ms steps, at most 10, then a silent return.
            // Since this child is always rendered, it normally passes at once.
            while (!FilterDetailsWorkflowFilterRef.IsFilterDetailsInitialized())
            {
                await Task.Delay(250);
                counter++;
                if (counter == 10)
                    return;
            }

            await FilterDetailsWorkflowFilterRef.PassExistingFilter(_genericWorkflowFilter);

            StateHasChanged();
        }

        /// <summary>
        /// Saves a new workflow filter built from FilterDetails' inputs. Incomplete input shows an
        /// error and sends nothing.
        /// </summary>
        private async Task HandleAddNewWorkflowFilter()
        {
            var genericFilterModel = FilterDetailsWorkflowFilterRef.HandleSubmitFilter();

            if (!genericFilterModel.IsComplete)
            {
                notifier.ShowError(_loc["FILL_OUT_ALL_OF_THE_REQUIRED_FIELDS_AND_ADD_AT_LEAST_ONE_PROPERTY_VALUE"]);
                return;
            }

            // A new model is built for each save, so an opened filter's Id is not carried over and
            // the request always describes a new filter.
            _workflowFilterEntity = new();
            _workflowFilterEntity.AttributeName = genericFilterModel.AttributeName;
            _workflowFilterEntity.AttributeDataType = genericFilterModel.AttributeDataType;
            _workflowFilterEntity.ConditionTypeId = genericFilterModel.ConditionTypeId;
            _workflowFilterEntity.PropertyValuesString = JsonSerializer.Serialize(genericFilterModel.PropertyValues);
            // The foreign-key strings are assigned without copying or a null substitute, unlike
            // the trigger save path.
            _workflowFilterEntity.PropertyValuesFkString = genericFilterModel.PropertyValuesFkString;
            _workflowFilterEntity.AttributeNameDisplay = genericFilterModel.AttributeNameDisplay;
            _workflowFilterEntity.WorkflowEntityDescriptorId = genericFilterModel.WorkflowEntityDescriptorId;

            var response = await _service.AddWorkflowFilterAsync(workflowId, _workflowFilterEntity);

            // As with triggers, only 200 and 201 are treated as success; any other status reports
            // the response body as an error.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["Filter Added"]);
                await RefreshWorkflowFilterList();
                HandleResetWorkflowFilter(); // Clear the current entry
            }
            else
            {
                string? content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], content);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Deletes the row's filter by Id. Any 2xx status counts as success, and the card and
        /// FilterDetails are cleared afterwards.
        /// </summary>
        private async Task HandleWorkflowFilterDelete(GridCommandEventArgs args)
        {
            var item = (WorkflowFilterModel)args.Item;
            var response = await _service.DeleteWorkflowFilterAsync(item.Id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["Filter Successfully Deleted"]);
                await RefreshWorkflowFilterList();
                HandleResetWorkflowFilter(); // Clear the current entry
            }
            else
            {
                string? content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["Failed to delete the Filter"], content);
            }
        }

        /// <summary>
        /// Reloads only the filter rows for workflowId and re-renders that grid.
        /// </summary>
        private async Task RefreshWorkflowFilterList()
        {
            _workflowFilters = await _service.GetWorkflowFiltersAsync(workflowId);
            StateHasChanged();
        }
        /// <summary>
        /// Returns the filter card to create mode by replacing both models. It also tells
        /// FilterDetails to clear its inputs, which requires that child to have rendered at least
        /// once so its reference is set.
        /// </summary>
        public void HandleResetWorkflowFilter()
        {
            _workflowFilterEntity = new WorkflowFilterModel();
            _genericWorkflowFilter = new GenericFilterModel();
            FilterDetailsWorkflowFilterRef.HandleResetFilter();
            StateHasChanged();
        }
    }
}
#pragma warning restore 1591
