/*
 * Builds a grade-level edit form in code with RenderTreeBuilder, loading the record in
 * OnInitializedAsync when id is nonzero and starting from an empty model otherwise. The Telerik
 * form binds to _entity. A valid submit runs SaveItem, which updates when the entity has a
 * positive Id and adds otherwise, then reports the outcome through the cascaded notifier. A
 * successful save, Cancel and Close all navigate up one level. The cascaded isReadonly flag
 * disables both fieldsets and, when true, adds a separate Close button below the form.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.GradeLevels
{
    public class GradeLevelDetails : ComponentBase
    {
        [Parameter]
        public int id { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Supplied by an ancestor's cascading bool value. It drives both disabled fieldsets, is
        /// passed on to FormButtonsComponent, and decides whether the extra Close button renders.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IGradeLevelsService _gradelevelService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Starts as an empty model because the form first renders before OnInitializedAsync
        /// finishes awaiting the service, and the form needs a non-null Model to bind to.
        /// </summary>
        private GradeLevelEditModel _entity { get; set; } = new GradeLevelEditModel();

        /// <summary>
        /// This placeholder is replaced by the instance captured from the rendered form.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenElement(2, "fieldset");
            // Blazor omits a boolean attribute when its value is false, so the fieldset is
            // disabled only in read-only mode.
            builder.AddAttribute(3, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(4);
            builder.AddComponentParameter(5, "Model", (object)_entity);
            builder.AddComponentParameter(6, "Columns", 1);
            builder.AddComponentParameter(7, "ColumnSpacing", "20px");
            // The callback fires only after the DataAnnotationsValidator below finds no errors, so
            // SaveItem never sees a model that failed validation.
            builder.AddComponentParameter(8, "OnValidSubmit",
                EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(9, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(10);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(11);
                validation.CloseComponent();
            }));
            builder.AddAttribute(12, "FormItems", (RenderFragment)(items =>
            {
                items.OpenElement(13, "fieldset");
                items.AddAttribute(14, "disabled", isReadonly);

                items.OpenComponent<FormGroup>(15);
                items.AddComponentParameter(16, "LabelText", (string)_loc["GRADE_LEVEL_CONFIGURATION"]);
                items.AddAttribute(17, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(18);
                    // These field strings name properties of GradeLevelEditModel, and a misspelled
                    // name is not caught at compile time.
                    group.AddComponentParameter(19, "Field", "Name");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(20);
                    group.AddComponentParameter(21, "Field", "Code");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(22);
                    group.AddComponentParameter(23, "Field", "YearInSchool");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(24);
                    group.AddComponentParameter(25, "Field", "IsActive");
                    group.AddComponentParameter(26, "LabelText", (string)_loc["ENABLED"]);
                    // A custom template replaces the default editor, so the active flag is edited
                    // through the switch and written back through ItemChanged instead of
                    // Telerik's own binding.
                    group.AddAttribute(27, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(28, "label");
                        template.AddContent(29, (string)_loc["IS_THIS_ITEM_ACTIVE"]);
                        template.CloseElement();

                        template.OpenComponent<ActiveItemSwitch<GradeLevelEditModel>>(30);
                        template.AddComponentParameter(31, "Item", _entity);
                        // The switch hands back a model, which becomes _entity. The form's Model
                        // parameter then picks up that object on the next render.
                        template.AddComponentParameter(32, "ItemChanged",
                            EventCallback.Factory.Create<GradeLevelEditModel>(this, e => _entity = e));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();

                items.CloseElement();
            }));
            builder.AddAttribute(33, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(34);
                buttons.AddComponentParameter(35, "isReadonly", isReadonly);
                buttons.AddComponentParameter(36, "OnCancelEvent",
                    EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // Swaps the placeholder for the live TelerikForm instance once it renders.
            builder.AddComponentReferenceCapture(37, form => _form = (TelerikForm)form);
            builder.CloseComponent();

            builder.CloseElement();

            // This Close button appears only in read-only mode, alongside the disabled form
            // buttons, and leaves through OnClear just as Cancel does.
            if (isReadonly)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "pt-2");

                builder.OpenComponent<TelerikButton>(40);
                builder.AddComponentParameter(41, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(42, "Icon", (object)FontIcon.Close);
                builder.AddComponentParameter(43, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(44, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(45, (string)_loc["CLOSE"]);
                }));
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Id 0 means a new record, and any other id loads that record from the service, replacing
        /// the placeholder model.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new GradeLevelEditModel();
            }
            else
            {
                _entity = await _gradelevelService.GetAsync(id);
            }
        }

        private async Task SaveItem()
        {
            HttpResponseMessage response;
            // The choice follows the model's own Id, not the route id. An entity with Id 5 goes to
            // UpdateAsync, and one with Id 0 goes to AddAsync.
            if (_entity.Id > 0)
            {
                response = await _gradelevelService.UpdateAsync(_entity);
            }
            else
            {
                response = await _gradelevelService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success, so a 204 reply, for example, lands in the error
            // branch.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["GRADE_LEVEL_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The response body is shown as the error detail next to the status code.
                string d = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]} {_loc["STATUS_CODE"]} {response.StatusCode}", d);
            }
        }
    }
}
