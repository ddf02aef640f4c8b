/*
 * Renders and runs a form that creates or edits one interaction definition, building its markup by
 * hand in BuildRenderTree. OnInitializedAsync loads the sorted interaction type options and the
 * email definition list. When id is nonzero it also fetches the existing entity and HTML-decodes
 * its instructions into the editor's backing string. SaveItem encodes that string back onto the
 * entity, then calls update or add depending on id, reports the outcome and navigates up a level.
 * ToggleEmailTemplate swaps between the rich-text editor and a rendered preview by flipping two
 * CSS display strings that the render tree reads on the next render.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using Telerik.FontIcons;

namespace WelreVio.Sis.Communication.Components.InteractionDefinitions
{
    public class InteractionDefinitionDetails : ComponentBase
    {
        [Inject]
        private ICommunicationsConstantLists _lists { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IInteractionDefinitionsService _service { get; set; }

        [Inject]
        private IEmailDefinitionsService _emailDefinitionService { get; set; }

        /// <summary>
        /// Route parameter: 0 means a new definition and any positive value means an existing one,
        /// both for loading in OnInitializedAsync and for choosing update or add in SaveItem.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Cascaded from the parent; when true it disables the fieldset, the type combo and the
        /// editor, and it swaps the in-form preview button for the close and preview buttons below
        /// the form.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; } = false;

        /// <summary>
        /// Starts as an empty model so the first render, which can run before OnInitializedAsync
        /// finishes awaiting, still has a form model to bind.
        /// </summary>
        private InteractionDefinitionEditModel _entity { get; set; } = new InteractionDefinitionEditModel();

        private List<IEditorTool> Tools { get; set; }

        private TelerikEditor HtmlEditor { get; set; }

        private TelerikAnimationContainer PreviewWindow { get; set; }

        private List<SelectOptionModel> _interactionTypesData { get; set; } = new List<SelectOptionModel>();

        private List<EmailDefinitionListModel> _emailDefinitionsData { get; set; } = new List<EmailDefinitionListModel>();

        /// <summary>
        /// Left null at first, so the editor's style reads "display: " with no value and the editor
        /// is shown by default.
        /// </summary>
        private string _editorDisplayClass { get; set; }

        /// <summary>
        /// Only ever "edit" or "preview"; ToggleEmailTemplate flips it, and the button labels and
        /// display strings are derived from it.
        /// </summary>
        private string _templateMode { get; set; } = "edit";

        /// <summary>
        /// "none" hides the preview container until the first toggle into preview mode.
        /// </summary>
        private string _previewDisplayClass { get; set; } = "none";

        /// <summary>
        /// Holds the decoded HTML the editor works on; _entity.Instructions holds the encoded form,
        /// and SaveItem copies this value across.
        /// </summary>
        private string InstructionsTextValue { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals per call site so Blazor's diffing can match elements
        /// between renders; keep each one unique and unchanged when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "fieldset");
            builder.AddAttribute(3, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(4);
            builder.AddComponentParameter(5, "Model", _entity);
            builder.AddComponentParameter(6, "ColumnSpacing", "20px");
            // SaveItem runs only after the DataAnnotationsValidator in FormValidation reports the
            // model valid.
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(8, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(9);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(10);
                validation.CloseComponent();
            }));
            builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(12);
                items.AddComponentParameter(13, "LabelText", _loc["INTERACTION_DEFINITION"].Value);
                items.AddComponentParameter(14, "Columns", 3);
                items.AddComponentParameter(15, "ColumnSpacing", "20px");
                items.AddAttribute(16, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(17);
                    group.AddComponentParameter(18, "Field", "Name");
                    group.AddComponentParameter(19, "LabelText", $"{_loc["NAME"]}*");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(20);
                    group.AddComponentParameter(21, "Field", "Code");
                    group.AddComponentParameter(22, "LabelText", $"{_loc["CODE"]}*");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(23);
                    group.AddComponentParameter(24, "Field", "InteractionTypeId");
                    group.AddAttribute(25, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(26, "label");
                        item.AddAttribute(27, "for", "interactionTypeId");
                        item.AddAttribute(28, "class", "k-label k-form-label");
                        item.AddContent(29, $"{_loc["INTERACTION_TYPE"]}*");
                        item.CloseElement();
                        item.OpenComponent<TelerikComboBox<SelectOptionModel, int>>(30);
                        item.AddComponentParameter(31, "Data", _interactionTypesData);
                        item.AddComponentParameter(32, "Id", "interactionTypeId");
                        // Value, ValueChanged and ValueExpression together act as a two-way
                        // binding; the expression lets the form's validation locate the
                        // InteractionTypeId field.
                        item.AddComponentParameter(33, "Value", _entity.InteractionTypeId);
                        // Routed through HandleInteractionTypeChange instead of assigning directly
                        // so that the chosen email definition is cleared whenever the type
                        // changes.
                        item.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => HandleInteractionTypeChange(value)));
                        item.AddComponentParameter(35, "ValueExpression", (Expression<Func<int>>)(() => _entity.InteractionTypeId));
                        item.AddComponentParameter(36, "TextField", "Name");
                        item.AddComponentParameter(37, "ValueField", "Id");
                        item.AddComponentParameter(38, "Width", "100%");
                        item.AddComponentParameter(39, "Enabled", !isReadonly);
                        item.CloseComponent();
                    }));
                    group.CloseComponent();

                    // The email definition picker exists only while the type id equals 3. Because
                    // this check runs inside the render fragment, selecting another type removes
                    // the picker on the next render.
                    if (_entity.InteractionTypeId == 3)
                    {
                        group.OpenComponent<FormItem>(40);
                        group.AddComponentParameter(41, "Field", "EmailDefinitionId");
                        group.AddAttribute(42, "Template", (RenderFragment)(item =>
                        {
                            item.OpenElement(43, "label");
                            item.AddAttribute(44, "for", "emailDefinitionId");
                            item.AddAttribute(45, "class", "k-label k-form-label");
                            item.AddContent(46, _loc["EMAIL_DEFINITION"].Value);
                            item.CloseElement();
                            item.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int?>>(47);
                            item.AddComponentParameter(48, "Id", "emailDefinitionId");
                            item.AddComponentParameter(49, "Data", _emailDefinitionsData);
                            item.AddComponentParameter(50, "TextField", "Name");
                            item.AddComponentParameter(51, "ValueField", "Id");
                            item.AddComponentParameter(52, "Value", _entity.EmailDefinitionId);
                            // Assigns straight to the entity; null from a cleared combo leaves
                            // EmailDefinitionId empty.
                            item.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => { _entity.EmailDefinitionId = value; }));
                            item.AddComponentParameter(54, "ValueExpression", (Expression<Func<int?>>)(() => _entity.EmailDefinitionId));
                            item.CloseComponent();
                        }));
                        group.CloseComponent();
                    }
                }));
                items.CloseComponent();

                items.OpenComponent<FormGroup>(55);
                items.AddComponentParameter(56, "Columns", 1);
                items.AddComponentParameter(57, "ColumnSpacing", "20px");
                items.AddAttribute(58, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(59);
                    group.AddComponentParameter(60, "Field", "Instructions");
                    group.AddAttribute(61, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(62, "div");
                        // Reads the display string set by ToggleEmailTemplate: empty or null shows
                        // the editor, "none" hides it while the preview is visible.
                        item.AddAttribute(63, "style", "display: " + _editorDisplayClass);
                        item.OpenElement(64, "label");
                        item.AddAttribute(65, "class", "k-label k-form-label");
                        item.AddContent(66, _loc["INSTRUCTIONS"].Value);
                        item.CloseElement();
                        item.OpenComponent<TelerikEditor>(67);
                        item.AddComponentParameter(68, "Tools", Tools);
                        item.AddComponentParameter(69, "Enabled", !isReadonly);
                        item.AddComponentParameter(70, "Height", "580px");
                        // Bound to InstructionsTextValue rather than _entity.Instructions, so the
                        // entity only sees the edited text when SaveItem encodes it.
                        item.AddComponentParameter(71, "Value", InstructionsTextValue);
                        item.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { InstructionsTextValue = value; }));
                        item.AddComponentParameter(73, "ValueExpression", (Expression<Func<string>>)(() => InstructionsTextValue));
                        item.AddComponentReferenceCapture(74, value => HtmlEditor = (TelerikEditor)value);
                        item.CloseComponent();
                        item.CloseElement();

                        item.OpenElement(75, "div");
                        item.AddAttribute(76, "style", "display: " + _previewDisplayClass);
                        item.OpenComponent<TelerikAnimationContainer>(77);
                        item.AddComponentParameter(78, "AnimationType", AnimationType.PushDown);
                        item.AddComponentParameter(79, "ParentInlineStyle", "display: block; position: relative;");
                        item.AddAttribute(80, "ChildContent", (RenderFragment)(preview =>
                        {
                            // Casting to MarkupString makes the preview render the instructions as
                            // HTML, so formatting appears as it does in the editor rather than as
                            // literal tags.
                            preview.AddContent(81, (MarkupString)InstructionsTextValue);
                        }));
                        // Captures the container so ToggleEmailTemplate can call HideAsync and
                        // ShowAsync on it.
                        item.AddComponentReferenceCapture(82, value => PreviewWindow = (TelerikAnimationContainer)value);
                        item.CloseComponent();
                        item.CloseElement();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<FormItem>(83);
                items.AddComponentParameter(84, "Field", "IsActive");
                items.AddComponentParameter(85, "LabelText", _loc["ENABLED"].Value);
                items.AddAttribute(86, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(87, "label");
                    item.AddContent(88, _loc["IS_THIS_ITEM_ACTIVE"].Value);
                    item.CloseElement();
                    item.OpenComponent<ActiveItemSwitch<InteractionDefinitionEditModel>>(89);
                    item.AddComponentParameter(90, "Item", _entity);
                    // The switch hands back the model, and it replaces _entity so the IsActive
                    // change is kept for saving.
                    item.AddComponentParameter(91, "ItemChanged", EventCallback.Factory.Create<InteractionDefinitionEditModel>(this, (InteractionDefinitionEditModel value) => { _entity = value; }));
                    item.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(92, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(93);
                buttons.AddComponentParameter(94, "isReadonly", isReadonly);
                // Cancel leaves the page through OnClear without saving; unsaved edits are
                // discarded.
                buttons.AddComponentParameter(95, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
                // The preview toggle sits among the form buttons only in editable mode; read-only
                // mode gets its own toggle in the block below the form.
                if (!isReadonly)
                {
                    buttons.OpenComponent<TelerikButton>(96);
                    buttons.AddComponentParameter(97, "ButtonType", ButtonType.Button);
                    buttons.AddComponentParameter(98, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEmailTemplate));
                    buttons.AddAttribute(99, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(100, _templateMode == "edit" ? _loc["PREVIEW"].Value : _loc["RETURN_TO_EDIT"].Value);
                    }));
                    buttons.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // In read-only mode a separate row with a close button and a preview toggle is
            // rendered outside the disabled fieldset.
            if (isReadonly)
            {
                builder.OpenElement(101, "div");
                builder.AddAttribute(102, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(103);
                builder.AddComponentParameter(104, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(105, "Icon", FontIcon.ArrowLeft);
                builder.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(107, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(108, _loc["CLOSE"].Value);
                }));
                builder.CloseComponent();
                builder.OpenComponent<TelerikButton>(109);
                builder.AddComponentParameter(110, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEmailTemplate));
                builder.AddAttribute(112, "ChildContent", (RenderFragment)(content =>
                {
                    // Same toggle as the editable one, but the return label uses the "RETURN" key
                    // instead of "RETURN_TO_EDIT".
                    content.AddContent(113, _templateMode == "edit" ? _loc["PREVIEW"].Value : _loc["RETURN"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Editor tools are assigned before any await, so the editor has its tool set when the
            // component first renders.
            Tools = EditorToolSets.All;
            _interactionTypesData = _lists.GetInteractionDefinitionTypes();
            // Sorted by Name so the combo lists the type options alphabetically, whatever order
            // the lists service returns.
            _interactionTypesData = _interactionTypesData.OrderBy(x => x.Name).ToList();
            // Awaited before the entity is loaded, so the picker's data is in place when an
            // existing definition with an email definition id renders.
            _emailDefinitionsData = await _emailDefinitionService!.GetListAsync();
            if (id == 0)
            {
                _entity = new InteractionDefinitionEditModel();
            }
            else
            {
                _entity = await _service.GetAsync(id);
                // Stored instructions are HTML-encoded, so they are decoded for the editor; for
                // example "&lt;b&gt;Hi&lt;/b&gt;" becomes "<b>Hi</b>". SaveItem reverses this
                // step.
                InstructionsTextValue = HttpUtility.HtmlDecode(_entity.Instructions);
            }
            base.OnInitialized();
        }

        /// <summary>
        /// Clears EmailDefinitionId before setting the new type. With EmailDefinitionId = 5 and a
        /// switch from type 3 to 1, the entity ends with type 1 and no email definition.
        /// </summary>
        private void HandleInteractionTypeChange(int id)
        {
            _entity.EmailDefinitionId = default;
            _entity.InteractionTypeId = id;
        }

        private async Task SaveItem()
        {
            // Encodes the editor's HTML before sending; for example "<b>Hi</b>" is stored as
            // "&lt;b&gt;Hi&lt;/b&gt;".
            _entity.Instructions = HttpUtility.HtmlEncode(InstructionsTextValue);
            // The same id that chose between loading and a blank model in OnInitializedAsync
            // decides here between update (id > 0) and add.
            HttpResponseMessage response =
                id > 0
                    ? await _service.UpdateAsync(_entity)
                    : await _service.AddAsync(_entity);
            // Only status 200 or 201 counts as success; any other status, including 204, goes to
            // the error branch.
            if (response.StatusCode == System.Net.HttpStatusCode.OK ||
                response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["INTERACTION_DEFINITION_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The response body is shown as the error detail, so the notifier displays
                // whatever text the service returned.
                string errorMessage = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", errorMessage);
            }
        }

        /// <summary>
        /// Hides a visible preview first, then flips the mode and both display strings. From "edit"
        /// it becomes "preview" with the editor set to "none" and the preview to "". From "preview"
        /// it goes back to the reverse.
        /// </summary>
        private async Task ToggleEmailTemplate()
        {
            if (PreviewWindow != null)
            {
                await PreviewWindow.HideAsync();
            }
            _templateMode = _templateMode == "edit" ? "preview" : "edit";
            _editorDisplayClass = _templateMode == "edit" ? "" : "none";
            _previewDisplayClass = _templateMode == "preview" ? "" : "none";
            if (_templateMode == "preview")
            {
                // Renders once before ShowAsync so the preview container's div is already
                // displayed when the animation starts.
                StateHasChanged();
                await PreviewWindow.ShowAsync();
            }
            // Final render refreshes the button labels and, after a switch back to edit, shows the
            // editor again.
            StateHasChanged();
        }

        private void HandleEmailDefinitionChange(int value)
        {
            _entity.EmailDefinitionId = value;
        }

        /// <summary>
        /// Shared by the cancel and close buttons; it only navigates and never saves.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }
}
