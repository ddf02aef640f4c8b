/*
 * Shows an edit form for one attribute record and saves it through the attributes service. On
 * initialization an id of zero gives a fresh model, and any other id loads the stored record into
 * _entity. The form is built from _entity on each render, so the loaded record shows once loading
 * finishes. A valid submit runs SaveItem, which updates or adds depending on the model's Id, then
 * either navigates up one level or shows the response body as an error. Cancel, and the Close
 * button shown in read-only mode, both navigate up without saving.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Attributes
{

    public class AttributeDetails : ComponentBase
    {
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IAttributesService _attributeService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// The model the form edits and SaveItem sends. OnInitializedAsync replaces it, so this
        /// first instance only backs the render that happens before loading completes.
        /// </summary>
        private AttributeModel _entity { get; set; } = new AttributeModel();
        private TelerikForm _form { get; set; } = new TelerikForm();
        /// <summary>
        /// Zero means a new attribute is being created, and any other value is looked up through
        /// the service.
        /// </summary>
        [Parameter] public int id { get; set; }
        /// <summary>
        /// If no ancestor cascades a value it stays false, and the form is editable.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // A disabled fieldset blocks the native inputs inside it. The switch below is also
            // turned off through its own Enabled parameter, using the same flag.
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // The form raises OnValidSubmit only after the DataAnnotations validator passes, so
            // SaveItem does not run for a model that fails its annotations.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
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
                items.AddComponentParameter(13, "LabelText", _loc["COURSE_ATTRIBUTE_CONFIGURATION"].Value);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(15);
                    group.AddComponentParameter(16, "Field", "Name");
                    group.CloseComponent();
                    group.OpenComponent<FormItem>(18);
                    group.AddComponentParameter(19, "Field", "Code");
                    group.CloseComponent();
                    group.OpenComponent<FormItem>(21);
                    group.AddComponentParameter(22, "Field", "IsActive");
                    // The custom template replaces the default editor for IsActive with a labelled
                    // switch and a hint. ValueChanged writes straight into _entity.IsActive, and
                    // ValueExpression lets the edit context identify the bound field.
                    group.AddAttribute(23, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(24, "label");
                        template.AddAttribute(25, "for", "isactive");
                        template.AddContent(26, _loc["IS_THIS_COURSE_ATTRIBUTE_ENABLED"].Value);
                        template.CloseElement();
                        template.OpenComponent<TelerikSwitch<bool>>(28);
                        template.AddComponentParameter(29, "Id", "isactive");
                        template.AddComponentParameter(30, "Enabled", !isReadonly);
                        template.AddComponentParameter(31, "Value", _entity.IsActive);
                        template.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsActive = value));
                        template.AddComponentParameter(33, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                        template.CloseComponent();
                        template.AddMarkupContent(34, "<br>");
                        template.OpenElement(35, "small");
                        template.AddContent(36, _loc["ONLY_ENABLED_COURSE_ATTRIBUTES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
                        template.CloseElement();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(37, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(38);
                buttons.AddComponentParameter(39, "isReadonly", isReadonly);
                buttons.AddComponentParameter(40, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // Stores the rendered form instance in _form once the component is created.
            builder.AddComponentReferenceCapture(41, value => _form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();

            // The Close button is rendered after the fieldset, so it stays clickable while the
            // fieldset disables the form's own controls.
            if (isReadonly)
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(44);
                builder.AddComponentParameter(45, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(46, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(49, _loc["CLOSE"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {

            // With an id of zero nothing is fetched. Any nonzero id, including a negative one,
            // goes to the service.
            if (id == 0)
            {
                _entity = new AttributeModel();
            }
            else
            {
                // Whatever the service returns becomes the bound model.
                _entity = await _attributeService.GetAsync(id);

            }
        }

        private async Task SaveItem()
        {

            // The obsolete date tracks the enabled flag on every save. Disabling stamps the
            // current time, re-enabling clears it, and saving an already disabled attribute
            // keeps the date of the earlier disable.
            _entity.DateObsolete = _entity.IsActive ? null : (_entity.DateObsolete ?? DateTimeOffset.Now);
            HttpResponseMessage result;

            // A positive Id marks a stored record, so a record loaded with id 7 is updated. A
            // model whose Id is zero or negative is added instead.
            if (_entity.Id > 0)
            {
                result = await _attributeService.UpdateAsync(_entity);
            }
            else
            {
                result = await _attributeService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success, and every other status code takes the error
            // branch.
            if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                // The notifier is a cascaded component, so an ancestor must supply it for either
                // branch to show a message.
                notifier.ShowSuccess(_loc["ATTRIBUTE_SAVED"]);
            }
            else
            {
                // The raw response body is shown as the error detail under a fixed title.
                string content = await result.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", content);
            }

        }


    }
}
