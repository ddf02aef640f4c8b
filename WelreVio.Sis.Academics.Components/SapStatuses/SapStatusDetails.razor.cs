/*
 * Renders an add-or-edit form for a single SAP status and saves it through the status service. On
 * initialization it loads the status types first and localizes their names for the combo box. It
 * then starts a blank model when id is zero, or fetches the existing record otherwise. The switch
 * and combo box write straight into _entity, the same object SaveItem later sends. The cascading
 * isReadonly flag disables the whole form and adds a separate Close button below it.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.SapStatuses;

public class SapStatusDetails : ComponentBase
{
    [Inject]
    ISapStatusTypesService _sapStatusTypesService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;

    [Inject]
    private ISapStatusesService _sapStatusService { get; set; } = null!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    /// <summary>
    /// Route value: zero means a new status, and any other value is fetched from the service in
    /// OnInitializedAsync.
    /// </summary>
    [Parameter] public int id { get; set; }

    /// <summary>
    /// Supplied by an ancestor. When true it disables the fieldset and both Telerik inputs, is
    /// passed on to the form buttons, and adds the Close button.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Starts as an empty model so the first render, which can happen while OnInitializedAsync is
    /// still awaiting, has something to bind to. It is replaced once loading completes.
    /// </summary>
    private SapStatusModel _entity { get; set; } = new();

    /// <summary>
    /// Overwritten by the reference capture each time the form renders.
    /// </summary>
    private TelerikForm _form { get; set; } = new();

    /// <summary>
    /// Empty until the type list loads, so the combo box first renders with no options.
    /// </summary>
    private List<SelectOptionModel> _sapStatusTypes { get; set; } = [];

    [CascadingParameter] public NotificationComponent notifier { get; set; } = null!;

    /// <summary>
    /// Each sequence number is a fixed literal tied to its call site, and the renderer's diffing
    /// depends on that. Keep them unique and stable when editing rather than renumbering by
    /// position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        // A disabled fieldset disables the native form controls inside it. The switch and combo
        // box also receive Enabled = !isReadonly explicitly.
        builder.AddAttribute(1, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(2);
        builder.AddComponentParameter(3, "Model", _entity);
        builder.AddComponentParameter(4, "Columns", 1);
        builder.AddComponentParameter(5, "ColumnSpacing", "20px");
        // SaveItem runs only after the data annotations validator finds no errors on _entity.
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(8);
            validation.CloseComponent();
            validation.AddMarkupContent(9, "\n");
            validation.OpenComponent<TelerikValidationSummary>(10);
            validation.CloseComponent();
        }));
        builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
        {
            items.OpenComponent<FormGroup>(12);
            items.AddComponentParameter(13, "LabelText", (string)_loc["SAP_STATUS_CONFIGURATION"]);
            items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(15);
                group.AddComponentParameter(16, "Field", "Name");
                group.CloseComponent();
                group.AddMarkupContent(17, "\n");

                group.OpenComponent<FormItem>(18);
                group.AddComponentParameter(19, "Field", "Code");
                group.CloseComponent();
                group.AddMarkupContent(20, "\n");

                group.OpenComponent<FormItem>(21);
                group.AddComponentParameter(22, "Field", "IsActive");
                group.AddAttribute(23, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(24, "label");
                    template.AddAttribute(25, "for", "isactive");
                    template.AddContent(26, (string)_loc["IS_THIS_SAP_STATUS_ENABLED"]);
                    template.CloseElement();
                    template.AddMarkupContent(27, "\n");

                    template.OpenComponent<TelerikSwitch<bool>>(28);
                    template.AddComponentParameter(29, "Id", "isactive");
                    template.AddComponentParameter(30, "Enabled", !isReadonly);
                    template.AddComponentParameter(31, "Value", _entity.IsActive);
                    // ValueChanged writes the new value into _entity. ValueExpression points at
                    // the same property so the form's EditContext can tie validation messages to
                    // IsActive.
                    template.AddComponentParameter(32, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, value => { _entity.IsActive = value; }));
                    template.AddComponentParameter(33, "ValueExpression",
                        (Expression<Func<bool>>)(() => _entity.IsActive));
                    template.CloseComponent();

                    template.AddMarkupContent(34, "\n<br>\n");
                    template.OpenElement(35, "small");
                    template.AddContent(36, (string)_loc["ONLY_ENABLED_SAP_STATUSES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"]);
                    template.CloseElement();
                }));
                group.CloseComponent();
                group.AddMarkupContent(37, "\n");

                group.OpenComponent<FormItem>(38);
                group.AddComponentParameter(39, "Field", "SapStatusTypeId");
                group.AddComponentParameter(40, "LabelText", (string)_loc["SAP_STATUS_TYPE_NAME"]);
                group.AddAttribute(41, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(42, "label");
                    template.AddAttribute(43, "for", "statustype");
                    template.AddAttribute(44, "class", "k-label k-form-label");
                    template.AddContent(45, (string)_loc["SAP_STATUS_TYPE_NAME"]);
                    template.CloseElement();
                    template.AddMarkupContent(46, "\n");

                    template.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(47);
                    template.AddComponentParameter(48, "Data", _sapStatusTypes);
                    template.AddComponentParameter(49, "Id", "statustype");
                    template.AddComponentParameter(50, "TextField", "Name");
                    // The combo box shows SelectOptionModel.Name and stores SelectOptionModel.Id,
                    // both filled in OnInitializedAsync from each status type.
                    template.AddComponentParameter(51, "ValueField", "Id");
                    template.AddComponentParameter(52, "Width", "100%");
                    template.AddComponentParameter(53, "Enabled", !isReadonly);
                    // Two-way binding on the nullable type id, where null means no type is chosen.
                    template.AddComponentParameter(54, "Value", _entity.SapStatusTypeId);
                    template.AddComponentParameter(55, "ValueChanged",
                        EventCallback.Factory.Create<int?>(this, value => { _entity.SapStatusTypeId = value; }));
                    template.AddComponentParameter(56, "ValueExpression",
                        (Expression<Func<int?>>)(() => _entity.SapStatusTypeId));
                    template.CloseComponent();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.AddAttribute(57, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(58);
            buttons.AddComponentParameter(59, "isReadonly", isReadonly);
            buttons.AddComponentParameter(60, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(61, value => _form = (TelerikForm)value);
        builder.CloseComponent();

        builder.CloseElement();

        // The Close button is added after the fieldset has been closed, so it stays clickable
        // while the form is disabled.
        if (isReadonly)
        {
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(64);
            builder.AddComponentParameter(65, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(66, "Icon", FontIcon.Cancel);
            builder.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(69, (string)_loc["CLOSE"]);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Shared by the form's cancel button and the read-only Close button. It leaves the page
    /// without saving.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        // The call starts here, and the continuation reads Result only after Task.WhenAll has
        // completed, so Result does not block.
        var sapStatusTypes = _sapStatusTypesService.GetListAsync();
        await Task.WhenAll(sapStatusTypes).ContinueWith(_antecedent =>
        {
            // Names are upper-cased before lookup, so "SapMet" and "sapmet" both resolve to the
            // SAPMET resource. An unrecognized name becomes an empty string.
            _sapStatusTypes = sapStatusTypes.Result.Select(s => new SelectOptionModel()
            {
                Id = s.Id, Name = GetSapName(s.Name.ToUpper())
            }).ToList();
        });
        // Types are loaded before the entity, so the combo box data is already set when the
        // record's SapStatusTypeId is bound.
        if (id == 0)
        {
            _entity = new SapStatusModel();
        }
        else
        {
            _entity = await _sapStatusService.GetAsync(id);
        }
    }

    /// <summary>
    /// The match is exact and case-sensitive, which is why the caller upper-cases the name first.
    /// </summary>
    private string GetSapName(string name)
    {
        return name switch
        {
            "SAPMET" => _loc["SAPMET"],
            "SAPNOTMET" => _loc["SAPNOTMET"],
            "SAPPROBATION" => _loc["SAPPROBATION"],
            "SAPWARNING" => _loc["SAPWARNING"],
            _ => string.Empty
        };
    }

    private async Task SaveItem()
    {
        // DateObsolete follows the switch on every save. Disabling stamps the current time, and
        // re-enabling clears it to null. A save of an already disabled status keeps the original
        // timestamp.
        _entity.DateObsolete = !_entity.IsActive ? (_entity.DateObsolete ?? DateTimeOffset.Now) : null;
        HttpResponseMessage result;

        // An Id above zero is treated as an existing record. Zero or a negative Id goes to
        // AddAsync.
        if (_entity.Id > 0)
        {
            result = await _sapStatusService.UpdateAsync(_entity);
        }
        else
        {
            result = await _sapStatusService.AddAsync(_entity);
        }

        // Only 200 and 201 count as success. Any other status, including 204, takes the error
        // branch.
        if (result.StatusCode == System.Net.HttpStatusCode.OK
            || result.StatusCode == System.Net.HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
            notifier.ShowSuccess(_loc["SAP_STATUS_SAVED"]);
        }
        else
        {
            // The raw response body becomes the error text. The "Save Failed" title is a literal
            // and is not localized.
            string message = await result.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", message);
        }
    }

}
