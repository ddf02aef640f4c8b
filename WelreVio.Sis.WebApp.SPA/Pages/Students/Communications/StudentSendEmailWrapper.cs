/*
 * Routes /students/{id}/sendemail, inside the student layout, to the SendEmail component, passing
 * the student id, the origin "StudentMenu" and the area "students".
 */
using WelreVio.Web.Shared.Student;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Communications;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/sendemail")]

public class StudentSendEmailWrapper : ComponentBase
{
    [Parameter]
    public int StudentId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SendEmail>(0);
        builder.AddComponentParameter(1, "StudentId", StudentId);
        builder.AddComponentParameter(2, "EmailOrigin", "StudentMenu");
        builder.AddComponentParameter(3, "Area", "students");
        builder.CloseComponent();
    }
}
