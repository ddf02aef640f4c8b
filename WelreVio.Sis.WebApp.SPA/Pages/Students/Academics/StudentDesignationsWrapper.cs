/*
 * Renders a card with a localized heading around the StudentDesignations component, using the
 * loaded student record to decide whether designations can be edited. The route id is copied into
 * _id on initialization, and the student is fetched again only when the route id changes. A status
 * type id from 1 to 29 adds a notice line and turns editing off. The cascaded read-only flag also
 * turns editing off.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Framework;

[Route("/students/{id:int}/designations")]
[Layout(typeof(StudentLayout))]
public class StudentDesignationsWrapper : ComponentBase
{
    [Parameter] public int id { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [CascadingParameter] public bool _isReadonly { get; set; }
    private int _id { get; set; }
    /// <summary>
    /// Starts as a new model so the first render, which can run before RefreshStudent finishes, has
    /// an object to read.
    /// </summary>
    private StudentDetailModel student { get; set; } = new StudentDetailModel();

    [Inject] IStudentsService _studentService { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<CardHeader>(2);
            cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(4, "span");
                headerBuilder.AddAttribute(5, "class", "h6");
                headerBuilder.AddContent(6, _loc["DESIGNATIONS"].Value);
                headerBuilder.CloseElement();
            }));
            cardBuilder.CloseComponent();
            cardBuilder.AddMarkupContent(7, "\n    ");
            cardBuilder.OpenComponent<CardBody>(8);
            cardBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(bodyBuilder =>
            {
                // Only status type ids from 1 to 29 show the notice. For example, 10 shows it,
                // while 0 or 30 do not.
                if (student.StatusTypeId < 30 && student.StatusTypeId > 0)
                {
                    bodyBuilder.OpenElement(10, "div");
                    bodyBuilder.OpenElement(11, "b");
                    bodyBuilder.AddContent(12, _loc["CURRENT_STATUS"].Value);
                    bodyBuilder.AddContent(13, " ");
                    bodyBuilder.AddContent(14, student.StatusName);
                    bodyBuilder.OpenElement(15, "span");
                    bodyBuilder.AddContent(16, ", ");
                    bodyBuilder.AddContent(17, _loc["DESIGNATIONS_CAN_BE_MANAGED_AFTER_THE_STUDENT_IS_ENROLLED"].Value);
                    bodyBuilder.CloseElement();
                    bodyBuilder.CloseElement();
                    bodyBuilder.CloseElement();
                }
                bodyBuilder.OpenComponent<StudentDesignations>(18);
                // Editing is allowed only when the card isn't read-only and the status is outside
                // the 1 to 29 range tested above. For example, status 30 with _isReadonly false
                // allows editing.
                bodyBuilder.AddComponentParameter(19, "AllowEdit", !_isReadonly && !(student.StatusTypeId < 30 && student.StatusTypeId > 0));
                bodyBuilder.AddComponentParameter(20, "id", _id);
                bodyBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        _id = id;
        await RefreshStudent();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Comparing with the stored _id skips refetching when other parameters change. Switching
        // to a different student id triggers a reload.
        if (_id != id)
        {
            _id = id;
            await RefreshStudent();
        }
    }

    private async Task RefreshStudent()
    {
        // Replaces the whole model, and the framework re-renders after the awaiting lifecycle
        // method completes.
        student = await _studentService.GetAsync(_id);
    }
}
