/*
 * Blazor settings form for one integration section. On first load it fetches the section by the
 * code parameter and splits the custom fields of the preference whose Code matches into fixed
 * fields and user-defined name/value rows. It renders both groups through a hand-built render tree
 * inside a Telerik card and form. Editors write straight into field objects shared with the
 * preference's CustomFields list. New user-defined rows stay in _userDefinedFields under negative
 * temporary ids until a valid submit appends them to the matched preference and posts every
 * preference of the section through IIntegrationSectionsService.
 */
using System.Linq.Expressions;
using System.Net;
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
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences
{
    /// <summary>
    /// Has no .razor markup: BuildRenderTree is overridden directly, so every frame and its
    /// sequence number is written by hand.
    /// </summary>
    public class IntegrationPreferenceFields : ComponentBase
    {
        [Parameter]
        public int InstitutionId { get; set; }
        [Parameter]
        public string module { get; set; }
        [Parameter]
        public string area { get; set; }
        /// <summary>
        /// Selects both the section to load and, within it, the preference whose fields are edited.
        /// Refresh expects a preference with exactly this Code, because its lookups dereference the
        /// match directly.
        /// </summary>
        [Parameter]
        public string code { get; set; }
        [Parameter]
        public int subid { get; set; } 
        
        /// <summary>
        /// Cascaded from an ancestor. When true it disables the fieldset around all editors, and it
        /// is passed on to FormButtonsComponent.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        /// <summary>
        /// Must be cascaded before a save completes, because the submit handler reports success or
        /// the response body through it.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IIntegrationSectionsService _service { get; set; }

        /// <summary>
        /// Source of temporary ids for unsaved user-defined fields. Post-decrement hands out -1,
        /// then -2 and so on, so each new row gets a distinct negative FieldId for the life of this
        /// component.
        /// </summary>
        private int _nextId = -1;
        
        private int _columns { get; set; } = 4;
        
        private IntegrationSectionModel _section { get; set; } = new();
        private List<IntegrationPreferenceModel> _preferences { get; set; } = new ();
        private List<IntegrationPreferenceCustomFieldModel> _selectedFields { get; set; } = new();
        private List<IntegrationPreferenceCustomFieldModel> _userDefinedFields { get; set; } = new ();

        /// <summary>
        /// Id of the preference flagged IsDefault, or 0 when none is. It is sent with every save.
        /// </summary>
        private int _defaultPreferenceId { get; set; }
        /// <summary>
        /// Id of the preference matched by code. A value of 0 hides the add button and skips
        /// merging user-defined fields on save.
        /// </summary>
        private int _configId { get; set; }
        
        private string _title { get; set; }
        /// <summary>
        /// Checkbox state for the SHOW_IN_STUDENT_PORTAL field, kept beside that field's string
        /// value. Refresh derives it, and the checkbox writes it back.
        /// </summary>
        private bool _showInStudentPortalField { get; set; }

        /// <summary>
        /// Sequence numbers are literal constants, unique across this method and the fragments it
        /// uses (21 to 108 in BuildFormItems, 110 to 125 in BuildFormButtons). The renderer's diff
        /// matches frames between renders by these numbers, so any new frame needs a new unused
        /// number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The pt-row class goes on the delete-icon column of each user-defined row. That
            // column has no label, so the padding pushes the icon down level with the text boxes
            // beside it.
            builder.AddMarkupContent(0, "<style>\n    .pt-row {\n        padding-top: 2.5rem !important;\n    }\n</style>\n\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "p-4");
            // Fixed-height scroll container: the card scrolls within the viewport height minus
            // 6rem instead of the page growing.
            builder.AddAttribute(3, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(6);
                card.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(8, "span");
                    header.AddAttribute(9, "class", "h5");
                    // Until OnInitializedAsync sets _title it is null, so only the localized
                    // INTEGRATION word shows in the header.
                    header.AddContent(10, _title);
                    header.AddContent(11, " ");
                    header.AddContent(12, _loc["INTEGRATION"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.AddMarkupContent(13, "\n        ");
                card.OpenComponent<CardBody>(14);
                card.AddAttribute(15, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(16);
                    // The form's model is the whole preferences list, while each editor binds its
                    // own field object through ValueExpression. A valid submit runs
                    // HandlePreferencesFormCommit.
                    body.AddAttribute(17, "Model", (object)_preferences);
                    body.AddAttribute(18, "ColumnSpacing", "20px");
                    body.AddAttribute(19, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePreferencesFormCommit));
                    body.AddAttribute(20, "FormItems", (RenderFragment)BuildFormItems);
                    body.AddAttribute(109, "FormButtons", (RenderFragment)BuildFormButtons);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildFormItems(RenderTreeBuilder items)
        {
            items.OpenElement(21, "fieldset");
            // A disabled fieldset disables every form control inside it in the browser, which is
            // how read-only mode locks both field groups.
            items.AddAttribute(22, "disabled", isReadonly);

            items.OpenComponent<FormGroup>(23);
            items.AddAttribute(24, "LabelText", _loc["INTEGRATION_FIELDS"].Value);
            items.AddAttribute(25, "Columns", 1);
            items.AddAttribute(26, "ColumnSpacing", "20px");
            items.AddAttribute(27, "ChildContent", (RenderFragment)(group =>
            {
                // With no fixed fields, a single placeholder item is rendered and the lambda
                // returns before the loop.
                if (_selectedFields.Count() == 0)
                {
                    group.OpenComponent<FormItem>(28);
                    group.AddAttribute(29, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(30, "label");
                        template.AddAttribute(31, "class", "k-label k-form-label");
                        template.AddContent(32, _loc["NO_OPTIONS_AVAILABLE"].Value);
                        template.CloseElement();
                    }));
                    group.CloseComponent();
                    return;
                }

                // Each field is captured by the closures below, so edits write to that field
                // object, the same instance held in the preference's CustomFields.
                foreach (var field in _selectedFields)
                {
                    group.OpenComponent<FormItem>(33);
                    group.AddAttribute(34, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(35, "label");
                        template.AddAttribute(36, "class", "k-label k-form-label");
                        template.AddAttribute(37, "for", _loc[field.FieldName].Value);
                        template.AddContent(38, _loc[field.FieldName].Value);
                        template.CloseElement();

                        // The editor is chosen by exact FieldName. Notes gets a text area,
                        // Security/ApiKey a masked text box, SHOW_IN_STUDENT_PORTAL a checkbox,
                        // and any other name falls through to a plain text box. Each branch
                        // returns, so only one editor renders per field.
                        if (field.FieldName == "Notes")
                        {
                            template.OpenComponent<TelerikTextArea>(39);
                            template.AddAttribute(40, "Id", field.FieldName);
                            template.AddAttribute(41, "Value", field.FieldValue);
                            template.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => field.FieldValue = value));
                            template.AddAttribute(43, "ValueExpression", (Expression<Func<string>>)(() => field.FieldValue));
                            template.CloseComponent();
                            return;
                        }

                        if (field.FieldName == "Security/ApiKey")
                        {
                            template.OpenComponent<TelerikTextBox>(44);
                            // Password masks the typed key in the browser. The value is still
                            // bound as plain text to FieldValue.
                            template.AddAttribute(45, "Password", true);
                            template.AddAttribute(46, "Id", field.FieldName);
                            template.AddAttribute(47, "Value", field.FieldValue);
                            template.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => field.FieldValue = value));
                            template.AddAttribute(49, "ValueExpression", (Expression<Func<string>>)(() => field.FieldValue));
                            template.CloseComponent();
                            return;
                        }

                        if (field.FieldName == "SHOW_IN_STUDENT_PORTAL")
                        {
                            template.OpenComponent<TelerikCheckBox<bool>>(50);
                            template.AddAttribute(51, "Id", field.FieldName);
                            // The checkbox takes its display state from the shared bool, while
                            // OnChange converts the new value into the string stored on the field,
                            // keeping both in step.
                            template.AddAttribute(52, "OnChange", EventCallback.Factory.Create<object>(this, v => HandleShowStudentPortalChange(v, field)));
                            template.AddAttribute(53, "Value", _showInStudentPortalField);
                            template.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _showInStudentPortalField = value));
                            template.AddAttribute(55, "ValueExpression", (Expression<Func<bool>>)(() => _showInStudentPortalField));
                            template.CloseComponent();
                            template.AddMarkupContent(56, "\n<br>\n");
                            template.OpenElement(57, "span");
                            template.AddAttribute(58, "style", "font-style: italic; font-size: 11px; color: dimgrey;");
                            template.AddContent(59, _loc["FRONT_END_URL_IS_REQUIRED_MESSAGE"].Value);
                            template.CloseElement();
                            return;
                        }

                        template.OpenComponent<TelerikTextBox>(60);
                        template.AddAttribute(61, "Id", field.FieldName);
                        template.AddAttribute(62, "Value", field.FieldValue);
                        template.AddAttribute(63, "ValueChanged", EventCallback.Factory.Create<string>(this, value => field.FieldValue = value));
                        template.AddAttribute(64, "ValueExpression", (Expression<Func<string>>)(() => field.FieldValue));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                }
            }));
            items.CloseComponent();
            items.AddMarkupContent(65, "\n");

            items.OpenComponent<FormGroup>(66);
            items.AddAttribute(67, "LabelText", _loc["USER_DEFINED_FIELDS"].Value);
            // Seven columns give one row per field. Name and value take 3 each and the delete icon
            // takes 1, so 3 + 3 + 1 = 7. The empty placeholder spans all 7.
            items.AddAttribute(68, "Columns", 7);
            items.AddAttribute(69, "ColumnSpacing", "20px");
            items.AddAttribute(70, "ChildContent", (RenderFragment)(group =>
            {
                if (_userDefinedFields.Count() == 0)
                {
                    group.OpenComponent<FormItem>(71);
                    group.AddAttribute(72, "ColSpan", 7);
                    group.AddAttribute(73, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(74, "label");
                        template.AddAttribute(75, "class", "k-label k-form-label");
                        template.AddContent(76, _loc["NO_OPTIONS_AVAILABLE"].Value);
                        template.CloseElement();
                    }));
                    group.CloseComponent();
                    return;
                }

                foreach (var field in _userDefinedFields)
                {
                    group.OpenComponent<FormItem>(77);
                    group.AddAttribute(78, "ColSpan", 3);
                    group.AddAttribute(79, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(80, "label");
                        template.AddAttribute(81, "class", "k-label k-form-label");
                        template.AddContent(82, _loc["NAME"].Value);
                        template.CloseElement();
                        template.AddMarkupContent(83, "\n");
                        template.OpenComponent<TelerikTextBox>(84);
                        // Unlike fixed fields, user-defined rows let the user edit FieldName
                        // itself.
                        template.AddAttribute(85, "Value", field.FieldName);
                        template.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => field.FieldName = value));
                        template.AddAttribute(87, "ValueExpression", (Expression<Func<string>>)(() => field.FieldName));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                    group.AddMarkupContent(88, "\n");

                    group.OpenComponent<FormItem>(89);
                    group.AddAttribute(90, "ColSpan", 3);
                    group.AddAttribute(91, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(92, "label");
                        template.AddAttribute(93, "class", "k-label k-form-label");
                        template.AddContent(94, _loc["VALUE"].Value);
                        template.CloseElement();
                        template.AddMarkupContent(95, "\n");
                        template.OpenComponent<TelerikTextBox>(96);
                        template.AddAttribute(97, "Value", field.FieldValue);
                        template.AddAttribute(98, "ValueChanged", EventCallback.Factory.Create<string>(this, value => field.FieldValue = value));
                        template.AddAttribute(99, "ValueExpression", (Expression<Func<string>>)(() => field.FieldValue));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                    group.AddMarkupContent(100, "\n");

                    group.OpenComponent<FormItem>(101);
                    group.AddAttribute(102, "ColSpan", 1);
                    group.AddAttribute(103, "Class", "pt-row");
                    group.AddAttribute(104, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(105, "span");
                        template.AddAttribute(106, "style", "cursor: pointer");
                        // Deleting takes effect at once and only changes local lists. The removal
                        // reaches the service on the next save.
                        template.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(field)));
                        template.AddMarkupContent(108, "<i title=\"Delete\" class=\"fas fa-trash\"></i>");
                        template.CloseElement();
                    }));
                    group.CloseComponent();
                }
            }));
            items.CloseComponent();

            items.CloseElement();
        }

        private void BuildFormButtons(RenderTreeBuilder buttons)
        {
            // The add button appears only when the preference matched by code has a nonzero Id,
            // since new rows take that Id as their PreferenceId.
            if (_configId != 0)
            {
                buttons.OpenComponent<TelerikButton>(110);
                buttons.AddAttribute(111, "ButtonType", ButtonType.Button);
                buttons.AddAttribute(112, "ThemeColor", "primary");
                buttons.AddAttribute(113, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddUserDefinedFieldClick));
                buttons.AddAttribute(114, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(115, _loc["ADD_USER_DEFINED_FIELD"].Value);
                }));
                buttons.CloseComponent();
            }

            buttons.OpenComponent<TelerikButton>(116);
            // Appends a route segment to the full current URI, so a page at .../abc moves to
            // .../abc/syncronizesystems.
            buttons.AddAttribute(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleLoadSyncronizeSystem));
            buttons.AddAttribute(118, "ButtonType", ButtonType.Button);
            buttons.AddAttribute(119, "ThemeColor", "primary");
            buttons.AddAttribute(120, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(121, _loc["SYNCRONIZE_ENROLLMENTS_FASERVICER"].Value);
            }));
            buttons.CloseComponent();
            buttons.AddMarkupContent(122, "\n\n");

            buttons.OpenComponent<FormButtonsComponent>(123);
            buttons.AddAttribute(124, "isReadonly", isReadonly);
            buttons.AddAttribute(125, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }

        /// <summary>
        /// Refresh must finish first, because the title comes from the preferences it loads.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await Refresh();

            // The title comes from the first preference in the list, which need not be the one
            // matched by code. This requires at least one preference to be present.
            _title = _preferences.FirstOrDefault().Name;
        }
        

        /// <summary>
        /// Reloads all state from the service and replaces the local lists, so rows added or edited
        /// but not saved are dropped.
        /// </summary>
        private async Task Refresh()
        {
            _section = await _service.GetIntegrationPreferencesByCodeAsync(code);
            _preferences = _section.IntegrationPreferences;
            _defaultPreferenceId = _preferences.FirstOrDefault(x => x.IsDefault)?.Id ?? 0;
            // ToList copies references, not field objects, so editors bound to these lists modify
            // the preference's own CustomFields entries.
            _selectedFields = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => !x.IsUserDefined).ToList();
            _userDefinedFields = _preferences.FirstOrDefault(x => x.Code == code).CustomFields.Where(x => x.IsUserDefined).ToList();
            // _configId is the Id of the preference matched by code, the same one the field lists
            // above come from. Saving and removal look the preference up by this Id.
            _configId = _preferences.FirstOrDefault(x => x.Code == code).Id;
            // Only the exact string "True" checks the box; "true", empty or a missing field leave
            // it unchecked. This matches bool.ToString, which the checkbox handler writes.
            _showInStudentPortalField = _selectedFields.Any(x => x.FieldName == "SHOW_IN_STUDENT_PORTAL" && x.FieldValue == "True");
        }
        
        private void HandleLoadSyncronizeSystem()
        {
            var navigateToUri = _navigationManager.Uri;
            _navigationManager.NavigateTo($"{navigateToUri}/syncronizesystems");
        }

        private async Task HandlePreferencesFormCommit()
        {
            // Rows loaded with the preference are already in its CustomFields. Only rows added
            // since load still need appending.
            if (_configId != 0)
            {
                var selectedSystem = _preferences.FirstOrDefault(x => x.Id == _configId);
                // Contains uses the list's default equality, so loaded rows are skipped and new
                // ones appended. For example, one stored row plus one added row gives two in
                // _userDefinedFields, and only the added one is appended. A second save finds it
                // present and appends nothing.
                selectedSystem.CustomFields.AddRange(_userDefinedFields.Where(x => !selectedSystem.CustomFields.Contains(x)));
            }            
           
            // The preference matched by code, the one whose fields were edited, is marked
            // enabled before sending.
            _preferences.FirstOrDefault(x => x.Code == code).IsEnabled = true; 
               
            // Every preference of the section is sent, not just the edited one, together with the
            // section Id and the default preference Id.
            var result = await _service.UpdatePreferencesAsync(_section.Id, _defaultPreferenceId, _preferences);
            // Only 200 and 201 count as success. Any other status shows the response body as the
            // error text under a fixed heading.
            if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["INTEGRATION_PREFERENCES_SAVED"]);
            }
            else
            {
                var content = await result.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", content);
            }
        }

        /// <summary>
        /// The new row exists only in _userDefinedFields until a save merges it into the
        /// preference's CustomFields.
        /// </summary>
        private void HandleAddUserDefinedFieldClick()
        {
            _userDefinedFields.Add(new IntegrationPreferenceCustomFieldModel()
            {
                FieldId = _nextId--, 
                IntegrationSectionId = _section.Id, 
                PreferenceId = _configId,
                IsUserDefined = true,
            });
        }

        /// <summary>
        /// Removes a user-defined row from the visible list and from the matched preference's
        /// CustomFields. For a row added since the last save, the second Remove finds nothing and
        /// returns false. The visible list is then replaced by a new list holding the remaining
        /// items.
        /// </summary>
        private void RemoveRange(IntegrationPreferenceCustomFieldModel item)
        {
            _userDefinedFields.Remove(item);
            _userDefinedFields = _userDefinedFields.ToArray().ToList();
            var preferenceCustomFieldsToEdit = _preferences.FirstOrDefault(x => x.Id == _configId).CustomFields;
            preferenceCustomFieldsToEdit.Remove(item);
        }

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        private async void OnClearConfig()
        {
            // Resetting _configId before Refresh hides the add button until Refresh sets it again
            // from the preference matched by code.
            _configId = 0;
            // Restores the column count to its initial value of 4.
            _columns = 4;
            await Refresh();
        }

        /// <summary>
        /// OnChange delivers the checkbox value boxed as object, so the cast expects a bool.
        /// Checking stores "True" and unchecking stores "False", the exact strings Refresh compares
        /// against.
        /// </summary>
        private async Task HandleShowStudentPortalChange(object value, IntegrationPreferenceCustomFieldModel field)
        {
            bool isChecked = (bool) value;
            field.FieldValue = isChecked.ToString();
        }
    }
}
