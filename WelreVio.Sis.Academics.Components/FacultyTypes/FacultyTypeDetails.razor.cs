/*
 * Renders an edit form for one faculty type. The form loads the record through the faculty types
 * service when it gets a nonzero id, and starts from a blank model otherwise. The Telerik form is
 * bound to _entity, and a valid submit runs SaveItem. SaveItem sets or clears the obsolete date
 * from the active flag, then either updates or adds depending on the entity's id. On an OK or
 * Created response it navigates one level up and shows a success notice; any other status shows
 * the response body as an error. Cancel and the read-only close button both just navigate one
 * level up.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.FacultyTypes;

public class FacultyTypeDetails : ComponentBase
{
    /// <summary>
    /// Starts as an empty model so the first render, which happens before OnInitializedAsync
    /// finishes awaiting the service, still has a non-null form model.
    /// </summary>
    private FacultyTypeEditModel _entity = new FacultyTypeEditModel();
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IFacultyTypesService _facultyTypeService { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Parameter]
    public int id { get; set; }

    [CascadingParameter]  public NotificationComponent notifier { get; set; }

    /// <summary>
    /// Cascaded from an ancestor. When true, it disables the fieldset, turns off the switch through
    /// its own Enabled attribute and adds a close button below the form.
    /// </summary>
    [CascadingParameter]  private bool isReadonly { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");

        builder.OpenElement(3, "fieldset");
        builder.AddAttribute(4, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(5);
        builder.AddAttribute(6, "Model", (object)_entity);
        builder.AddAttribute(7, "Columns", 2);
        builder.AddAttribute(8, "ColumnSpacing", "20px");
        // OnValidSubmit fires only after the DataAnnotationsValidator below accepts the model, so
        // SaveItem runs only on input that passed its attribute rules.
        builder.AddAttribute(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(10, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(11);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(13);
            validation.CloseComponent();
        }));
        builder.AddAttribute(14, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(15);
            items.AddAttribute(16, "LabelText", (string)_loc["FACULTY_TYPES"]);
            items.AddAttribute(17, "Columns", 2);
            items.AddAttribute(18, "ColumnSpacing", "20px");
            items.AddAttribute(19, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(20);
                group.AddAttribute(21, "Field", "Name");
                group.AddAttribute(22, "LabelText", (string)_loc["NAME"]);
                group.AddAttribute(23, "ColSpan", 2);
                group.CloseComponent();

                group.OpenComponent<FormItem>(25);
                group.AddAttribute(26, "Field", "Code");
                group.AddAttribute(27, "LabelText", (string)_loc["CODE"]);
                group.AddAttribute(28, "ColSpan", 2);
                group.CloseComponent();

                group.OpenComponent<FormItem>(30);
                group.AddAttribute(31, "Field", "IsActive");
                // A custom template is used for IsActive so it renders as a switch. The
                // ValueExpression lets the form's EditContext identify the bound field.
                group.AddAttribute(32, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(33, "label");
                    template.AddAttribute(34, "for", "isactive");
                    template.AddContent(35, (string)_loc["IS_THIS_FACULTY_TYPE_ENABLED"]);
                    template.CloseElement();

                    template.OpenComponent<TelerikSwitch<bool>>(37);
                    template.AddAttribute(38, "Id", "isactive");
                    template.AddAttribute(39, "Enabled", !isReadonly);
                    template.AddAttribute(40, "Value", _entity.IsActive);
                    template.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _entity.IsActive = value; }));
                    template.AddAttribute(42, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                    template.CloseComponent();

                    template.AddMarkupContent(43, "<br>");
                    template.OpenElement(44, "small");
                    template.AddContent(45, (string)_loc["ONLY_ENABLED_FACULTY_TYPES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"]);
                    template.CloseElement();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.AddAttribute(46, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(47);
            buttons.AddAttribute(48, "isReadonly", isReadonly);
            buttons.AddAttribute(49, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        // Keeps the rendered TelerikForm instance in FacultyTypeForm.
        builder.AddComponentReferenceCapture(50, form => FacultyTypeForm = (TelerikForm)form);
        builder.CloseComponent();

        builder.CloseElement();

        // In read-only mode the fieldset is disabled, so this separate button gives a way to leave
        // the page through OnClear.
        if (isReadonly)
        {
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(53);
            builder.AddAttribute(54, "ButtonType", ButtonType.Button);
            builder.AddAttribute(55, "Icon", (object)FontIcon.Cancel);
            builder.AddAttribute(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(57, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(58, (string)_loc["CLOSE"]);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // An id of 0 means a new faculty type, so no fetch is made. For example, id 7 loads record
        // 7 from the service.
        if (id == 0)
            _entity = new FacultyTypeEditModel();
        else
            _entity = await _facultyTypeService.GetAsync(id);
    }

    private async Task SaveItem()
    {
        // Examples: IsActive true sets DateObsolete to null. IsActive false with an existing date
        // keeps that date. IsActive false with no date stamps the current local time.
        _entity.DateObsolete = _entity.IsActive ? null : (_entity.DateObsolete ?? DateTime.Now);
        HttpResponseMessage response;

        // An Id above 0 means the record already exists; a new model keeps its default Id, so it
        // goes to AddAsync.
        if (_entity.Id > 0) //update
            response = await _facultyTypeService.UpdateAsync(_entity);
        else //insert:
            response = await _facultyTypeService.AddAsync(_entity);

        // Only 200 and 201 count as success. A 204 or any other status falls to the error branch,
        // which shows whatever body the response carries.
        if (response.StatusCode == HttpStatusCode.OK ||
            response.StatusCode == HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
            notifier.ShowSuccess(_loc["FACULTY_TYPE_SAVED"]);
        }
        else
        {
            var err = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", err);
        }
    }

    private TelerikForm FacultyTypeForm { get; set; }

    /// <summary>
    /// Does not reset _entity; it only navigates one level up, so unsaved edits are not sent to the
    /// service.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();

    }
}
