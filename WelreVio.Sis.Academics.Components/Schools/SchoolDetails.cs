/*
 * Shows one school in an editable form and saves it through the schools service.
 * OnInitializedAsync fills _entity, and BuildRenderTree binds both the Telerik form and the active
 * switch to that same instance. A valid submit runs SaveItem, which updates or adds the school
 * depending on the entity's Id and reports the outcome through the cascaded notifier. After a
 * successful save, and on cancel, the component navigates up one level. The cascaded read-only
 * flag disables the whole form and adds a separate Close button.
 */
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Academics.Components.Schools
{
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System.Net.Http;
    using System.Net;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;

    /// <summary>
    /// An id of 0 opens a blank school for adding, as in /settings/config/0/schools/0, while any
    /// other integer such as 5 loads that school; a non-integer segment does not match this route.
    /// </summary>
    [Route("/settings/config/0/schools/{id:int}")]
    public class SchoolDetails:ComponentBase
    {
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        ISchoolsService _schoolService { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }


        /// <summary>
        /// Starts as an empty model so that the first render, which can happen while GetAsync is
        /// still awaited, has a model to bind.
        /// </summary>
        private SchoolModel _entity { get; set; } = new SchoolModel();
        private Telerik.Blazor.Components.TelerikForm _form { get; set; } = new();

        [Parameter] public int id { get; set; }
        [Parameter] public EventCallback OnFormClosing { get; set; }
        /// <summary>
        /// Both values come from ancestor components matched by type; SaveItem uses notifier on
        /// every save, and isReadonly drives the fieldset, the buttons and the extra Close button.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Both the form's cancel button and the read-only Close button call this, and neither
        /// saves, so leaving through them drops any edits held in _entity.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new SchoolModel();
            }
            else
            {
                _entity = await _schoolService.GetAsync(id);
            }
        }


        private async Task SaveItem()
        {
            HttpResponseMessage result;
            // The choice follows the entity's own Id rather than the route id: a loaded record
            // with a positive Id is updated, and a model whose Id is not positive is added.
            if (_entity.Id > 0)
            {
                result = await _schoolService.UpdateAsync(_entity);
            }
            else
            {
                result = await _schoolService.AddAsync(_entity);
            }

            // Only 200 OK and 201 Created count as success; any other status goes to the error
            // branch and keeps the user on the page.
            if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["SCHOOL_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The raw response body becomes the error detail, so whatever text the server
                // returns is shown to the user.
                var errors = await result.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", errors);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A disabled fieldset disables every form control inside it, so this one attribute
            // makes the form read-only; Blazor leaves the attribute out when isReadonly is false.
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // TelerikForm calls this only after the DataAnnotationsValidator below finds no
            // errors, so SaveItem never runs for an invalid model.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddComponentParameter(7, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            builder.AddComponentParameter(8, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(0);
                items.AddComponentParameter(1, "LabelText", _loc["SCHOOL_CONFIGURATION"].Value);
                items.AddComponentParameter(2, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(0);
                    // Field names the model property as a string, so renaming that property on
                    // SchoolModel without updating this value breaks the binding.
                    group.AddComponentParameter(1, "Field", "Name");
                    group.AddComponentParameter(2, "LabelText", _loc["NAME"].Value);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(3);
                    group.AddComponentParameter(4, "Field", "Code");
                    group.AddComponentParameter(5, "LabelText", _loc["CODE"].Value);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(6);
                    group.AddComponentParameter(7, "Field", "IsActive");
                    group.AddComponentParameter(8, "LabelText", _loc["ENABLED"].Value);
                    group.AddComponentParameter(9, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(0, "label");
                        template.AddContent(1, _loc["IS_THIS_ITEM_ACTIVE"].Value);
                        template.CloseElement();

                        template.OpenComponent<ActiveItemSwitch<SchoolModel>>(2);
                        template.AddComponentParameter(3, "Item", _entity);
                        // The switch hands back a model, and _entity is replaced by it, so a later
                        // save sends whichever instance the switch returned.
                        template.AddComponentParameter(4, "ItemChanged", EventCallback.Factory.Create<SchoolModel>(this, value => _entity = value));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddComponentParameter(9, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(0);
                buttons.AddComponentParameter(1, "isReadonly", isReadonly);
                buttons.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(10, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();

            // The Close button sits outside the fieldset, so disabling the fieldset does not
            // disable it. Its fixed sequence numbers let the renderer diff it correctly as it
            // appears or disappears.
            if (isReadonly)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(13);
                builder.AddComponentParameter(14, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(15, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
    }
}
