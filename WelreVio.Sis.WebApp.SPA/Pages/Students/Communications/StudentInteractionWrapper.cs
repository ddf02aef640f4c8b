/*
 * Shows the interaction list for one student inside the student layout. OnParametersSetAsync loads
 * the student through IStudentsService to get the linked person id. BuildRenderTree then passes
 * both ids to InteractionStudentListComponent, with department filtering off and the department
 * fixed to "academics".
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Communications;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/interactionslist")]
public class StudentInteractionWrapper : ComponentBase
{
    [Parameter]
    public int StudentId { get; set; }
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    IStudentsService _studentsService { get; set; }
    [CascadingParameter]
    bool isReadonly { get; set; }

    /// <summary>
    /// Person id taken from the loaded student; it stays 0 until the first load completes.
    /// </summary>
    private int _personId { get; set; }

    /// <summary>
    /// The id that was last loaded, kept so the service is called again only when the route's
    /// StudentId changes.
    /// </summary>
    private int _studentId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pt-4");
        builder.OpenComponent<InteractionStudentListComponent>(2);
        // Passes the cached _studentId rather than StudentId; the two match once
        // OnParametersSetAsync has run.
        builder.AddComponentParameter(3, "StudentId", _studentId);
        builder.AddComponentParameter(4, "PersonId", _personId);
        builder.AddComponentParameter(5, "FilterByDepartment", false);
        builder.AddComponentParameter(6, "Department", "academics");
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Skips the service call on re-renders for the same student; a new id from navigation
        // triggers a fresh lookup.
        if (StudentId != _studentId)
        {
            _studentId = StudentId;

            // _studentId is updated before the await, so the render that Blazor performs during
            // the call already carries the new id but still the previous person id.
            var entity = await _studentsService.GetAsync(StudentId);
            _personId = entity.PersonId;
        }
    }
}
