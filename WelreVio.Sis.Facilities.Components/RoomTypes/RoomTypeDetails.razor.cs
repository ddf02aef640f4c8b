/*
 * Edits a single room type in a Telerik form built in code rather than markup. On init it fills
 * the usage options and either starts a blank `RoomTypeModel` (`id` 0) or loads one through
 * `IRoomTypesService`. `_entity` is the shared state: the form, the combo box and the switch all
 * read it and write back to it. On a valid submit, `SaveItem` adds or updates the record through
 * the service, then navigates up a level and notifies on success, or shows the response body on
 * failure. When `isReadonly` is true, the fieldset is disabled and a Close button is rendered
 * below it.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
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

namespace WelreVio.Sis.Facilities.Components.RoomTypes;

public class RoomTypeDetails : ComponentBase
{
    // Injections
    [Inject] 
    private IStringLocalizer<Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = null!;
    [Inject] 
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject] 
    private IRoomTypesService _RoomTypeService { get; set; } = null!;
    [Inject] 
    private NavigationManager _navigationManager { get; set; } = null!;

    // Parameters
    [Parameter]
    public int id { get; set; }

    // Cascading
    [CascadingParameter] 
    bool isReadonly { get; set; }
    [CascadingParameter] 
    public NotificationComponent notifier { get; set; } = null!;

    // Private Properties
    private RoomTypeModel _entity { get; set; } = new();
    /// <summary>
    /// Overwritten by the reference capture during render, so it holds the rendered form instance
    /// only after the first render.
    /// </summary>
    private TelerikForm _form { get; set; } = new();
    /// <summary>
    /// Filled in `OnInitializedAsync`; the combo box shows each item's `Name` and stores its `Code`
    /// in `_entity.RoomUsage`.
    /// </summary>
    private List<ReferenceItemModel> _usageData { get; set; } = [];

    // Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        // `isReadonly` is passed as a boolean attribute, so Blazor emits `disabled` only when it
        // is true, and a disabled fieldset disables the native controls inside it.
        builder.AddAttribute(1, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(2);
        builder.AddComponentParameter(3, "Model", _entity);
        builder.AddComponentParameter(4, "Columns", 1);
        builder.AddComponentParameter(5, "ColumnSpacing", "20px");
        // Runs `SaveItem` only after the `DataAnnotationsValidator` declared just below finds no
        // errors.
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(7, "FormValidation", new RenderFragment(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(8);
            validation.CloseComponent();
            validation.AddMarkupContent(9, "\n            ");
            validation.OpenComponent<TelerikValidationSummary>(10);
            validation.CloseComponent();
        }));
        // `RenderFormItems` and its templates use sequence numbers 12 to 56, which is why the next
        // attribute continues at 57; the numbers must stay unique and fixed for render diffing.
        builder.AddAttribute(11, "FormItems", new RenderFragment(RenderFormItems));
        builder.AddAttribute(57, "FormButtons", new RenderFragment(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(58);
            buttons.AddComponentParameter(59, "isReadonly", isReadonly);
            buttons.AddComponentParameter(60, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(61, value => _form = (TelerikForm)value);
        builder.CloseComponent();

        builder.CloseElement();

        // Rendered outside the disabled fieldset so it stays clickable in read-only mode; it
        // shares `OnClear` with the form's cancel button.
        if (isReadonly)
        {
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(64);
            builder.AddComponentParameter(65, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(66, "Icon", FontIcon.Cancel);
            builder.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(68, "ChildContent", new RenderFragment(content =>
            {
                content.AddContent(69, _loc["CLOSE"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormGroup>(12);
        builder.AddComponentParameter(13, "LabelText", _loc["ROOM_TYPE_CONFIGURATION"].Value);
        builder.AddAttribute(14, "ChildContent", new RenderFragment(group =>
        {
            group.OpenComponent<FormItem>(15);
            group.AddComponentParameter(16, "Field", "Name");
            group.AddComponentParameter(17, "LabelText", _loc["NAME"].Value);
            group.CloseComponent();
            group.AddMarkupContent(18, "\n                ");

            group.OpenComponent<FormItem>(19);
            group.AddComponentParameter(20, "Field", "Code");
            group.AddComponentParameter(21, "LabelText", _loc["CODE"].Value);
            group.CloseComponent();
            group.AddMarkupContent(22, "\n                ");

            group.OpenComponent<FormItem>(23);
            group.AddComponentParameter(24, "Field", "RoomUsage");
            // A custom template replaces the default editor so `RoomUsage` can be picked from
            // `_usageData` in a combo box.
            group.AddAttribute(25, "Template", new RenderFragment(RenderUsageTemplate));
            group.CloseComponent();
            group.AddMarkupContent(40, "\n                ");

            group.OpenComponent<FormItem>(41);
            group.AddComponentParameter(42, "Field", "IsActive");
            group.AddAttribute(43, "Template", new RenderFragment(RenderActiveTemplate));
            group.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderUsageTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(26, "label");
        builder.AddAttribute(27, "for", "usage");
        builder.AddAttribute(28, "class", "k-label k-form-label");
        // The localized text is interpolated and followed by "*:", marking the field as required
        // in the label.
        builder.AddContent(29, $"{_loc["USAGE"]}*:");
        builder.CloseElement();
        builder.AddMarkupContent(30, "\n                        ");

        builder.OpenComponent<TelerikComboBox<ReferenceItemModel, string>>(31);
        builder.AddComponentParameter(32, "Data", (IEnumerable<ReferenceItemModel>)_usageData);
        builder.AddComponentParameter(33, "Id", "usage");
        builder.AddComponentParameter(34, "TextField", "Name");
        builder.AddComponentParameter(35, "ValueField", "Code");
        builder.AddComponentParameter(36, "Width", "100%");
        builder.AddComponentParameter(37, "Value", _entity.RoomUsage);
        // `ValueChanged` writes the picked `Code` back to the entity, and `ValueExpression` lets
        // form validation tie messages to the `RoomUsage` field.
        builder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _entity.RoomUsage = value; }));
        builder.AddComponentParameter(39, "ValueExpression", (Expression<Func<string>>)(() => _entity.RoomUsage));
        builder.CloseComponent();
    }

    private void RenderActiveTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(44, "label");
        builder.AddAttribute(45, "for", "isactive");
        builder.AddContent(46, _loc["IS_THIS_ROOM_TYPE_ENABLED"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(47, "\n                        ");

        builder.OpenComponent<TelerikSwitch<bool>>(48);
        builder.AddComponentParameter(49, "Id", "isactive");
        // Mirrors `isReadonly` so the switch is locked together with the fieldset.
        builder.AddComponentParameter(50, "Enabled", !isReadonly);
        builder.AddComponentParameter(51, "Value", _entity.IsActive);
        builder.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { _entity.IsActive = value; }));
        builder.AddComponentParameter(53, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
        builder.CloseComponent();

        builder.AddMarkupContent(54, "\n                        <br>\n                        ");
        builder.OpenElement(55, "small");
        builder.AddContent(56, _loc["ONLY_ENABLED_ROOM_TYPES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
        builder.CloseElement();
    }

    // Private Methods
    private void OnClear()
    {
        // Leaves without saving, so any edits held in `_entity` are discarded.
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync() 
    {
        // Make sure these are in ASCENDING Sort Order
        _usageData.Add(new ReferenceItemModel {Code = "C", Name = _loc["CLASSROOM"]});
        _usageData.Add(new ReferenceItemModel {Code = "F", Name = _loc["FACULTY_OFFICE"]});
        _usageData.Add(new ReferenceItemModel {Code = "H", Name = _loc["HOUSING"]});
        _usageData.Add(new ReferenceItemModel {Code = "O", Name = _loc["OTHER"]});

        // The first render can happen while `GetAsync` is still awaited, showing the initial empty
        // `_entity` until the loaded record replaces it.
        if (id == 0)
            _entity = new RoomTypeModel();
        else
            _entity = await _RoomTypeService.GetAsync(id);
    }

    private async Task SaveItem() 
    {
        // An inactive record is stamped with the current time, and an active one has the stamp
        // cleared. For example, saving with the switch off sets `DateObsolete` to now; saving the
        // same record again while still off restamps it with the later time.
        _entity.DateObsolete = _entity.IsActive ? null : DateTimeOffset.Now;
        // An `Id` above 0 selects `UpdateAsync`; an `Id` of 0 or less goes to `AddAsync`.
        HttpResponseMessage? response = _entity.Id > 0 ? await _RoomTypeService.UpdateAsync(_entity) : await _RoomTypeService.AddAsync(_entity);

        // Only 200 and 201 count as success; any other status, such as 204, takes the error
        // branch.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            // Navigation happens before the success message is shown through the cascaded
            // notifier.
            _navigationManager.NavigateUpOneLevel();
            notifier.ShowSuccess(_loc["ROOM_TYPE_SAVED"]);
        }
        else
        {
            // The raw response body becomes the error detail shown next to the fixed "Save Failed"
            // title.
            var content = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", content);
        }
    }
}
