/*
 * Renders a card holding a Telerik form that edits one field of an application page, and on
 * initialization loads the page, its fields, the property names and the custom field definitions.
 * The combo box offers the service's property names followed by every custom field name. Picking a
 * custom name links its id to the field and flags it when the CustomFieldDefinition parameter has
 * no active, non-readonly entry with that id. Saving sends the whole page with a rebuilt field
 * list, then reloads the fields and pushes them to the parent through FieldsChanged. Closing sets
 * fieldId to -1 and reports it through fieldIdChanged.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.ApplicationPages;

/// <summary>
/// Edits a single field of an application page.
/// </summary>
[Route("/admissions/programapplications/{programApplicationId:int}/pages/{pageId:int}/fields/{fieldId:int}")]
public class ApplicationFieldDetails : ComponentBase
{
    /// <summary>
    /// Route value passed back to the service on every load and save.
    /// </summary>
    [Parameter] public int programApplicationId { get; set; }
    [Parameter] public int pageId { get; set; }
    /// <summary>
    /// A value above zero loads an existing field and zero starts a new one; any other value loads
    /// no field, and GoBack reports -1 through fieldIdChanged.
    /// </summary>
    [Parameter] public int fieldId { get; set; }
    [Parameter] public EventCallback OnFormClosing { get; set; }
    /// <summary>
    /// Two-way binding partner of fieldId, invoked with the new value whenever UpdateFieldIdParam
    /// runs.
    /// </summary>
    [Parameter] public EventCallback<int> fieldIdChanged { get; set; }
    /// <summary>
    /// Parent's field list, used to pick the next sequence for a new field and replaced by the
    /// reloaded list after a successful save.
    /// </summary>
    [Parameter] public List<ProgramApplicationFieldModel> Fields { get; set; } = default!;
    [Parameter] public EventCallback<List<ProgramApplicationFieldModel>> FieldsChanged { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
    /// <summary>
    /// When true, the fieldset, the combo box and the form buttons are rendered in their read-only
    /// or disabled state.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }
    /// <summary>
    /// Set when the chosen or stored custom field counts as disabled for admissions, and shows an
    /// error line under the combo box.
    /// </summary>
    private bool isDisabled { get; set; }

    [Inject] private IJSRuntime _jsRuntime { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private IDataEntityCustomFieldDefinitionsService _customFieldService { get; set; } = default!;
    [Inject] private IProgramApplicationsService _programApplicationService { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;

    /// <summary>
    /// Definitions that isFieldDisabledForAdmissions(int) checks against, kept apart from
    /// _customFields loaded from the service; while it stays empty, every custom field counts as
    /// disabled.
    /// </summary>
    [Parameter] public List<DataEntityCustomFieldDefinitionListModel> CustomFieldDefinition { get; set; } = new();

    /// <summary>
    /// Model bound to the form; it is a fresh instance for a new field and the loaded field
    /// otherwise.
    /// </summary>
    private ProgramApplicationFieldModel _entity { get; set; } = new();
    private ProgramApplicationPageEditModel _selectedPage { get; set; } = new();
    /// <summary>
    /// Page fields as loaded during initialization, and the base list that SaveItem sends to the
    /// service.
    /// </summary>
    private List<ProgramApplicationFieldModel> _fieldsList { get; set; } = new();
    private TelerikForm _form { get; set; } = new();
    /// <summary>
    /// Combo box data: service property names with custom field names appended by AddCustomFields.
    /// </summary>
    private List<ReferenceItemModel> _propertyNames { get; set; } = new();
    private List<DataEntityCustomFieldDefinitionListModel> _customFields { get; set; } = new();

    /// <summary>
    /// Builds the markup by hand, with fixed sequence numbers for each element, attribute and
    /// component; the outer div scrolls at the viewport height minus 6rem.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        builder.OpenComponent<TelerikCard>(3);
        builder.AddAttribute(4, "ChildContent", new RenderFragment(cardBuilder =>
        {
            cardBuilder.OpenComponent<CardHeader>(5);
            cardBuilder.AddAttribute(6, "ChildContent", new RenderFragment(headerBuilder =>
            {
                headerBuilder.OpenElement(7, "span");
                headerBuilder.AddAttribute(8, "title", "Close");
                // The close icon in the header runs the same GoBack as the form's cancel button.
                headerBuilder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                headerBuilder.AddAttribute(10, "style", "float: right; cursor: pointer;");
                headerBuilder.AddMarkupContent(11, "<i class=\"fal fa-2x fa-window-close\"></i>");
                headerBuilder.CloseElement();
                headerBuilder.OpenElement(13, "span");
                headerBuilder.AddContent(14, _loc["APPLICATION_FIELD_DETAILS"].Value);
                headerBuilder.CloseElement();
            }));
            cardBuilder.CloseComponent();
            cardBuilder.OpenComponent<CardBody>(16);
            cardBuilder.AddAttribute(17, "ChildContent", new RenderFragment(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<TelerikForm>(18);
                // Data annotations validation runs on _entity, and SaveItem is called only when
                // the form is valid.
                bodyBuilder.AddComponentParameter(19, "Model", _entity);
                bodyBuilder.AddComponentParameter(20, "ColumnSpacing", "20px");
                bodyBuilder.AddComponentParameter(21, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
                bodyBuilder.AddAttribute(22, "FormValidation", new RenderFragment(validationBuilder =>
                {
                    validationBuilder.OpenComponent<DataAnnotationsValidator>(23);
                    validationBuilder.CloseComponent();
                    validationBuilder.OpenComponent<TelerikValidationSummary>(25);
                    validationBuilder.CloseComponent();
                }));
                bodyBuilder.AddAttribute(26, "FormItems", new RenderFragment(itemsBuilder =>
                {
                    itemsBuilder.OpenElement(27, "fieldset");
                    // Disabling the fieldset in read-only mode also disables the default editors
                    // of the form items inside it.
                    itemsBuilder.AddAttribute(28, "disabled", isReadonly);
                    itemsBuilder.OpenComponent<FormGroup>(29);
                    itemsBuilder.AddComponentParameter(30, "Columns", 3);
                    itemsBuilder.AddComponentParameter(31, "ColumnSpacing", "20px");
                    itemsBuilder.AddComponentParameter(32, "LabelText", _loc["FIELD_CONFIGURATION"].Value);
                    itemsBuilder.AddAttribute(33, "ChildContent", new RenderFragment(groupBuilder =>
                    {
                        groupBuilder.OpenComponent<FormItem>(34);
                        groupBuilder.AddComponentParameter(35, "Field", "PropertyName");
                        groupBuilder.AddComponentParameter(36, "LabelText", _loc["PROPERTY_NAME"].Value);
                        groupBuilder.AddAttribute(37, "Template", new RenderFragment(templateBuilder =>
                        {
                            templateBuilder.OpenElement(38, "label");
                            templateBuilder.AddAttribute(39, "class", "k-label k-form-label");
                            templateBuilder.AddContent(40, _loc["PROPERTY_NAME"].Value);
                            templateBuilder.CloseElement();

                            templateBuilder.OpenComponent<TelerikComboBox<ReferenceItemModel, string>>(42);
                            templateBuilder.AddComponentParameter(43, "Data", _propertyNames);
                            templateBuilder.AddComponentParameter(44, "Id", "Id");
                            // Value and text both come from Name, so the bound value is the plain
                            // property name string, and that is what HandlePropertyNameChange
                            // compares against custom field names.
                            templateBuilder.AddComponentParameter(45, "ValueField", "Name");
                            templateBuilder.AddComponentParameter(46, "TextField", "Name");
                            templateBuilder.AddComponentParameter(47, "Width", "100%");
                            // OnChange fires after the value is committed and links or unlinks the
                            // custom field id, while ValueChanged below only writes PropertyName.
                            templateBuilder.AddComponentParameter(48, "OnChange", EventCallback.Factory.Create<object>(this, HandlePropertyNameChange));
                            templateBuilder.AddComponentParameter(49, "Enabled", !isReadonly);
                            templateBuilder.AddComponentParameter(50, "Value", _entity.PropertyName);
                            templateBuilder.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _entity.PropertyName = value; }));
                            templateBuilder.AddComponentParameter(52, "ValueExpression", (Expression<Func<string>>)(() => _entity.PropertyName));
                            // Each dropdown entry shows its name, plus a small note when it is a
                            // custom field disabled for admissions; service-supplied names never
                            // match a custom field, so they are never marked.
                            templateBuilder.AddComponentParameter(53, "ItemTemplate", new RenderFragment<ReferenceItemModel>(context => itemBuilder =>
                            {
                                itemBuilder.AddContent(54, context.Name);
                                if (isFieldDisabledForAdmissions(context.Name))
                                {
                                    itemBuilder.OpenElement(55, "span");
                                    itemBuilder.AddContent(56, "\u00A0");
                                    itemBuilder.OpenElement(57, "small");
                                    itemBuilder.AddContent(58, _loc["FIELD_IS_DISABLED_FOR_ADMISSIONS"].Value);
                                    itemBuilder.CloseElement();
                                    itemBuilder.CloseElement();
                                }
                            }));
                            templateBuilder.CloseComponent();

                            // The error line reflects isDisabled, which is set during
                            // initialization or by the last combo box change.
                            if (isDisabled)
                            {
                                templateBuilder.OpenElement(59, "span");
                                templateBuilder.AddAttribute(60, "class", "k-form-error");
                                templateBuilder.AddContent(61, _loc["FIELD_IS_DISABLED_FOR_ADMISSIONS"].Value);
                                templateBuilder.CloseElement();
                            }
                        }));
                        groupBuilder.CloseComponent();

                        // Form items without a template render the default editor for the named
                        // property of _entity.
                        groupBuilder.OpenComponent<FormItem>(63);
                        groupBuilder.AddComponentParameter(64, "Field", "PropertySequence");
                        groupBuilder.AddComponentParameter(65, "LabelText", _loc["PROPERTY_SEQUENCE"].Value);
                        groupBuilder.CloseComponent();

                        groupBuilder.OpenComponent<FormItem>(67);
                        groupBuilder.AddComponentParameter(68, "Field", "PropertyLabel");
                        groupBuilder.AddComponentParameter(69, "LabelText", _loc["PROPERTY_LABEL"].Value);
                        groupBuilder.CloseComponent();

                        groupBuilder.OpenComponent<FormItem>(71);
                        groupBuilder.AddComponentParameter(72, "Field", "RequiredBeforeContinue");
                        groupBuilder.AddComponentParameter(73, "LabelText", _loc["REQUIRED_BEFORE_CONTINUE"].Value);
                        groupBuilder.CloseComponent();

                        groupBuilder.OpenComponent<FormItem>(75);
                        groupBuilder.AddComponentParameter(76, "Field", "RequiredBeforeSubmit");
                        groupBuilder.AddComponentParameter(77, "LabelText", _loc["REQUIRED_BEFORE_SUBMIT"].Value);
                        groupBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();
                    itemsBuilder.CloseElement();
                }));
                bodyBuilder.AddAttribute(78, "FormButtons", new RenderFragment(buttonsBuilder =>
                {
                    buttonsBuilder.OpenComponent<FormButtonsComponent>(79);
                    buttonsBuilder.AddComponentParameter(80, "isReadonly", isReadonly);
                    buttonsBuilder.AddComponentParameter(81, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                    buttonsBuilder.CloseComponent();
                }));
                // Keeps a reference to the rendered TelerikForm in _form.
                bodyBuilder.AddComponentReferenceCapture(82, value => _form = (TelerikForm)value);
                bodyBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Loads data in a fixed order: the page, its fields, the property names, then the custom
    /// fields, which are appended to the property names.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _httpClientFactory.CreateClient("AdmissionsAPI");
        _selectedPage = await _programApplicationService.GetProgramApplicationPageAsync(programApplicationId, pageId);
        _fieldsList = await _programApplicationService.GetProgramApplicationFieldsAsync(programApplicationId, pageId);
        _propertyNames = await _programApplicationService.GetPropertyNames();
        _customFields = await _customFieldService.GetListAsync();
        // AddCustomFields appends to the existing _propertyNames list and returns that same list,
        // so it must run after GetPropertyNames has filled it.
        _propertyNames = AddCustomFields(_customFields);

        if (fieldId > 0)
        {
            _entity = await _programApplicationService.GetProgramApplicationFieldAsync(programApplicationId, pageId, fieldId);
            if (_entity.CustomFieldId.HasValue)
            {
                // Fields with no custom field id are left with isDisabled false.
                isDisabled = isFieldDisabledForAdmissions(_entity.CustomFieldId.Value);
            }
        }
        else if (fieldId == 0)
        {
            // The new field takes the lowest unused sequence taken from the Fields parameter, or
            // from the _fieldsList loaded above when no parent supplies it.
            _entity.PropertySequence = GetNextSequenceNumber(Fields ?? _fieldsList);
        }
    }

    /// <summary>
    /// Adds each custom field as an item marked IsCustom and returns _propertyNames itself, not a
    /// copy.
    /// </summary>
    private List<ReferenceItemModel> AddCustomFields(List<DataEntityCustomFieldDefinitionListModel> customFields)
    {
        foreach (var customField in customFields)
        {
            _propertyNames.Add(new ReferenceItemModel { Name = customField.Name, IsCustom = true });
        }
        return _propertyNames;
    }

    /// <summary>
    /// Returns the smallest positive sequence not used by any field; for sequences 1, 2 and 4 it
    /// returns 3, and for an empty list it returns 1. The loop always ends, because a finite list
    /// cannot use every positive number.
    /// </summary>
    private int GetNextSequenceNumber(List<ProgramApplicationFieldModel> fields)
    {
        int nextSequence = 1;
        bool found = false;
        if (fields.Count() > 0)
        {
            while (!found)
            {
                if (!fields.Any(x => x.PropertySequence == nextSequence))
                {
                    found = true;
                }
                else
                {
                    nextSequence++;
                }
            }
        }
        return nextSequence;
    }

    /// <summary>
    /// Clears isDisabled first, so a non-custom choice or a cleared box never shows the error. A
    /// null value leaves CustomFieldId as it was, while a non-custom name sets it to null.
    /// </summary>
    private void HandlePropertyNameChange(object value)
    {
        isDisabled = false;
        if (value != null)
        {
            string selectedPropertyName = value.ToString()!;
            var customField = _customFields.FirstOrDefault(x => x.Name == selectedPropertyName);
            if (customField != null)
            {
                // Links the field to the custom field whose name matches the selection.
                _entity.CustomFieldId = customField.Id;
                isDisabled = isFieldDisabledForAdmissions(selectedPropertyName);
                return;
            }
            _entity.CustomFieldId = null;
        }
    }

    /// <summary>
    /// Only names that match a loaded custom field can be disabled; any other name returns false.
    /// </summary>
    private bool isFieldDisabledForAdmissions(string name)
    {
        var customField = _customFields.FirstOrDefault(x => x.Name == name);
        return customField != null && isFieldDisabledForAdmissions(customField.Id);
    }

    /// <summary>
    /// Returns true unless CustomFieldDefinition has an entry with this id that is active and not
    /// read-only; id 7 with IsActive true and IsReadonly false gives false, and an id with no entry
    /// gives true.
    /// </summary>
    private bool isFieldDisabledForAdmissions(int id)
    {
        if (!CustomFieldDefinition.Any(x => x.Id == id && !x.IsReadonly && x.IsActive))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the page's field list from _fieldsList, replaces the edited field with _entity or
    /// appends _entity for a new one, and sends the whole page in one update call.
    /// </summary>
    private async Task SaveItem()
    {
        _selectedPage.ProgramApplicationFields = new List<ProgramApplicationFieldModel>();
        HttpResponseMessage response;
        foreach (var field in _fieldsList)
        {
            _selectedPage.ProgramApplicationFields.Add(field);
        }

        if (_entity.Id > 0)
        {
            // The entry to replace is matched by the fieldId parameter, not by _entity.Id.
            var existing = _selectedPage.ProgramApplicationFields.FirstOrDefault(x => x.Id == fieldId);
            _selectedPage.ProgramApplicationFields.Remove(existing!);
            _selectedPage.ProgramApplicationFields.Add(_entity);
        }
        else
        {
            _selectedPage.ProgramApplicationFields.Add(_entity);
        }

        response = await _programApplicationService.UpdateProgramApplicationPagesAsync(programApplicationId, pageId, _selectedPage);
        // OK and Created both count as success; any other status shows the response body as the
        // error detail.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            await UpdatePagesList();
            notifier.ShowSuccess(_loc["APPLICATION_PAGE_SAVED"].Value);
        }
        else
        {
            string error = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save failed.", error);
        }
    }

    /// <summary>
    /// Reloads the fields from the service and passes them to the parent through FieldsChanged;
    /// _fieldsList is not refreshed here.
    /// </summary>
    private async Task UpdatePagesList()
    {
        Fields = await _programApplicationService.GetProgramApplicationFieldsAsync(programApplicationId, pageId);
        await FieldsChanged.InvokeAsync(Fields);
    }

    /// <summary>
    /// Stores the new id locally before notifying the parent, so fieldId matches what the parent
    /// receives.
    /// </summary>
    private async Task UpdateFieldIdParam(int value)
    {
        fieldId = value;
        await fieldIdChanged.InvokeAsync(fieldId);
    }

    /// <summary>
    /// Sends -1 to the parent, a value that is neither zero nor a valid id, to signal that the
    /// editor is closing.
    /// </summary>
    private void GoBack()
    {
        UpdateFieldIdParam(-1);
    }
}
