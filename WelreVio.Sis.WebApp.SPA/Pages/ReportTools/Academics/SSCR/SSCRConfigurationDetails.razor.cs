/*
 * Loads one SSCR configuration by the route id, lets the user edit its name, enabled flag and
 * value mappings in a Telerik form, and saves it back through ISSCRProcessesService. The render
 * tree is built by hand: the card's header holds a close button, and its body hosts a form whose
 * items and buttons come from separate render methods. OnInitializedAsync loads the entity. Saving
 * takes the mappings from the child mapping component through a captured reference, then posts
 * when id is 0 and puts otherwise. A cascaded readonly flag disables the fieldset, the switch and
 * both form buttons.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    public class SSCRConfigurationDetails : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject]
        private ISSCRProcessesService _service { get; set; } = default!;
        [Parameter]
        public int id { get; set; }
        [Inject]
        NavigationManager _navigationManager { get; set; } = default!;
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Starts as an empty model so the form has something to bind before loading finishes, and
        /// stays empty when id is 0.
        /// </summary>
        private SSCRConfigurationModel _entity { get; set; } = new SSCRConfigurationModel();
        /// <summary>
        /// Overwritten by the reference capture in RenderBody; HandleAddNew validates through this
        /// reference's EditContext.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Reassigned by the capture in RenderFormItems, so after rendering it points at the live
        /// child whose mappings are read on save.
        /// </summary>
        private SSCRConfigurationValueMapping valueMappingRef { get; set; } = new SSCRConfigurationValueMapping();
        private List<GenericTypeModel> _addressTypes { get; set; } = new();

        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = default!;

        /// <summary>
        /// Sequence numbers are fixed literals tied to each source position so Blazor's diff can
        /// match frames between renders; gaps in the numbering are harmless.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, _loc["SSCR_CONFIGUTATIONS"]);
                    header.CloseElement();
                    header.AddMarkupContent(9, "\n    ");
                    header.OpenComponent<TelerikButton>(10);
                    // The header close button runs the same navigation as Cancel, with no save.
                    header.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
                    header.AddComponentParameter(12, "Title", (string)_loc["CLOSE"]);
                    header.AddAttribute(13, "ChildContent", (RenderFragment)(button => button.AddContent(14, _loc["X"])));
                    header.CloseComponent();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(16);
                card.AddAttribute(17, "ChildContent", (RenderFragment)RenderBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderBody(RenderTreeBuilder body)
        {
            body.OpenElement(18, "fieldset");
            // Blazor omits a boolean attribute whose value is false, so the fieldset is disabled
            // only while isReadonly is true.
            body.AddAttribute(19, "disabled", isReadonly);
            body.OpenComponent<TelerikForm>(20);
            body.AddComponentParameter(21, "Model", _entity);
            body.AddComponentParameter(22, "Columns", 2);
            body.AddComponentParameter(23, "ColumnSpacing", "20px");
            // DataAnnotationsValidator hooks the model's data-annotation rules into the form's
            // EditContext, which is the one HandleAddNew validates before saving.
            body.AddAttribute(24, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(25);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(27);
                validation.CloseComponent();
            }));
            body.AddAttribute(28, "FormItems", (RenderFragment)RenderFormItems);
            body.AddAttribute(57, "FormButtons", (RenderFragment)RenderFormButtons);
            // Captures the rendered form instance so its EditContext is available outside the
            // render tree.
            body.AddComponentReferenceCapture(73, value => _form = (TelerikForm)value);
            body.CloseComponent();
            body.CloseElement();
        }

        private void RenderFormItems(RenderTreeBuilder items)
        {
            items.OpenComponent<FormItem>(29);
            // Field names a property of _entity by string, so renaming the model property without
            // updating this literal breaks the binding.
            items.AddComponentParameter(30, "Field", "Name");
            items.AddComponentParameter(31, "LabelText", (string)_loc["NAME"]);
            items.CloseComponent();

            items.OpenComponent<FormItem>(33);
            items.AddComponentParameter(34, "Field", "IsActive");
            // A custom template replaces the default editor, so the binding is wired by hand:
            // ValueChanged writes back into _entity and ValueExpression tells validation which
            // field this is.
            items.AddAttribute(35, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(36, "label");
                template.AddAttribute(37, "for", "isactive");
                template.AddAttribute(38, "class", "k-label k-form-label ");
                template.AddContent(39, _loc["ENABLED"]);
                template.CloseElement();
                template.OpenComponent<TelerikSwitch<bool>>(41);
                template.AddComponentParameter(42, "Id", "isactive");
                template.AddComponentParameter(43, "Enabled", !isReadonly);
                template.AddComponentParameter(44, "Value", _entity.IsActive);
                template.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsActive = value));
                template.AddComponentParameter(46, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                template.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<FormItem>(48);
            items.AddComponentParameter(49, "ColSpan", 2);
            items.AddComponentParameter(50, "Field", "SSCRConfigurationValueMappings");
            items.AddComponentParameter(51, "LabelText", (string)_loc["VALUE_MAPPING"]);
            items.AddAttribute(52, "Template", (RenderFragment)(template =>
            {
                template.OpenComponent<SSCRConfigurationValueMapping>(53);
                // Receives the mapping list from the current _entity; after RefreshData replaces
                // _entity, the next render passes the loaded list.
                template.AddComponentParameter(54, "valueMappings", _entity.SSCRConfigurationValueMappings);
                template.AddComponentParameter(55, "Id", id);
                template.AddComponentReferenceCapture(56, value => valueMappingRef = (SSCRConfigurationValueMapping)value);
                template.CloseComponent();
            }));
            items.CloseComponent();
        }

        private void RenderFormButtons(RenderTreeBuilder buttons)
        {
            buttons.OpenComponent<TelerikButton>(58);
            buttons.AddComponentParameter(59, "Icon", FontIcon.Save);
            buttons.AddComponentParameter(60, "Enabled", !isReadonly);
            buttons.AddComponentParameter(61, "ThemeColor", "primary");
            // Save handles both create and update; HandleAddNew decides between them using id.
            buttons.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNew));
            buttons.AddAttribute(63, "ChildContent", (RenderFragment)(content => content.AddContent(64, _loc["SAVE"])));
            buttons.CloseComponent();

            buttons.OpenComponent<TelerikButton>(66);
            buttons.AddComponentParameter(67, "Icon", FontIcon.Cancel);
            buttons.AddComponentParameter(68, "Enabled", !isReadonly);
            buttons.AddComponentParameter(69, "ThemeColor", "secondary");
            buttons.AddComponentParameter(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
            buttons.AddAttribute(71, "ChildContent", (RenderFragment)(content => content.AddContent(72, _loc["CANCEL"])));
            buttons.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            _addressTypes = AddressTypeList.AddressTypes;
            await RefreshData();
        }
        /// <summary>
        /// Public so callers holding a reference can reload; with id 0 nothing is fetched, and
        /// StateHasChanged re-renders with the replaced entity.
        /// </summary>
        public async Task RefreshData()
        {
            if (id != 0) _entity = await _service.GetConfigurationByIdAsync(id);
            StateHasChanged();
        }

        private void HandleClosePage()
        {
            _navigationManager.NavigateUpOneLevel();
        }
        private async Task HandleAddNew()
        {
            // A missing form gives null, which fails the != true check, so saving stops with an
            // error both when validation fails and when the form reference is unavailable.
            if (_form?.EditContext.Validate() != true) { notifier.ShowError(_loc["FILL_OUT_ALL_FIELDS"]); return; }
            // Mappings come from the child component rather than from _entity, because edits are
            // made in the child.
            var data = valueMappingRef.GetValueMappings();
            // Takes the key of the first mapping named "SSN", or 0 when there is none; for
            // example, a mapping {Name "SSN", Key 5} sets the id to 5.
            _entity.SSNIdentificationTypeId = data.FirstOrDefault(x => x.Name == "SSN")?.Key ?? 0;
            _entity.SSCRConfigurationValueMappings = data;
            HttpResponseMessage response;
            // A new record is posted; an existing one is put to the Id carried by the loaded
            // entity, not to the route id.
            if (id == 0) response = await _service.PostSSCRConfigurationAsync(_entity);
            else response = await _service.PutSSCRConfigurationAsync(_entity.Id, _entity);

            // The body is read as a GenericCommandResponse; its Message, when present, is used as
            // the localization key for the notification.
            GenericCommandResponse? content = await response?.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse?>()!;
            if (response!.IsSuccessStatusCode)
            {
                // Without a message, the fixed English text itself is looked up as the
                // localization key; on success the page closes.
                notifier.ShowSuccess(_loc[content?.Message ?? "Configuration Created"]);
                HandleClosePage();
            }
            else
            {
                // On failure the page stays open, with the user's edits intact for another
                // attempt.
                notifier.ShowError(_loc[content?.Message ?? "Failed to create configuration"]);
            }
            // Re-renders so the notification and any state changes are shown.
            StateHasChanged();
        }
    }
}
