/*
 * Renders a student's Academics custom fields as a card holding a Telerik form, building the
 * render tree by hand. When the route id changes, the student detail is loaded and its institution
 * and person ids are passed to a child CustomFieldEntityValuesComponent. Submitting a valid form
 * asks that child, through its captured reference, to save its values, and a success notification
 * appears when it reports success. The cascading read-only flag disables the child and hides the
 * save button.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

using System.Text.Json;
using System.Web;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

[Route("/students/{id:int}/adcustom")]
[Layout(typeof(StudentLayout))]
public class AcademicsCustomFields : ComponentBase
{
    [Inject] private IStudentsService _studentService { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    
    [Parameter]
    public int id { get; set; }
    
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [CascadingParameter]
    private bool isReadonly { get; set; }
    
    private int institutionId { get; set; }
    private int personId { get; set; }

    /// <summary>
    /// Holds the route id whose student was last loaded, so later parameter updates with the same
    /// id skip the service call.
    /// </summary>
    private int _id { get; set; }

    StudentDetailModel _entity { get; set; } = new StudentDetailModel();

    /// <summary>
    /// Assigned by the reference capture while the form renders; the submit handler depends on that
    /// render having happened.
    /// </summary>
    private CustomFieldEntityValuesComponent customFieldValuesRef { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals for each call site so the renderer can match frames
        // between renders; keep them unique and unchanged when editing.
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
                header.AddContent(8, _loc["ACADEMICS_CUSTOM_FIELDS"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.AddMarkupContent(9, "\n        ");
            card.OpenComponent<CardBody>(10);
            card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikForm>(12);
                // The student detail is the form model, so validation runs against it before the
                // valid-submit handler is invoked.
                body.AddComponentParameter(13, "Model", (object)_entity);
                body.AddComponentParameter(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveCustomFieldsClick));
                body.AddAttribute(15, "FormItems", (RenderFragment)(items =>
                {
                    items.OpenComponent<FormItem>(16);
                    items.AddAttribute(17, "Template", (RenderFragment)(template =>
                    {
                        template.OpenComponent<CustomFieldEntityValuesComponent>(18);
                        template.AddComponentParameter(19, "EntityName", "Person");
                        // These ids stay zero until the student has loaded, so the child may first
                        // receive zeros and then the real ids on the next render.
                        template.AddComponentParameter(20, "RecordId", personId);
                        template.AddComponentParameter(21, "InstitutionId", institutionId);
                        template.AddComponentParameter(22, "ModuleName", "Academics");
                        template.AddComponentParameter(23, "Enabled", !isReadonly);
                        template.AddComponentReferenceCapture(24, value => customFieldValuesRef = (CustomFieldEntityValuesComponent)value);
                        template.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                body.AddAttribute(25, "FormButtons", (RenderFragment)(buttons =>
                {
                    // Without the button there is no submit path, which together with the disabled
                    // child keeps read-only views from saving.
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

    protected override async Task OnParametersSetAsync()
    {
        // Reloads only when the route points at a different student, for example moving from
        // student 5 to 7, but not on a re-render for 5.
        if (id != _id)
        {
            _entity = await _studentService.GetAsync(id);
            // Copying these ids into fields lets the render tree pass them to the child without
            // reading the entity.
            institutionId = _entity.InstitutionId;
            personId = _entity.PersonId;
            _id = id;
        }
    }

    private async Task HandleSaveCustomFieldsClick()
    {
        // Saving is delegated entirely to the child; a false result shows no notification here.
        var success = await customFieldValuesRef.SaveCustomFieldValues();
        if (success)
        {
            notifier.ShowSuccess(_loc["CUSTOM_VALUES_SAVED"]);
        }
    }
}
