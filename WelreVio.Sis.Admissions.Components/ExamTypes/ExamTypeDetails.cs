/*
 * Creates or edits an exam type in a two-column Telerik form bound to _entity. OnInitializedAsync
 * fills the fixed area options, then starts a new model when id is 0 or loads the existing one
 * from the service. A valid submit runs SaveItem. SaveItem sets DateObsolete from IsActive, calls
 * update or add depending on Id, then leaves the page with a success notice or shows the response
 * body as an error. A cascaded isReadonly disables the inputs and adds a Close button.
 */
#nullable disable warnings

using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using System.Linq.Expressions;
using System.Net.Http.Json;

using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components.Web;
using Telerik.FontIcons;
using Microsoft.AspNetCore.Components.Routing;

namespace WelreVio.Sis.Admissions.Components.ExamTypes;

public class ExamTypeDetails : ComponentBase
{
    /// <summary>
    /// Zero means a new exam type. Any other value is loaded through the service.
    /// </summary>
    [Parameter] public int id { get; set; }

    /// <summary>
    /// Defaults to false when no ancestor cascades a value. It drives the fieldset, the switch, the
    /// form buttons and the extra Close button.
    /// </summary>
    [CascadingParameter] bool isReadonly { get; set; } = false;
    /// <summary>
    /// SaveItem calls this after every save response, so an ancestor must cascade it.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [Inject] IJSRuntime _jsRuntime { get; set; }
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Inject] IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] IExamTypesService _service { get; set; } = null!;
    [Inject] NavigationManager _navigationManager { get; set; } = null!;
    /// <summary>
    /// Starts as an empty model so renders before loading finishes have something to bind.
    /// OnInitializedAsync then replaces it.
    /// </summary>
    private ExamTypeEditModel _entity { get; set; } = new();
    private TelerikForm _form { get; set; } = new TelerikForm();
    /// <summary>
    /// Holds the two fixed choices set in OnInitializedAsync. The chosen option's Id is what ends
    /// up in ExamAreaId.
    /// </summary>
    List<SelectOptionModel> examAreas { get; set; } = new List<SelectOptionModel>();

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "p-4");
        __builder.OpenElement(2, "fieldset");
        // Blazor writes the disabled attribute only when the value is true, which disables the
        // native inputs inside the fieldset.
        __builder.AddAttribute(3, "disabled", isReadonly);
        __builder.OpenComponent<TelerikForm>(4);
        __builder.AddComponentParameter(5, "Model", (object)_entity);
        __builder.AddComponentParameter(6, "Columns", (object)2);
        __builder.AddComponentParameter(7, "ColumnSpacing", (object)"20px");
        // This fires only after DataAnnotationsValidator accepts the model, so SaveItem never sees
        // a model that failed validation.
        __builder.AddComponentParameter(8, "OnValidSubmit", (object)EventCallback.Factory.Create<EditContext>(this, SaveItem));
        __builder.AddAttribute(9, "FormValidation", (RenderFragment)(validationBuilder =>
        {
            validationBuilder.OpenComponent<DataAnnotationsValidator>(10);
            validationBuilder.CloseComponent();
            validationBuilder.AddMarkupContent(11, "\n                ");
            validationBuilder.OpenComponent<TelerikValidationSummary>(12);
            validationBuilder.CloseComponent();
        }));
        __builder.AddAttribute(13, "FormItems", (RenderFragment)(itemsBuilder =>
        {
            itemsBuilder.OpenComponent<FormGroup>(14);
            itemsBuilder.AddComponentParameter(15, "LabelText", (object)$"{_loc["EXAM_TYPE_CONFIGURATION"]}");
            itemsBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                groupBuilder.OpenComponent<FormItem>(17);
                // Field names are plain strings and must match the property names on
                // ExamTypeEditModel.
                groupBuilder.AddComponentParameter(18, "Field", (object)"Name");
                groupBuilder.AddComponentParameter(19, "LabelText", (object)(string)_loc["NAME"]);
                groupBuilder.CloseComponent();
                groupBuilder.AddMarkupContent(20, "\n                    ");
                groupBuilder.OpenComponent<FormItem>(21);
                groupBuilder.AddComponentParameter(22, "Field", (object)"Code");
                groupBuilder.AddComponentParameter(23, "LabelText", (object)(string)_loc["CODE"]);
                groupBuilder.CloseComponent();
                groupBuilder.AddMarkupContent(24, "\n                    ");
                groupBuilder.OpenComponent<FormItem>(25);
                groupBuilder.AddComponentParameter(26, "Field", (object)"IsActive");
                groupBuilder.AddComponentParameter(27, "LabelText", (object)(string)_loc["ENABLED"]);
                // The template replaces the default editor with a switch. Its Enabled flag is set
                // from isReadonly separately from the fieldset.
                groupBuilder.AddAttribute(28, "Template", (RenderFragment)(templateBuilder =>
                {
                    templateBuilder.OpenElement(29, "label");
                    templateBuilder.AddContent(30, (string)_loc["IS_THIS_ITEM_ACTIVE"]);
                    templateBuilder.CloseElement();
                    templateBuilder.AddMarkupContent(31, "\n                            ");
                    templateBuilder.OpenComponent<TelerikSwitch<bool>>(32);
                    templateBuilder.AddComponentParameter(33, "Enabled", (object)!isReadonly);
                    templateBuilder.AddComponentParameter(34, "Value", (object)_entity.IsActive);
                    templateBuilder.AddComponentParameter(35, "ValueChanged", (object)EventCallback.Factory.Create<bool>(this, (bool value) => _entity.IsActive = value));
                    // The value expression tells validation which property this editor belongs to.
                    templateBuilder.AddComponentParameter(36, "ValueExpression", (object)(Expression<Func<bool>>)(() => _entity.IsActive));
                    templateBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();
                groupBuilder.AddMarkupContent(37, "\n                    ");
                groupBuilder.OpenComponent<FormItem>(38);
                groupBuilder.AddComponentParameter(39, "Field", (object)"ExamAreaId");
                groupBuilder.AddComponentParameter(40, "LabelText", (object)(string)_loc["AREA"]);
                groupBuilder.AddAttribute(41, "Template", (RenderFragment)(templateBuilder =>
                {
                    templateBuilder.OpenElement(42, "label");
                    // This matches the combo box Id below so the label points at it.
                    templateBuilder.AddAttribute(43, "for", "statustype");
                    templateBuilder.AddAttribute(44, "class", "k-label k-form-label");
                    templateBuilder.AddContent(45, (string)_loc["AREA"]);
                    templateBuilder.CloseElement();
                    templateBuilder.AddMarkupContent(46, "\n                            ");
                    // The value type is int?, so ExamAreaId stays null until an area is picked.
                    templateBuilder.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(47);
                    templateBuilder.AddComponentParameter(48, "Data", (object)examAreas);
                    templateBuilder.AddComponentParameter(49, "Id", (object)"statustype");
                    // TextField and ValueField name SelectOptionModel properties: Name is shown
                    // and Id is stored.
                    templateBuilder.AddComponentParameter(50, "TextField", (object)"Name");
                    templateBuilder.AddComponentParameter(51, "ValueField", (object)"Id");
                    templateBuilder.AddComponentParameter(52, "Width", (object)"100%");
                    templateBuilder.AddComponentParameter(53, "Value", (object)_entity.ExamAreaId);
                    templateBuilder.AddComponentParameter(54, "ValueChanged", (object)EventCallback.Factory.Create<int?>(this, (int? value) => _entity.ExamAreaId = value));
                    templateBuilder.AddComponentParameter(55, "ValueExpression", (object)(Expression<Func<int?>>)(() => _entity.ExamAreaId));
                    templateBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();
            }));
            itemsBuilder.CloseComponent();
        }));
        __builder.AddAttribute(56, "FormButtons", (RenderFragment)(buttonsBuilder =>
        {
            buttonsBuilder.OpenComponent<FormButtonsComponent>(57);
            buttonsBuilder.AddComponentParameter(58, "isReadonly", (object)isReadonly);
            // Cancel uses the same handler as the Close button and discards unsaved edits by
            // leaving the page.
            buttonsBuilder.AddComponentParameter(59, "OnCancelEvent", (object)EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttonsBuilder.CloseComponent();
        }));
        __builder.AddComponentReferenceCapture(60, value => _form = (TelerikForm)value);
        __builder.CloseComponent();
        __builder.CloseElement();
        // In read-only mode nothing can be submitted, so a separate Close button outside the form
        // offers the way back.
        if (isReadonly)
        {
            __builder.OpenElement(61, "div");
            __builder.AddAttribute(62, "class", "pt-2");
            __builder.OpenComponent<TelerikButton>(63);
            __builder.AddComponentParameter(64, "ButtonType", (object)ButtonType.Button);
            __builder.AddComponentParameter(65, "Icon", (object)(FontIcon)132);
            __builder.AddComponentParameter(66, "OnClick", (object)EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            __builder.AddAttribute(67, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(68, (string)_loc["CLOSE"]);
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }

    /// <summary>
    /// Both Cancel and Close go up one level through NavigateUpOneLevel and do not save.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Area names are localized once here. For example, id = 0 gives a fresh model and id = 5
    /// awaits _service.GetAsync(5).
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        examAreas = new List<SelectOptionModel>()
        { 
            new SelectOptionModel() { Name = _loc["ADMISSIONS"], Id = 1 },
            new SelectOptionModel() { Name = _loc["CAREER_SERVICES"], Id = 2 }
        };
        if (id == 0)
        {
            _entity = new ExamTypeEditModel();
        }
        else
        {
            // Until this await finishes, the form renders the empty model it started with.
            _entity = await _service.GetAsync(id);
        }
    }

    private async Task SaveItem()
    {
        HttpResponseMessage responseMessage;
        // An active item never keeps an obsolete date, so reactivating clears any earlier one.
        if (_entity.IsActive)
        {
            _entity.DateObsolete = null;
        }
        else
        {
            // Deactivating stamps the current time only if no date exists. An item already
            // obsolete keeps its original date across later saves.
            _entity.DateObsolete = _entity.DateObsolete ?? DateTimeOffset.Now;
        }
        // A positive Id means the record already exists and is updated. Otherwise it is added.
        if (_entity.Id > 0)
        {
            responseMessage = await _service.UpdateAsync(_entity);
        }
        else
        {
            responseMessage = await _service.AddAsync(_entity);
        }

        // Only 200 and 201 count as success. Any other status, including other 2xx codes, takes
        // the error branch.
        if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK || responseMessage.StatusCode == System.Net.HttpStatusCode.Created)
        {
            // Navigation happens before the notice is shown through the cascaded notifier.
            _navigationManager.NavigateUpOneLevel();
            notifier.ShowSuccess(_loc["EXAM_TYPE_SAVED"]);
        }
        else
        {
            // The raw response body becomes the error detail shown to the user.
            var errors = await responseMessage.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", errors);
        }

    }
}
