/*
 * Shows a card with a form that hosts a custom-field editor for the Person record given by
 * personId, scoped to the Admissions module and institutionId. Saving goes through the form's
 * valid-submit event to HandleSaveCustomFieldsClick. That method calls the editor through a
 * reference captured during rendering and reports success through the cascaded notifier. The
 * cascaded read-only flag both disables the editor and hides the Save button.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.Applicants
{
    public class ApplicantCustomFields: ComponentBase
    {
        [Parameter] public int id { get; set; }
        [Parameter] public int personId { get; set; }
        /// <summary>
        /// An ancestor must cascade this notifier, or a successful save cannot be reported.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }
        [Parameter] public EventCallback<int> OnSaved { get; set; }
        [Parameter] public int institutionId { get; set; }
        int applicantId { get; set; }
        int _personId { get; set; }

        #region Injections
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IApplicantsService _applicantService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        #endregion
        /// <summary>
        /// This empty model only gives TelerikForm something to bind; the field values themselves
        /// are saved through the editor component.
        /// </summary>
        ApplicantEditModel entity { get; set; } = new();
        /// <summary>
        /// Set by the reference capture when the editor renders; null until the first render.
        /// </summary>
        private CustomFieldEntityValuesComponent customFieldValuesRef { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddContent(7, _loc["APPLICANT_CUSTOM_VALUES"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(9);
                card.AddAttribute(10, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(11);
                    body.AddAttribute(12, "Model", entity);
                    // Fires only when the form validates against entity, and then saves through
                    // the editor.
                    body.AddAttribute(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveCustomFieldsClick));
                    body.AddAttribute(14, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormItem>(15);
                        items.AddAttribute(16, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<CustomFieldEntityValuesComponent>(17);
                            template.AddAttribute(18, "EntityName", "Person");
                            // The editor's entity is Person, so it is keyed by personId rather
                            // than by an applicant id.
                            template.AddAttribute(19, "RecordId", personId);
                            template.AddAttribute(20, "InstitutionId", institutionId);
                            template.AddAttribute(21, "ModuleName", "Admissions");
                            template.AddAttribute(22, "Enabled", !isReadonly);
                            // The reference is refreshed on each render of the template, and both
                            // HandleSaveCustomFieldsClick and OnParametersSet rely on it.
                            template.AddComponentReferenceCapture(23, value => customFieldValuesRef = (CustomFieldEntityValuesComponent)value);
                            template.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(24, "FormButtons", (RenderFragment)(buttons =>
                    {
                        // Without this button the form has no submit control, so read-only mode
                        // also blocks saving.
                        if (!isReadonly)
                        {
                            buttons.OpenComponent<TelerikButton>(25);
                            buttons.AddAttribute(26, "ButtonType", ButtonType.Submit);
                            buttons.AddAttribute(27, "ThemeColor", "primary");
                            buttons.AddAttribute(28, "ChildContent", (RenderFragment)(content =>
                            {
                                content.AddContent(29, _loc["SAVE"].Value);
                            }));
                            buttons.CloseComponent();
                        }
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // Parameter sets that arrive before the first render, when no editor reference exists
            // yet, leave _personId untouched; later ones copy personId into it.
            if (customFieldValuesRef == null) return;
            if (personId != _personId) _personId = personId;
        }

        private async Task HandleSaveCustomFieldsClick()
        {
            // The save is delegated to the editor; a false result shows no message here.
            var result = await customFieldValuesRef.SaveCustomFieldValues();
            if (result) notifier.ShowSuccess(_loc["APPLICANT_VALUES_SAVED"]);
        }
    }
}
