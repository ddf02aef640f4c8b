/*
 * Edits one capacity type in a Blazor form and saves it through the capacity type service.
 * OnInitializedAsync loads the record for a nonzero id or starts a blank one. BuildRenderTree
 * binds Name, Code and IsActive to that shared _entity. A valid submit runs SaveItem, which
 * updates or adds based on the entity's Id, then either navigates up one level with a success
 * notice or shows the response body as an error. When isReadonly cascades in as true, the fields
 * are disabled and a Close button leads back up instead.
 */
using WelreVio.Sis.Interfaces;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using WelreVio.Web.Shared.Framework;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components.Button;
using Telerik.FontIcons;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Facilities.Components.CapacityTypes
{
    public class CapacityTypeDetails : ComponentBase
    {
        /// <summary>
        /// Icon for the read-only Close button, kept as a fixed FontIcon value.
        /// </summary>
        private const FontIcon CloseIcon = (FontIcon)132;

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private ICapacityTypesService _CapacityTypeService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        // Component parameters
        [Parameter] public int id { get; set; }

        // Cascading values
        [CascadingParameter] private bool isReadonly { get; set; }
        /// <summary>
        /// Provided by an ancestor; SaveItem calls it on both outcomes without a null check, so it
        /// must be present whenever a save runs.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        // Component Variables
        private CapacityTypeModel _entity { get; set; } = new CapacityTypeModel();
        /// <summary>
        /// Overwritten with the rendered form instance by the reference capture in BuildRenderTree.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Sequence numbers are fixed per call site because Blazor's diffing matches frames between
        /// renders by them, so keep each one constant when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // A disabled fieldset also disables the buttons inside it, which is why the read-only
            // Close button is rendered after the fieldset closes.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddAttribute(3, "Model", (object)_entity);
            builder.AddAttribute(4, "Columns", 1);
            builder.AddAttribute(5, "ColumnSpacing", "20px");
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(8);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(10);
                validation.CloseComponent();
            }));
            builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(12);
                items.AddAttribute(13, "LabelText", (string)_loc["CAPACITY_TYPE_CONFIGURATION"]);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(15);
                    group.AddAttribute(16, "Field", "Name");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(18);
                    group.AddAttribute(19, "Field", "Code");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(21);
                    group.AddAttribute(22, "Field", "IsActive");
                    // Replaces the default IsActive editor with a labeled switch and a hint line.
                    group.AddAttribute(23, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(24, "label");
                        template.AddAttribute(25, "for", "isactive");
                        template.AddContent(26, (string)_loc["IS_THIS_CAPACITY_TYPE_ENABLED"]);
                        template.CloseElement();

                        template.OpenComponent<TelerikSwitch<bool>>(28);
                        template.AddAttribute(29, "Id", "isactive");
                        // The switch gets its own Enabled flag from isReadonly as well as sitting
                        // inside the disabled fieldset.
                        template.AddAttribute(30, "Enabled", !isReadonly);
                        template.AddAttribute(31, "Value", _entity.IsActive);
                        template.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, value =>
                        {
                            _entity.IsActive = value;
                        }));
                        // Lets the form's validation tie this switch to the IsActive property of
                        // _entity.
                        template.AddAttribute(33, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                        template.CloseComponent();

                        template.AddMarkupContent(34, "<br>");
                        template.OpenElement(35, "small");
                        template.AddContent(36, (string)_loc["ONLY_ENABLED_CAPACITY_TYPES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"]);
                        template.CloseElement();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(37, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(38);
                buttons.AddAttribute(39, "isReadonly", isReadonly);
                buttons.AddAttribute(40, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(41, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();

            if (isReadonly)
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(44);
                builder.AddAttribute(45, "ButtonType", ButtonType.Button);
                builder.AddAttribute(46, "Icon", (object)CloseIcon);
                builder.AddAttribute(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(49, (string)_loc["CLOSE"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Shared by the form's cancel action and the read-only Close button; both leave for the
        /// parent route.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// The first render can happen before GetAsync finishes, showing the field-initialized
        /// model meanwhile. Example: id 0 gives a fresh model with no service call; id 7 loads
        /// record 7.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new CapacityTypeModel();
            }
            else
            {
                _entity = await _CapacityTypeService.GetAsync(id);
            }
        }
        
        private async Task SaveItem()
        {
            HttpResponseMessage response;

            // Keeps DateObsolete in step with IsActive: active clears it, inactive stamps the
            // current local time. Re-saving an inactive type therefore moves the date to that
            // save.
            _entity.DateObsolete = _entity.IsActive ? null : DateTimeOffset.Now;

            // A positive Id means an existing record to update; any other value goes to AddAsync.
            if (_entity.Id > 0)
            {
                response = await _CapacityTypeService.UpdateAsync(_entity);
            }
            else
            {
                response = await _CapacityTypeService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success; every other status, including other 2xx codes,
            // falls to the error branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["CAPACITY_TYPE_SAVED"]);
            }
            else
            {
                // The raw response body becomes the error detail.
                var msg = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", msg);
            }
        }        
    }
}
