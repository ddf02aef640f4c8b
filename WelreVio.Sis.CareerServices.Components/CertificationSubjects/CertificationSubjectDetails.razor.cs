/*
 * Shows and saves one certification subject through a single-column Telerik form with a name, a
 * code and an active switch, set inside a fieldset that is disabled when the cascaded isReadonly
 * is true. OnParametersSetAsync rebuilds the bound model whenever parameters change. For id 0 it
 * makes a fresh active model; for any other id it uses the service's GetAsync result. On valid
 * submit, SaveItem turns the switch into DateObsolete, then calls UpdateAsync or AddAsync and
 * navigates up one level only on a 200 or 201 response. Cancel and Close both go through OnClear,
 * which navigates up without saving.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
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

namespace WelreVio.Sis.CareerServices.Components.CertificationSubjects;

public class CertificationSubjectDetails : ComponentBase
{
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Inject] System.Net.Http.IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] WelreVio.Sis.WebApp.Shared.Services.CareerServices.ICertificationSubjectsService _service { get; set; } = null!;
    [Inject] NavigationManager _navigationManager { get; set; } = null!;
        
    [Parameter] public int id { get; set; }
    [Parameter] public EventCallback OnFormClosing { get; set; }
    /// <summary>
    /// Cascaded from an ancestor, this one flag disables the fieldset and the switch, is passed to
    /// FormButtonsComponent, and adds the extra Close button.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// OnParametersSetAsync replaces this reference rather than mutating it, and each render passes
    /// the current reference to the form as its Model.
    /// </summary>
    CertificationSubjectEditModel _entity = new();
    TelerikForm _form = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        builder.OpenElement(3, "fieldset");
        // Blazor writes a bool attribute only when it is true, so the fieldset is disabled only in
        // read-only mode.
        builder.AddAttribute(4, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(5);
        builder.AddComponentParameter(6, "Model", _entity);
        builder.AddComponentParameter(7, "Columns", 1);
        builder.AddComponentParameter(8, "ColumnSpacing", "20px");
        // SaveItem runs only after the DataAnnotationsValidator below finds no errors.
        builder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(10, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(11);
            validation.CloseComponent();
            validation.AddMarkupContent(12, "\n            ");
            validation.OpenComponent<TelerikValidationSummary>(13);
            validation.CloseComponent();
        }));
        builder.AddAttribute(14, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(15);
            items.AddComponentParameter(16, "LabelText", _loc["CERTIFICATIONS"].Value);
            items.AddAttribute(17, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(18);
                group.AddComponentParameter(19, "Field", "Name");
                group.AddComponentParameter(20, "LabelText", _loc["NAME"].Value);
                group.CloseComponent();
                group.AddMarkupContent(21, "\n                    ");
                group.OpenComponent<FormItem>(22);
                group.AddComponentParameter(23, "Field", "Code");
                group.AddComponentParameter(24, "LabelText", _loc["CODE"].Value);
                group.CloseComponent();
                group.AddMarkupContent(25, "\n                    ");
                group.OpenComponent<FormItem>(26);
                group.AddComponentParameter(27, "Field", "IsActive");
                // A custom Template replaces the form's default editor for IsActive. The switch is
                // bound by hand, and ValueExpression lets the edit context match its changes to
                // the IsActive field.
                group.AddAttribute(28, "Template", (RenderFragment)(template =>
                {
                    template.OpenComponent<TelerikSwitch<bool>>(29);
                    template.AddComponentParameter(30, "Id", "IsActive");
                    // The switch is also disabled directly from isReadonly, in addition to the
                    // enclosing fieldset.
                    template.AddComponentParameter(31, "Enabled", !isReadonly);
                    template.AddComponentParameter(32, "Value", _entity.IsActive);
                    template.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _entity.IsActive = value));
                    template.AddComponentParameter(34, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                    template.CloseComponent();
                    template.AddMarkupContent(35, "\n                            ");
                    template.OpenElement(36, "label");
                    template.AddAttribute(37, "for", "IsActive");
                    template.AddContent(38, _loc["IS_THIS_CERTIFICATION_ENABLED"].Value);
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
        // After the form renders, this assignment replaces the TelerikForm that the field
        // initializer created with the live component instance.
        builder.AddComponentReferenceCapture(43, value => _form = (TelerikForm)value);
        builder.CloseComponent();

        builder.CloseElement();

        if (isReadonly)
        {
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(46);
            builder.AddComponentParameter(47, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(48, "Icon", FontIcon.Cancel);
            builder.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(51, _loc["CLOSE"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Id 0 means a new record. IsActive starts true, so a new subject saved unchanged gets a
        // null DateObsolete.
        if (id == 0)
        {
            _entity = new();
            _entity.IsActive = true;
        }
        else
        {
            // Every id other than 0, negatives included, is treated as an existing record and
            // loaded from the service.
            _entity = await _service.GetAsync(id);
        }
    }

    async Task SaveItem()
    {
        // The switch is the only input to DateObsolete. For example, switching a subject off and
        // saving stamps it with the current local time and offset. Saving it again while it is
        // still off stamps a newer time each time.
        if (_entity.IsActive)
        {
            _entity.DateObsolete = null;
        }
        else
        {
            _entity.DateObsolete = DateTimeOffset.Now;
        }
        
        HttpResponseMessage httpResponseMessage;
        
        // Any Id of 0 or below, including a new model from id 0, is sent as an add rather than an
        // update.
        if (_entity.Id > 0)
        {
            httpResponseMessage = await _service.UpdateAsync(_entity);
        }
        else
        {
            httpResponseMessage = await _service.AddAsync(_entity);
        }
        // Any other status leaves the form open with the user's edits intact, and nothing here
        // reports the failure.
        if (httpResponseMessage.StatusCode == HttpStatusCode.OK || httpResponseMessage.StatusCode == HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }
}
