/*
 * Edits one feature in a Blazor form and saves it through the feature service. OnInitializedAsync
 * first builds the three localized AppliesTo options, then loads the feature for a nonzero id or
 * starts a blank one. BuildRenderTree binds Name, Code, an AppliesTo radio group and RequiresCount
 * to that shared _entity. The radio group writes the chosen code back through
 * HandleAppliesToChanged. A valid submit runs SaveItem, which updates or adds by Id, then
 * navigates up with a success notice or shows the response body as an error. In read-only mode the
 * fieldset is disabled and a separate Close button leads back up.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Web.Shared.Framework;
using System.Linq.Expressions;
using System.Net;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.Blazor;
using Telerik.Blazor.Components.Button;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Facilities.Components.Features
{
    public class FeatureDetails : ComponentBase
    {
        /// <summary>
        /// Icon for the read-only Close button, kept as a fixed FontIcon value.
        /// </summary>
        private const FontIcon CloseIcon = (FontIcon)132;

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IFeaturesService _featureService { get; set; }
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
        private FeatureModel _entity { get; set; } = new FeatureModel();
        /// <summary>
        /// Overwritten with the rendered form instance by the reference capture in BuildRenderTree.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Options for the AppliesTo radio group; empty until OnInitializedAsync fills it.
        /// </summary>
        private List<SelectOptionModel> appliesToValues { get; set; } = new List<SelectOptionModel>();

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
                items.AddAttribute(13, "LabelText", (string)_loc["FEATURE_CONFIGURATION"]);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(15);
                    group.AddAttribute(16, "Field", "Name");
                    group.AddAttribute(17, "LabelText", (string)_loc["NAME"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(19);
                    group.AddAttribute(20, "Field", "Code");
                    group.AddAttribute(21, "LabelText", (string)_loc["CODE"]);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(23);
                    group.AddAttribute(24, "Field", "AppliesTo");
                    // Replaces the default AppliesTo editor with a label and a horizontal radio
                    // group.
                    group.AddAttribute(25, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(26, "label");
                        template.AddAttribute(27, "for", "AppliesTo");
                        template.AddAttribute(28, "class", "k-label k-form-label");
                        template.AddContent(29, (string)_loc["FEATURE_APPLIES_TO"]);
                        template.CloseElement();

                        template.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(31);
                        template.AddAttribute(32, "Layout", RadioGroupLayout.Horizontal);
                        template.AddAttribute(33, "Data", appliesToValues);
                        template.AddAttribute(34, "Id", "AppliesTo");
                        template.AddAttribute(35, "Value", _entity.AppliesTo);
                        // Lets the form's validation tie the radio group to the AppliesTo property
                        // of _entity.
                        template.AddAttribute(36, "ValueExpression", (Expression<Func<string>>)(() => _entity.AppliesTo));
                        template.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleAppliesToChanged));
                        // Each option shows its localized Name but stores its Code. Example:
                        // picking the ROOMS label sets AppliesTo to "R".
                        template.AddAttribute(38, "TextField", "Name");
                        template.AddAttribute(39, "ValueField", "Code");
                        template.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(41);
                    group.AddAttribute(42, "Field", "RequiresCount");
                    group.AddAttribute(43, "LabelText", (string)_loc["REQUIRES_A_QUANTITY"]);
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(44, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(45);
                buttons.AddAttribute(46, "isReadonly", isReadonly);
                buttons.AddAttribute(47, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(48, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();

            // In read-only mode there is no save, so this button, outside the disabled fieldset,
            // is the way back.
            if (isReadonly)
            {
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(51);
                builder.AddAttribute(52, "ButtonType", ButtonType.Button);
                builder.AddAttribute(53, "Icon", (object)CloseIcon);
                builder.AddAttribute(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(56, (string)_loc["CLOSE"]);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Shared by the form's cancel action and the read-only Close button.
        /// </summary>
        private void OnClear()
        {
            // go back to the list
            _navigationManager.NavigateUpOneLevel();
        }
            
        protected override async Task OnInitializedAsync()
        {
            // Filled before the await below, so the radio group already has its options if a
            // render happens while GetAsync is still pending.
            appliesToValues = new List<SelectOptionModel>
            {
                new() { Code = "B", Name = _loc["BUILDINGS"] },
                new() { Code = "R", Name = _loc["ROOMS"] },
                new() { Code = "A", Name = _loc["EITHER"] }
            };

            // Example: id 0 gives a fresh model with no service call; id 7 loads feature 7.
            if (id == 0)
            {
                _entity = new FeatureModel();
            }
            else
            {
                _entity = await _featureService.GetAsync(id);
            }
        }
        
        /// <summary>
        /// ValueChanged target of the radio group; receives the option's Code, not its displayed
        /// name.
        /// </summary>
        private void HandleAppliesToChanged(string code)
        {
            _entity.AppliesTo = code;
        }

        private async Task SaveItem()
        {
            HttpResponseMessage response;

            // A positive Id means an existing record to update; any other value goes to AddAsync.
            if (_entity.Id > 0)
            {
                response = await _featureService.UpdateAsync(_entity);
            }
            else
            {
                response = await _featureService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success; every other status, including other 2xx codes,
            // falls to the error branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["FEATURE_SAVED"]);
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
