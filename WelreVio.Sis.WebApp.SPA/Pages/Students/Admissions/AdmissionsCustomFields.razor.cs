/*
 * Shows and saves the admissions custom field values of one student, inside a card holding a form.
 * When the route id changes, the student record is loaded and its person and institution ids are
 * passed to a child custom-field component. On valid submit the child is asked to save, and a
 * success notice appears when it reports success. In read-only mode the child is disabled and the
 * Save button is not rendered.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

/// <summary>
/// The int constraint means only a numeric segment matches this route.
/// </summary>
[Route("/students/{id:int}/amcustom")]
[Layout(typeof(StudentLayout))]
public class AdmissionsCustomFields : ComponentBase
{
    /// <summary>
    /// Route value that is compared against _id to decide whether a reload is needed.
    /// </summary>
    [Parameter] public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; } = null!;
    /// <summary>
    /// Cascaded from an ancestor; it drives both the child's Enabled flag and whether a Save button
    /// exists.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    [Inject] private IStudentsService _studentService { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    private int institutionId { get; set; }
    private int personId { get; set; }
    /// <summary>
    /// Id of the last loaded student; it starts at 0, so any nonzero id triggers a load on the
    /// first parameter pass.
    /// </summary>
    private int _id { get; set; }
    /// <summary>
    /// Starts as an empty instance so the form has a model before the service call completes.
    /// </summary>
    private StudentDetailModel _entity { get; set; } = new();
    /// <summary>
    /// Set by the reference capture during rendering, so it stays unset until the child has
    /// rendered at least once.
    /// </summary>
    private CustomFieldEntityValuesComponent customFieldValuesRef { get; set; } = default!;

    /// <summary>
    /// Sequence numbers are fixed constants so the renderer's diff can match elements across
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "py-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "span");
                header.AddAttribute(7, "class", "h6");
                header.AddContent(8, _loc["ADMISSIONS_CUSTOM_FIELDS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.AddMarkupContent(9, "\n        ");
            card.OpenComponent<CardBody>(10);
            card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikForm>(12);
                body.AddComponentParameter(13, "Model", (object)_entity);
                // Runs only after the form validates _entity; the save itself is delegated to the
                // child component.
                body.AddComponentParameter(14, "OnValidSubmit",
                    EventCallback.Factory.Create<EditContext>(this, HandleSaveCustomFieldsClick));
                body.AddAttribute(15, "FormItems", (RenderFragment)(items =>
                {
                    items.OpenComponent<FormItem>(16);
                    items.AddAttribute(17, "Template", (RenderFragment)(template =>
                    {
                        template.OpenComponent<CustomFieldEntityValuesComponent>(18);
                        // Values are keyed to the person record, not the student id in the route.
                        template.AddComponentParameter(19, "EntityName", "Person");
                        template.AddComponentParameter(20, "RecordId", personId);
                        template.AddComponentParameter(21, "InstitutionId", institutionId);
                        template.AddComponentParameter(22, "ModuleName", "Admissions");
                        template.AddComponentParameter(23, "Enabled", !isReadonly);
                        template.AddComponentReferenceCapture(24, component =>
                            customFieldValuesRef = (CustomFieldEntityValuesComponent)component);
                        template.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                body.AddAttribute(25, "FormButtons", (RenderFragment)(buttons =>
                {
                    // With no submit button in read-only mode, this form offers no way to trigger
                    // a save.
                    if (!isReadonly)
                    {
                        buttons.OpenComponent<TelerikButton>(26);
                        buttons.AddComponentParameter(27, "ButtonType", ButtonType.Submit);
                        buttons.AddComponentParameter(28, "ThemeColor", "primary");
                        buttons.AddAttribute(29, "ChildContent", (RenderFragment)(content =>
                        {
                            content.AddContent(30, _loc["SAVE"].Value);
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

    /// <summary>
    /// Parameters are set again on every parent re-render, so the id comparison keeps the student
    /// from being fetched again when it has not changed.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (id != _id)
        {
            _entity = await _studentService.GetAsync(id);

            institutionId = _entity.InstitutionId;
            personId = _entity.PersonId;

            // Recorded only after the fetch succeeds; if GetAsync throws, _id keeps its old value
            // and the next parameter pass retries.
            _id = id;
        }
    }
    async Task HandleSaveCustomFieldsClick()
    {
        // The child's boolean result decides whether a notice appears; on false nothing is shown
        // here.
        if (await customFieldValuesRef.SaveCustomFieldValues())
        {
            notifier.ShowSuccess(_loc["CUSTOM_VALUES_SAVED"]);
        }
    }
}
