/*
 * Renders and saves the editor for one field on one page of a lead application, reached by a route
 * that carries the application, page and field ids. On initialization it loads the page, its
 * current fields, the selectable property names and the custom field definitions. It then either
 * loads the existing field for a positive id or, for id zero, seeds a new one with the lowest free
 * sequence number. Choosing a custom-field name links the entity to that custom field and flags it
 * when the CustomFieldDefinition parameter offers no active, writable definition for it. On a
 * valid submit the whole page is sent back with this field replaced or appended, and the reloaded
 * fields and the field id are pushed to the parent through FieldsChanged and fieldIdChanged.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using static WelreVio.Sis.WebApp.Shared.Kernel.Constants;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.LeadApplicationPages
{
    [Route("/admissions/leadapplications/{leadApplicationId:int}/pages/{pageId:int}/fields/{fieldId:int}")]
    public class LeadApplicationFieldDetails : ComponentBase
    {
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IDataEntityCustomFieldDefinitionsService _customFieldService { get; set; }
        [Inject] private ILeadApplicationsService _leadApplicationService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Route values and the parent's two-way bindings share these ids; a positive fieldId edits
        /// a stored field, zero creates a new one, and the component itself rewrites fieldId after
        /// a save and on close.
        /// </summary>
        [Parameter] public int leadApplicationId { get; set; }
        [Parameter] public int pageId { get; set; }
        [Parameter] public int fieldId { get; set; }
        [Parameter] public EventCallback OnFormClosing { get; set; }
        /// <summary>
        /// Raised whenever this component rewrites fieldId: with the saved field's id after a save,
        /// and with -1 when the form is closed.
        /// </summary>
        [Parameter] public EventCallback<int> fieldIdChanged { get; set; }
        /// <summary>
        /// When the parent supplies it, new-field sequence numbering uses this list instead of
        /// _fieldsList; after a save it is replaced with the reloaded fields and handed back
        /// through FieldsChanged.
        /// </summary>
        [Parameter] public List<WelreVio.Sis.WebApp.Shared.Models.Admissions.LeadApplicationFieldModel> Fields { get; set; }
        [Parameter] public EventCallback<List<WelreVio.Sis.WebApp.Shared.Models.Admissions.LeadApplicationFieldModel>> FieldsChanged { get; set; }
        /// <summary>
        /// A custom field is usable only if it has an entry here that is active and not readonly;
        /// with the default empty list every custom field counts as disabled for admissions.
        /// </summary>
        [Parameter] public List<DataEntityCustomFieldDefinitionListModel> CustomFieldDefinition { get; set; } = new List<DataEntityCustomFieldDefinitionListModel>();
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// When true, the fieldset and the combo box are disabled and the form buttons receive the
        /// same flag.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        /// <summary>
        /// The field being edited and the model bound to the form; a new field starts empty apart
        /// from the sequence set during initialization.
        /// </summary>
        private LeadApplicationFieldModel _entity { get; set; } = new LeadApplicationFieldModel();
        private LeadApplicationPageEditModel _selectedPage { get; set; } = new LeadApplicationPageEditModel();
        /// <summary>
        /// The page's fields as loaded at initialization; SaveItem rebuilds the page from this
        /// snapshot, not from Fields.
        /// </summary>
        private List<LeadApplicationFieldModel> _fieldsList { get; set; } = new List<LeadApplicationFieldModel>();
        private Telerik.Blazor.Components.TelerikForm _form { get; set; } = new Telerik.Blazor.Components.TelerikForm();
        /// <summary>
        /// Set when the chosen property is a custom field that is unusable for admissions; it only
        /// drives the error message under the combo box.
        /// </summary>
        private bool isDisabled { get; set; }
        /// <summary>
        /// Built-in property names followed by the custom field names appended by AddCustomFields;
        /// this list feeds the combo box.
        /// </summary>
        private List<ReferenceItemModel> _propertyNames { get; set; } = new List<ReferenceItemModel>();
        private List<DataEntityCustomFieldDefinitionListModel> _customFields { get; set; } = new List<DataEntityCustomFieldDefinitionListModel>();
        protected override async Task OnInitializedAsync()
        {
            var httpClient = _httpClientFactory.CreateClient("AdmissionsAPI");

            // The page is loaded because SaveItem posts this same object back with its field list
            // rebuilt.
            _selectedPage = await _leadApplicationService.GetLeadApplicationPageAsync(leadApplicationId, pageId);
            _fieldsList = await _leadApplicationService.GetLeadApplicationFieldsAsync(leadApplicationId, pageId);
            // Built-in names must be loaded before AddCustomFields runs, since it appends to
            // _propertyNames in place; two built-ins and one custom field give a three-item list
            // with the custom name last.
            _propertyNames = await _leadApplicationService.GetPropertyNames();
            _customFields = await _customFieldService.GetListAsync();
            _propertyNames = AddCustomFields(_customFields);
            // Positive ids load the stored field and zero starts a new one; a negative id, as set
            // by GoBack, matches neither branch and leaves the empty default entity.
            if (fieldId > 0)
            {
                _entity = await _leadApplicationService.GetLeadApplicationFieldAsync(leadApplicationId, pageId, fieldId);

                // An existing field tied to a custom field gets its disabled flag here, because
                // HandlePropertyNameChange sets it only when the user picks a name.
                if (_entity.CustomFieldId.HasValue)
                {
                    this.isDisabled = isFieldDisabledForAdmissions(_entity.CustomFieldId.Value);
                }
            }
            else if (fieldId == 0)
            {
                // A new field takes the first free slot among the fields the parent passed in, or
                // among the _fieldsList loaded from the service when no parent supplies them.
                _entity.PropertySequence = GetNextSequenceNumber(Fields ?? _fieldsList);
              
            }
        }
        /// <summary>
        /// Appends to _propertyNames and returns that same list, so the assignment in
        /// OnInitializedAsync keeps the built-in names; each added entry carries only the name and
        /// IsCustom.
        /// </summary>
        private List<ReferenceItemModel> AddCustomFields(List<DataEntityCustomFieldDefinitionListModel> customFields)
        {
            foreach (var field in customFields)
            {
                _propertyNames.Add(new ReferenceItemModel
                {
                    Name = field.Name,
                    IsCustom = true
                });
            }
            return _propertyNames;
        }
        /// <summary>
        /// Returns the smallest positive sequence not used by any field. For sequences 1, 2 and 4
        /// the loop finds 1 and 2 taken and returns 3; for 2 and 3 it returns 1; an empty list
        /// skips the loop and returns 1. Each probe scans the whole list.
        /// </summary>
        private int GetNextSequenceNumber(List<LeadApplicationFieldModel> fields)
        {
            int nextSequence = 1;
            bool found = false;

            if (fields.Count() > 0)
            {
                while (!found)
                {
                    if (fields.Any(x => x.PropertySequence == nextSequence))
                    {
                        nextSequence++;
                    }
                    else
                    {
                        found = true;
                    }
                }
            }
            return nextSequence;
        }
        /// <summary>
        /// Runs when the combo box commits a choice. The flag is cleared first so a built-in name
        /// does not keep a warning from an earlier custom pick. A custom name stores that field's
        /// id and rechecks availability; any other name clears CustomFieldId. The label is then
        /// overwritten with the chosen name. A null value changes only the flag.
        /// </summary>
        private void HandlePropertyNameChange(object value)
        {
            isDisabled = false;
            if (value != null)
            {
                var _selectedPropertyName = value.ToString();
                var selectedCustomField = _customFields.FirstOrDefault(x => x.Name == _selectedPropertyName);
                
                if(selectedCustomField != null)
                {
                    _entity.CustomFieldId = selectedCustomField.Id;
                    isDisabled = isFieldDisabledForAdmissions(_selectedPropertyName);
                }
                else
                {
                    _entity.CustomFieldId = null;
                }

                _entity.PropertyLabel = _selectedPropertyName;
            }
        }
        /// <summary>
        /// Resolves a name through _customFields; a name that matches no custom field, such as a
        /// built-in property, is never reported disabled.
        /// </summary>
        private bool isFieldDisabledForAdmissions(string name)
        {
            var field = _customFields.FirstOrDefault(x => x.Name == name);
            if (field != null)
            {
                return isFieldDisabledForAdmissions(field.Id);
            }
            return false;
        }
        /// <summary>
        /// Returns false only when CustomFieldDefinition holds an entry with this id that is active
        /// and not readonly; a missing id, an inactive entry or a readonly entry all return true.
        /// </summary>
        private bool isFieldDisabledForAdmissions(int id)
        {
            if (!CustomFieldDefinition.Any(x => x.Id == id && x.IsReadonly == false && x.IsActive == true))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Posts the complete page, not just this field, so the page's field list must contain
        /// every field.
        /// </summary>
        private async Task SaveItem()
        {
            // Copies the snapshot into a fresh list, so adding or removing here leaves _fieldsList
            // unchanged.
            _selectedPage.LeadApplicationFields = new List<LeadApplicationFieldModel>();
            foreach (var item in _fieldsList)
            {
                _selectedPage.LeadApplicationFields.Add(item);
            }
            if (_entity.Id > 0)
            {
                // The stored copy of an existing field is swapped for the edited entity; if no
                // entry has this id, Remove receives null, removes nothing, and the entity is
                // simply appended.
                var fieldToRemove = _selectedPage.LeadApplicationFields.FirstOrDefault(x => x.Id == fieldId);
                _selectedPage.LeadApplicationFields.Remove(fieldToRemove);
                _selectedPage.LeadApplicationFields.Add(_entity);
            }
            else
            {
                _selectedPage.LeadApplicationFields.Add(_entity);

            }
            var response = await _leadApplicationService.UpdateLeadApplicationPagesAsync(leadApplicationId, pageId, _selectedPage);
            // Both 200 and 201 count as success; any other status shows the response body as the
            // error detail.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                await UpdatePagesList();
                notifier.ShowSuccess(_loc["APPLICATION_PAGE_SAVED"]);
            }
            else
            {
                var errorMessage = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save failed.", errorMessage);
            }
        }
        /// <summary>
        /// The server's field list replaces Fields and is pushed to the parent. The saved field is
        /// found by PropertyName, which is how a new field learns its server-assigned id; First
        /// takes the earliest match and throws if none matches. Copying fieldId into the entity
        /// turns a new field into an existing one, so later saves replace it rather than append.
        /// </summary>
        private async Task UpdatePagesList()
        {
            Fields = await _leadApplicationService.GetLeadApplicationFieldsAsync(leadApplicationId, pageId);
            await FieldsChanged.InvokeAsync(Fields);
            var persistedField = Fields.First(x => x.PropertyName == _entity.PropertyName);
            await UpdateFieldIdParam(persistedField.Id);
            _entity.Id = fieldId;
            _entity.LeadApplicationPageId = pageId;
        }
        /// <summary>
        /// Keeps the local fieldId and the parent's bound value in step.
        /// </summary>
        private async Task UpdateFieldIdParam(int value)
        {
            fieldId = value;
            await fieldIdChanged.InvokeAsync(fieldId);
        }
        /// <summary>
        /// Reports -1 through fieldIdChanged; both the header close icon and the form's cancel
        /// button land here.
        /// </summary>
        private void GoBack()
        {
            UpdateFieldIdParam(-1);
        }
        /// <summary>
        /// Builds the markup by hand: a scrolling card with a close icon in its header and a
        /// Telerik form in its body.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers passed to the builder are fixed constants so that Blazor's diff
            // can match nodes between renders; they need not be contiguous.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenComponent<TelerikCard>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(5);
                cardBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(7, "span");
                    headerBuilder.AddAttribute(8, "title", "Close");
                    headerBuilder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                    headerBuilder.AddAttribute(10, "style", "float: right; cursor: pointer;");
                    headerBuilder.AddMarkupContent(11, "<i class=\"fal fa-2x fa-window-close\"></i>");
                    headerBuilder.CloseElement();
                    headerBuilder.OpenElement(13, "span");
                    headerBuilder.AddContent(14, _loc["LEAD_APPLICATION_FIELD_DETAILS"].Value);
                    headerBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();
                cardBuilder.OpenComponent<CardBody>(16);
                cardBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenComponent<TelerikForm>(18);
                    // The form binds to _entity, and a submit that passes data annotation
                    // validation runs SaveItem.
                    bodyBuilder.AddComponentParameter(19, "Model", _entity);
                    bodyBuilder.AddComponentParameter(20, "ColumnSpacing", "20px");
                    bodyBuilder.AddComponentParameter(21, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
                    bodyBuilder.AddAttribute(22, "FormValidation", (RenderFragment)(validationBuilder =>
                    {
                        validationBuilder.OpenComponent<DataAnnotationsValidator>(23);
                        validationBuilder.CloseComponent();
                        validationBuilder.OpenComponent<TelerikValidationSummary>(25);
                        validationBuilder.CloseComponent();
                    }));
                    bodyBuilder.AddAttribute(26, "FormItems", (RenderFragment)(itemsBuilder =>
                    {
                        itemsBuilder.OpenElement(27, "fieldset");
                        // A readonly context disables every input inside the fieldset.
                        itemsBuilder.AddAttribute(28, "disabled", isReadonly);
                        itemsBuilder.OpenComponent<FormGroup>(29);
                        itemsBuilder.AddComponentParameter(30, "Columns", 3);
                        itemsBuilder.AddComponentParameter(31, "ColumnSpacing", "20px");
                        itemsBuilder.AddComponentParameter(32, "LabelText", $"{_loc["FIELD_CONFIGURATION"]}");
                        itemsBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(groupBuilder =>
                        {
                            groupBuilder.OpenComponent<FormItem>(34);
                            // The property name gets its own template so the combo box can list
                            // built-in and custom names and mark unusable ones; the other four
                            // items use the form's default editors for their model properties.
                            groupBuilder.AddComponentParameter(35, "Field", "PropertyName");
                            groupBuilder.AddComponentParameter(36, "LabelText", _loc["PROPERTY_NAME"].Value);
                            groupBuilder.AddAttribute(37, "Template", (RenderFragment)(templateBuilder =>
                            {
                                templateBuilder.OpenElement(38, "label");
                                templateBuilder.AddAttribute(39, "class", "k-label k-form-label");
                                templateBuilder.AddContent(40, _loc["PROPERTY_NAME"].Value);
                                templateBuilder.CloseElement();
                                templateBuilder.OpenComponent<TelerikComboBox<ReferenceItemModel, string>>(42);
                                templateBuilder.AddComponentParameter(43, "Data", _propertyNames);
                                templateBuilder.AddComponentParameter(44, "Id", "Id");
                                templateBuilder.AddComponentParameter(45, "TextField", "Name");
                                templateBuilder.AddComponentParameter(46, "ValueField", "Name");
                                templateBuilder.AddComponentParameter(47, "Width", "100%");
                                // ValueChanged keeps _entity.PropertyName in step with the
                                // selection, while OnChange runs HandlePropertyNameChange to set
                                // the label and the custom field link.
                                templateBuilder.AddComponentParameter(48, "OnChange", EventCallback.Factory.Create<object>(this, HandlePropertyNameChange));
                                templateBuilder.AddComponentParameter(49, "Enabled", !isReadonly);
                                templateBuilder.AddComponentParameter(50, "Value", _entity.PropertyName);
                                templateBuilder.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.PropertyName = value));
                                templateBuilder.AddComponentParameter(52, "ValueExpression", (Expression<Func<string>>)(() => _entity.PropertyName));
                                templateBuilder.AddComponentParameter(53, "ItemTemplate", (RenderFragment<ReferenceItemModel>)(context => itemBuilder =>
                                {
                                    itemBuilder.AddContent(54, context.Name);
                                    // Each item is checked by name, so custom fields without an
                                    // active, writable definition show the warning text beside
                                    // their name.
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
                                // Shows the same warning under the box for the field currently
                                // chosen.
                                if (isDisabled)
                                {
                                    templateBuilder.OpenElement(59, "span");
                                    templateBuilder.AddAttribute(60, "class", "k-form-error");
                                    templateBuilder.AddContent(61, _loc["FIELD_IS_DISABLED_FOR_ADMISSIONS"].Value);
                                    templateBuilder.CloseElement();
                                }
                            }));
                            groupBuilder.CloseComponent();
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
                    bodyBuilder.AddAttribute(78, "FormButtons", (RenderFragment)(buttonsBuilder =>
                    {
                        buttonsBuilder.OpenComponent<FormButtonsComponent>(79);
                        buttonsBuilder.AddComponentParameter(80, "isReadonly", isReadonly);
                        buttonsBuilder.AddComponentParameter(81, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                        buttonsBuilder.CloseComponent();
                    }));
                    // Stores the rendered form instance in _form.
                    bodyBuilder.AddComponentReferenceCapture(82, value => _form = (TelerikForm)value);
                    bodyBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
