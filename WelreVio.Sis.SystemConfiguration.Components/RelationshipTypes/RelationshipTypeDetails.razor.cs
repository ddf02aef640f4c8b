/*
 * Edits one relationship type in a Telerik form with name, code and an enabled switch.
 * OnParametersSetAsync loads the entity by id, or creates a blank one when id is 0. A valid submit
 * calls update when the entity's Id is positive and add otherwise. A 200 or 201 response navigates
 * up one level and shows success through the cascading notifier. Any other status shows the
 * response body as an error. A true cascading isReadonly disables the whole form through a
 * fieldset and adds a separate Close button.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using System.Linq.Expressions;
using System.Net;
using System.Net.Http;

using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes;

public class RelationshipTypeDetails : ComponentBase
{
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IRelationshipTypesService _service { get; set; }

    private RelationshipTypeModel _entity { get; set; } = new();

    /// <summary>
    /// Overwritten with the rendered form instance by the reference capture on each render.
    /// </summary>
    private TelerikForm _form { get; set; } = new();

    [Parameter]
    public int id { get; set; }

    [Parameter]
    public EventCallback<int> OnRemove { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; } = false;

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        // Blazor writes the disabled attribute only when the value is true, so in read-only mode
        // every native control inside the fieldset is disabled.
        builder.AddAttribute(1, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(2);
        builder.AddComponentParameter(3, "Model", _entity);
        builder.AddComponentParameter(4, "Columns", 1);
        builder.AddComponentParameter(5, "ColumnSpacing", "20px");
        // OnValidSubmit runs only after the DataAnnotations validator below passes, so SaveItem
        // never receives a model that fails its attributes.
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(8);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(10);
            validation.CloseComponent();
        }));
        builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(12);
            items.AddComponentParameter(13, "LabelText", (string)_loc["RELATIONSHIP_CONFIGURATION"]);
            items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(15);
                // Field names are matched to RelationshipTypeModel properties by string, so
                // renaming a property requires changing these strings too.
                group.AddComponentParameter(16, "Field", "Name");
                group.AddComponentParameter(17, "LabelText", (string)_loc["NAME"]);
                group.CloseComponent();

                group.OpenComponent<FormItem>(19);
                group.AddComponentParameter(20, "Field", "Code");
                group.AddComponentParameter(21, "LabelText", (string)_loc["CODE"]);
                group.CloseComponent();

                group.OpenComponent<FormItem>(23);
                group.AddComponentParameter(24, "Field", "IsActive");
                group.AddAttribute(25, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(26, "label");
                    template.AddAttribute(27, "for", "isactive");
                    template.AddContent(28, (string)_loc["IS_THIS_RELATIONSHIP_ENABLED"]);
                    template.CloseElement();

                    template.OpenComponent<TelerikSwitch<bool>>(30);
                    template.AddComponentParameter(31, "Id", "isactive");
                    // The custom template bypasses the form's default editor, so the switch is
                    // disabled explicitly as well as through the fieldset.
                    template.AddComponentParameter(32, "Enabled", !isReadonly);
                    template.AddComponentParameter(33, "Value", _entity.IsActive);
                    // Writes straight into the entity. Because the callback is bound to this
                    // component, the component re-renders after each toggle.
                    template.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _entity.IsActive = value; }));
                    template.AddComponentParameter(35, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                    template.CloseComponent();

                    template.AddMarkupContent(36, "<br>");
                    template.OpenElement(37, "small");
                    template.AddContent(38, (string)_loc["ONLY_ENABLED_RELATIONSHIPS_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"]);
                    template.CloseElement();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.AddAttribute(39, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(40);
            buttons.AddComponentParameter(41, "isReadonly", isReadonly);
            buttons.AddComponentParameter(42, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(43, value => _form = (TelerikForm)value);
        builder.CloseComponent();

        builder.CloseElement();

        // The Close button is rendered after the fieldset closes, so the fieldset's disabled state
        // does not reach it and it stays clickable in read-only mode.
        if (isReadonly)
        {
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(46);
            builder.AddComponentParameter(47, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(48, "Icon", FontIcon.X);
            builder.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(51, (string)_loc["CLOSE"]);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnParametersSetAsync()
    {
        // An id of 0 means a new item. The fresh model takes the add branch in SaveItem as long as
        // its Id is not positive.
        if (id == 0)
        {
            _entity = new();
        }
        else
        {
            // This runs on every parameter update, so a re-render of the parent reloads the entity
            // and replaces any unsaved edits.
            _entity = await _service.GetAsync(id);
        }
    }

    private async Task SaveItem()
    {
        HttpResponseMessage response;
        // For example, Id 7 calls UpdateAsync, while Id 0 calls AddAsync.
        if(_entity.Id > 0) {
            response = await _service.UpdateAsync(_entity);
        } else {
            response = await _service.AddAsync(_entity);
        }

        // Only 200 and 201 count as success. Any other status, including other 2xx codes, takes
        // the error branch.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
            notifier.ShowSuccess(_loc["RELATIONSHIP_SAVED"]);
        }
        else
        {
            // The response body is read as plain text and shown as the error detail under the
            // localized save-failed title.
            var errorMessage = await response.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", errorMessage);
        }
    }

    private async Task HandleRemoveClick()
    {
        // Passes the current entity's Id, which is 0 for an unsaved item, to the parent's OnRemove
        // handler.
        await OnRemove.InvokeAsync(_entity.Id);
    }
}
