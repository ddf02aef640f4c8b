/*
 * Renders an edit form for one interaction result and saves it through the interaction results
 * service. On initialization it builds a sorted list of interaction type options, then either
 * starts a blank model (id 0) or loads the existing record, and the Telerik form binds to that
 * model. A valid submit runs SaveItem, which adds or updates depending on id, reports the outcome
 * through the cascaded notifier and navigates up one level on success. Cancel and the read-only
 * Close button both leave the page without saving.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Extensions;

namespace WelreVio.Sis.Communication.Components.InteractionResults;
public class InteractionResultDetails : ComponentBase
{
    /// <summary>
    /// Record to edit: 0 means a new item, which also decides between add and update in SaveItem.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    /// <summary>
    /// Cascaded from an ancestor and used only in SaveItem to show the success or error message.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    [Inject]
    private IInteractionResultsService _service { get; set; } = null!;

    /// <summary>
    /// Bound as the form model; replaced wholesale in OnInitializedAsync and again whenever the
    /// active switch raises ItemChanged.
    /// </summary>
    private InteractionResultEditModel _entity { get; set; } = new();
    private List<SelectOptionModel> _interactionTypesData { get; set; } = new();

    /// <summary>
    /// Cascaded flag that disables the fieldset and combo box, is passed to the form buttons, and
    /// adds a separate Close button below the form.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    /// <summary>
    /// Sequence numbers are hard-coded constants so the renderer can match elements between
    /// renders; each must stay unique and keep its place when markup is added.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenElement(2, "fieldset");
        // A false boolean attribute is left out of the markup, so the fieldset is only disabled in
        // read-only mode.
        builder.AddAttribute(3, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(4);
        builder.AddComponentParameter(5, "Model", _entity);
        builder.AddComponentParameter(6, "ColumnSpacing", "20px");
        // SaveItem runs only after the DataAnnotationsValidator below has accepted the model.
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(8, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(9);
            validation.CloseComponent();
            validation.AddMarkupContent(10, "\n                ");
            validation.OpenComponent<TelerikValidationSummary>(11);
            validation.CloseComponent();
        }));
        builder.AddAttribute(12, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(13);
            items.AddComponentParameter(14, "LabelText", (string)_loc["INTERACTION_RESULT"]);
            items.AddComponentParameter(15, "Columns", 3);
            items.AddComponentParameter(16, "ColumnSpacing", "20px");
            items.AddAttribute(17, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(18);
                // Field is matched by name against InteractionResultEditModel properties, so these
                // strings must follow any property rename.
                group.AddComponentParameter(19, "Field", "Name");
                group.AddComponentParameter(20, "LabelText", $"{_loc["NAME"]}*");
                group.CloseComponent();
                group.AddMarkupContent(21, "\n                    ");

                group.OpenComponent<FormItem>(22);
                group.AddComponentParameter(23, "Field", "Code");
                group.AddComponentParameter(24, "LabelText", $"{_loc["CODE"]}*");
                group.CloseComponent();
                group.AddMarkupContent(25, "\n                    ");

                group.OpenComponent<FormItem>(26);
                group.AddComponentParameter(27, "Field", "InteractionTypeId");
                // A custom template replaces the default editor, so the label is written by hand
                // and its for value must match the combo box Id.
                group.AddAttribute(28, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(29, "label");
                    template.AddAttribute(30, "for", "interactionTypeId");
                    template.AddAttribute(31, "class", "k-label k-form-label");
                    template.AddContent(32, $"{_loc["INTERACTION_TYPE"]}*");
                    template.CloseElement();
                    template.AddMarkupContent(33, "\n                            ");

                    template.OpenComponent<TelerikComboBox<SelectOptionModel, int>>(34);
                    template.AddComponentParameter(35, "Data", _interactionTypesData);
                    template.AddComponentParameter(36, "Id", "interactionTypeId");
                    // Value, ValueChanged and ValueExpression together form a manual two-way
                    // binding; ValueExpression tells the form's validation which model property
                    // this input belongs to.
                    template.AddComponentParameter(37, "Value", _entity.InteractionTypeId);
                    template.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<int>(this, v => HandleInteractionTypeChange(v)));
                    template.AddComponentParameter(39, "ValueExpression", (Expression<Func<int>>)(() => _entity.InteractionTypeId));
                    template.AddComponentParameter(40, "TextField", "Name");
                    template.AddComponentParameter(41, "ValueField", "Id");
                    template.AddComponentParameter(42, "Width", "100%");
                    // Disabled explicitly in read-only mode, alongside the disabled fieldset.
                    template.AddComponentParameter(43, "Enabled", !isReadonly);
                    template.CloseComponent();
                }));
                group.CloseComponent();
                group.AddMarkupContent(44, "\n                    ");

                group.OpenComponent<FormItem>(45);
                group.AddComponentParameter(46, "Field", "IsActive");
                group.AddComponentParameter(47, "LabelText", (string)_loc["ENABLED"]);
                group.AddAttribute(48, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(49, "label");
                    template.AddContent(50, (string)_loc["IS_THIS_ITEM_ACTIVE"]);
                    template.CloseElement();
                    template.AddMarkupContent(51, "\n                            ");

                    template.OpenComponent<ActiveItemSwitch<InteractionResultEditModel>>(52);
                    template.AddComponentParameter(53, "Item", _entity);
                    // The switch hands back an item and _entity is reassigned to it, so the form
                    // model follows that instance on the next render.
                    template.AddComponentParameter(54, "ItemChanged", EventCallback.Factory.Create<InteractionResultEditModel>(this, value => { _entity = value; }));
                    template.CloseComponent();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.AddAttribute(55, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(56);
            buttons.AddComponentParameter(57, "isReadonly", isReadonly);
            buttons.AddComponentParameter(58, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        // Only in read-only mode is this extra Close button shown; it navigates away exactly like
        // Cancel.
        if (isReadonly)
        {
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(61);
            builder.AddComponentParameter(62, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(63, "Icon", FontIcon.Cancel);
            builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(66, (string)_loc["CLOSE"]);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
		// Option ids 1 to 5 are fixed, while the display names come from localized resources.
		_interactionTypesData = new List<SelectOptionModel>
        {
            new SelectOptionModel { Name = _loc["MEETING"], Id = 1 },
            new SelectOptionModel { Name = _loc["PHONECALL"], Id = 2 },
            new SelectOptionModel { Name = _loc["EMAIL"], Id = 3 },
            new SelectOptionModel { Name = _loc["TEXTMESSAGE"], Id = 4 },
            new SelectOptionModel { Name = _loc["WEBMESSAGE"], Id = 5 }

        };
        // Sorting by the localized name means the dropdown order can differ between cultures,
        // while each option keeps its fixed id.
        _interactionTypesData = _interactionTypesData.OrderBy(x => x.Name).ToList();

		// A zero id gets a blank model; any other id is fetched from the service before the first
		// render with data.
		if (id == 0)
        {
            _entity = new InteractionResultEditModel();
        }
        else
        {
            _entity = await _service.GetAsync(id);
        }
        base.OnInitialized();
    }

    private void HandleInteractionTypeChange(int id)
    {
        _entity.InteractionTypeId = id;
    }

    private async Task SaveItem()
    {
        HttpResponseMessage result;
        // A positive id updates the loaded record; otherwise the model is added as new.
        if (id > 0)
        {
            result = await _service.UpdateAsync(_entity);
        }
        else
        {
            result = await _service.AddAsync(_entity);
        }

        // Only 200 OK and 201 Created count as success; any other status, for example 204 No
        // Content, takes the error branch.
        if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["INTERACTION_RESULT_SAVED"]);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            // The response body text is shown as the error detail and the user stays on the form
            // with their edits intact.
            string resultMessage = await result.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", resultMessage);
        }
    }

    /// <summary>
    /// Leaves without saving, so unsaved edits held in _entity are discarded.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }
}
