/*
 * Routes /students/{id}/emails, inside the student layout, to the shared StudentEmails component,
 * passing the route's student id and the fixed area "students"; the injected localizer is not
 * used.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Student;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Communications;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/emails")]
public class StudentEmailsWrapper : ComponentBase
{
    [Parameter]
    public int StudentId { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StudentEmails>(0);
        builder.AddComponentParameter(1, "StudentId", StudentId);
        // The "students" area value is passed through unchanged to StudentEmails.
        builder.AddComponentParameter(2, "Area", "students");
        builder.CloseComponent();
    }
}
