/*
 * Shows and saves the details form for one terms-of-use record, building the UI with
 * RenderTreeBuilder calls instead of Razor markup. OnInitializedAsync starts a blank model when id
 * is 0, or loads the record through ITermsOfUseService and copies its expiration into a separate
 * local-time field. The form binds name, code, scope, expiration and an HTML description. On valid
 * submit, HandleValidSubmit writes the expiration back as UTC, then updates or adds the record
 * depending on the model's Id. Saving or cancelling navigates up one level, and a cascaded
 * read-only flag disables the inputs and adds a Close button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public class TermsOfUseDetails : ComponentBase
    {
        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        /// <summary>
        /// Record to edit: 0 opens an empty form, and any other value is fetched in
        /// OnInitializedAsync.
        /// </summary>
        [Parameter]
        public int id { get; set; } = 0!;

        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [Inject]
        private ITermsOfUseService _termsOfUseService { get; set; } = null!;

        /// <summary>
        /// Supplied by an ancestor and used only to report the outcome of a save.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = null!;

        private TermOfUseDetailModel _entity { get; set; } = new TermOfUseDetailModel();

        /// <summary>
        /// Cascaded from an ancestor; when true it disables the fieldset and each input, is passed
        /// to the buttons component, and adds a Close button below the form.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        private TelerikEditor HtmlEditor { get; set; } = null!;

        /// <summary>
        /// Assigned at the start of OnInitializedAsync, before its only await, so the editor
        /// already has its tool set on the first render.
        /// </summary>
        private List<IEditorTool> Tools { get; set; } = null!;

        private TelerikForm _form { get; set; } = new TelerikForm();

        private SelectOptionModel _selectedScope { get; set; } = null!;

        /// <summary>
        /// Fixed scope choices sorted by Name, so "Every Term" is listed before "Initial Login";
        /// the chosen Code, not the Name, is stored in the model's Scope.
        /// </summary>
        private SelectOptionModel[] _scopes = new List<SelectOptionModel>(){
            new SelectOptionModel { Name = "Initial Login", Code = "LOGIN"},
            new SelectOptionModel { Name = "Every Term", Code = "TERM"}
        }.OrderBy(x => x.Name).ToArray();

        /// <summary>
        /// Local-time copy of the model's expiration that the date picker edits; it reaches the
        /// model only on submit, and null means the form never expires, as the hint under the
        /// picker says.
        /// </summary>
        private DateTime? _expirationDate { get; set; } = null;

        /// <summary>
        /// Sequence numbers are fixed literals at each call site so Blazor's diff can match frames
        /// between renders; new elements need new unique numbers rather than renumbering existing
        /// ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor leaves out a boolean attribute whose value is false, so the fieldset carries
            // disabled only while isReadonly is true.
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "ColumnSpacing", "20px");
            // The form invokes HandleValidSubmit only after validation of _entity has passed.
            builder.AddComponentParameter(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            builder.AddComponentParameter(6, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(7);
                items.AddComponentParameter(8, "LabelText", (string)_loc["CONSENT_FORM_CONFIGURATION"]);
                items.AddComponentParameter(9, "Columns", 2);
                items.AddComponentParameter(10, "ColumnSpacing", "20px");
                items.AddComponentParameter(11, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(12);
                    group.AddComponentParameter(13, "Field", "Name");
                    group.AddComponentParameter(14, "LabelText", (string)_loc["NAME"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(15);
                    group.AddComponentParameter(16, "Field", "Code");
                    group.AddComponentParameter(17, "LabelText", (string)_loc["CODE"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(18);
                    group.AddComponentParameter(19, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(20, "label");
                        item.AddAttribute(21, "class", "k-label k-form-label");
                        item.AddContent(22, (string)_loc["SCOPE"]);
                        item.AddContent(23, ":");
                        item.CloseElement();

                        // Because this item uses a custom template, binding is wired by hand:
                        // Value shows _entity.Scope, ValueChanged sends the picked Code through
                        // ScopeChangedHandler, and ValueExpression lets validation find the Scope
                        // field.
                        item.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(24);
                        item.AddComponentParameter(25, "Data", _scopes);
                        item.AddComponentParameter(26, "TextField", "Name");
                        item.AddComponentParameter(27, "ValueField", "Code");
                        item.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<string>(this, (string v) => ScopeChangedHandler(v)));
                        item.AddComponentParameter(29, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.Scope));
                        item.AddComponentParameter(30, "Value", _entity.Scope);
                        item.AddComponentParameter(31, "Enabled", !isReadonly);
                        item.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(32);
                    group.AddComponentParameter(33, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(34, "label");
                        item.AddAttribute(35, "class", "k-label k-form-label");
                        item.AddAttribute(36, "for", "expireDate");
                        item.AddContent(37, (string)_loc["EXPIRATION_DATE"]);
                        item.AddContent(38, ":");
                        item.CloseElement();

                        // Bound to _expirationDate rather than the model, so edits stay in local
                        // time until submit converts them; format "g" shows a short date followed
                        // by a short time.
                        item.OpenComponent<TelerikDatePicker<DateTime?>>(39);
                        item.AddComponentParameter(40, "Placeholder", (string)_loc["EXPIRATION_DATE"]);
                        item.AddComponentParameter(41, "Format", "g");
                        item.AddComponentParameter(42, "Id", "expireDate");
                        item.AddComponentParameter(43, "Enabled", !isReadonly);
                        item.AddComponentParameter(44, "Value", _expirationDate);
                        item.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => { _expirationDate = value; }));
                        item.AddComponentParameter(46, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => _expirationDate));
                        item.CloseComponent();

                        item.OpenElement(47, "small");
                        item.AddContent(48, (string)_loc["AFTER_THIS_DATE_THIS_CONSENT_FORM_WILL_NO_LONGER_BE_REQUIRED_LEAVE_EMPTY_TO_NEVER_EXPIRE"]);
                        item.CloseElement();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();

                items.OpenComponent<FormGroup>(49);
                items.AddComponentParameter(50, "Columns", 1);
                items.AddComponentParameter(51, "ColumnSpacing", "20px");
                items.AddComponentParameter(52, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(53);
                    group.AddComponentParameter(54, "Field", "Description");
                    group.AddComponentParameter(55, "Template", (RenderFragment)(item =>
                    {
                        item.OpenElement(56, "label");
                        item.AddAttribute(57, "class", "k-label k-form-label");
                        item.AddAttribute(58, "for", "description");
                        item.AddContent(59, (string)_loc["DESCRIPTION"]);
                        item.AddContent(60, ":");
                        item.CloseElement();

                        // Each change writes the editor's HTML straight into _entity.Description,
                        // and the reference capture stores the rendered instance in HtmlEditor.
                        item.OpenComponent<TelerikEditor>(61);
                        item.AddComponentParameter(62, "Id", "description");
                        item.AddComponentParameter(63, "Tools", Tools);
                        item.AddComponentParameter(64, "Height", "580px");
                        item.AddComponentParameter(65, "Enabled", !isReadonly);
                        item.AddComponentParameter(66, "Value", _entity.Description);
                        item.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _entity.Description = value; }));
                        item.AddComponentParameter(68, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _entity.Description));
                        item.AddComponentReferenceCapture(69, value => HtmlEditor = (TelerikEditor)value);
                        item.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            // The buttons component gets the read-only flag, and its cancel action goes to
            // OnClear, which leaves without saving.
            builder.AddComponentParameter(70, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(71);
                buttons.AddComponentParameter(72, "isReadonly", isReadonly);
                buttons.AddComponentParameter(73, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // Stores the rendered form in _form, replacing the instance made by its initializer.
            builder.AddComponentReferenceCapture(74, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();

            // The Close button is rendered after the fieldset closes, so it stays clickable while
            // the form inside is disabled.
            if (isReadonly)
            {
                builder.OpenElement(75, "div");
                builder.AddAttribute(76, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(77);
                builder.AddComponentParameter(78, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(79, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddComponentParameter(81, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(82, (string)_loc["CLOSE"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            Tools = EditorToolSets.All;

            if (id == 0)
            {
                _entity = new TermOfUseDetailModel();
            }
            else
            {
                _entity = await _termsOfUseService.GetAsync(id);
                // The stored value is converted to local time and reduced to a plain DateTime for
                // the picker; for example, 12:00 UTC becomes 14:00 in a UTC+2 local zone, and a
                // null value leaves the picker empty.
                _expirationDate = _entity.ExpirationDate is null ? null : _entity.ExpirationDate.Value.ToLocalTime().DateTime;
            }
        }

        private async Task HandleValidSubmit()
        {
            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            try
            {
                // This reverses the load step: a local 14:00 in UTC+2 is saved as 12:00 UTC, and
                // an empty picker clears the model's expiration.
                _entity.ExpirationDate = _expirationDate?.ToUniversalTime();

                // An Id above zero updates the existing record, while 0 or less creates a new one.
                var resp = _entity.Id > 0 ? await _termsOfUseService.UpdateAsync(_entity) : await _termsOfUseService.AddAsync(_entity);

                // Only 200 OK and 201 Created count as success; any other status keeps the user on
                // the form and shows the response body as the error detail.
                if (resp.StatusCode == HttpStatusCode.OK || resp.StatusCode == HttpStatusCode.Created)
                {
                    notifier.ShowSuccess(_loc["FORM_SAVED"]);
                    _navigationManager.NavigateUpOneLevel();
                }
                else
                {
                    var content = await resp.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["SAVE_FAILED"], content);
                }
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Keeps the model's Scope and _selectedScope in step; a code that matches no entry in
        /// _scopes, such as a cleared value, leaves _selectedScope null.
        /// </summary>
        private void ScopeChangedHandler(string id)
        {
            _entity.Scope = id;
            _selectedScope = _scopes.FirstOrDefault(w => w.Code == id)!;
        }

        /// <summary>
        /// Both the form's cancel button and the read-only Close button land here.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }
}
