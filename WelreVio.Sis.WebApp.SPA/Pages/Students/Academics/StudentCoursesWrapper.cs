/*
 * Serves /students/{id}/registration inside StudentLayout by rendering the shared course
 * registration form in admin-portal mode for that student. The route value is copied into a
 * private field that the form receives, and it is copied again whenever navigation changes the id.
 */
using WelreVio.Sis.WebApp.SPA.Shared;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/registration")]
public class StudentCoursesWrapper : ComponentBase
{
    [Parameter] public int StudentId { get; set; }
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<WelreVio.Web.Shared.Academics.StudentCourseRegistrationForm>(0);
        __builder.AddComponentParameter(1, "RegistrationFromAdminPortal", (object)true);
        __builder.AddComponentParameter(2, "StudentId", (object)(_studentId));
        __builder.CloseComponent();
    }

    #nullable enable
    private int _studentId { get; set; }

    protected override void OnInitialized()
    {
        _studentId = StudentId;
        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // The values differ only when the same instance is reused for another student's URL.
        if (this.StudentId != _studentId)
        {
            _studentId = StudentId;
        }
    }
}
